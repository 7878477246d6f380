/*
 * Flips the Image between two sprites every ani_speed realtime seconds while the character has
 * attacked within the last 0.5 s, then deactivates itself; enabling it again restarts the loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DashEffect : MonoBehaviour
{
    public Sprite[] Dash_Sprite;
    public float ani_speed;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void OnEnable()
    {
        StartCoroutine("DashStart");
    }

    private IEnumerator DashStart()
    {
        // The condition is checked only after each full pair of frames, so the effect always lasts
        // at least 2 × ani_speed.
        while (Character.instance.offClickTime < 0.5f)
        {
            GetComponent<Image>().sprite = Dash_Sprite[0];
            yield return new WaitForSecondsRealtime(ani_speed);

            GetComponent<Image>().sprite = Dash_Sprite[1];
            yield return new WaitForSecondsRealtime(ani_speed);
        }

        gameObject.SetActive(false);
    }
}
