/*
 * Deactivates its GameObject unactiveTime seconds, in scaled time, after each enable.
 */
using UnityEngine;

public class UnActive : MonoBehaviour
{
    public float unactiveTime;

    private void OnEnable()
    {
        Invoke("SetUnActive", unactiveTime);
    }

    void SetUnActive()
    {
        gameObject.SetActive(false);
    }
}
