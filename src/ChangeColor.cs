/*
 * Blinks the Image between color1 and color2 whenever the component is enabled, then disables
 * itself. Disabling it stops the coroutine, so a later enable starts over from color1.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChangeColor : MonoBehaviour
{
    public float changeTime;
    public int changeCount;
    public Color32 color1;
    public Color32 color2;


    private void OnEnable()
    {
        StopCoroutine("_ChangeColor");
        StartCoroutine("_ChangeColor");
    }

    private void OnDisable()
    {
        StopCoroutine("_ChangeColor");
    }

    private IEnumerator _ChangeColor()
    {
        GetComponent<Image>().DOColor(color1, 0);
        // Each pass takes two legs of changeTime realtime seconds. With changeCount 3 and
        // changeTime 0.2 the blink lasts 1.2 s.
        for (var i = 0; i < changeCount; i++)
        {
            GetComponent<Image>().DOColor(color2, changeTime);
            yield return new WaitForSecondsRealtime(changeTime);
            GetComponent<Image>().DOColor(color1, changeTime);
            yield return new WaitForSecondsRealtime(changeTime);
        }

        GetComponent<ChangeColor>().enabled = false;
    }
}
