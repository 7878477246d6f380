/*
 * On enable, moves to a random local position and deactivates itself after intervalTime real-time
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class HitSlash : MonoBehaviour
{
    public float intervalTime;

    private void OnEnable()
    {
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        // Integer Random.Range excludes the max, so x falls in 269..668 and y in -200..149.
        transform.localPosition = new Vector3(469 + Random.Range(-200, 200), -50 + Random.Range(-150, 200), 0);
        yield return new WaitForSecondsRealtime(intervalTime);
        gameObject.SetActive(false);
    }
}
