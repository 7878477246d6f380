/*
 * Plays mySprite as a frame animation on this object's Image, each frame held AnimationTime
 * seconds of unscaled real time, 1 + addLoop times, then sets the object's active state to
 * setActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationSprite : MonoBehaviour
{
    public Sprite[] mySprite;
    public int addLoop = 0;
    public float AnimationTime = 0;
    public bool setActive = false;

    void OnDisable()
    {
        // Starting and stopping by name is what lets these calls find the running coroutine.
        StopCoroutine("AnimationStart");
    }
    void OnEnable()
    {
        StopCoroutine("AnimationStart");
        StartCoroutine("AnimationStart");
    }
    public void StartAnim()
    {
        StopCoroutine("AnimationStart");
        StartCoroutine("AnimationStart");
    }
    IEnumerator AnimationStart()
    {
        for (int n=0; n < 1 + addLoop; n++)
        {
            for (int i = 0; i < mySprite.Length; i++)
            {
                transform.GetComponent<Image>().sprite = mySprite[i];
                yield return new WaitForSecondsRealtime(AnimationTime);
            }
        }
        transform.gameObject.SetActive(setActive);
    }
}
