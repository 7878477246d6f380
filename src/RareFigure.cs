/*
 * Loops an idle, attack and optional run cycle for a figure while enabled. Each pass plays the
 * idle frames idleCount times, runs to x2 if isMove, shows the attack sprite and damages BitGolem
 * with type 0 using figureDamage[figureNum], waits atkDelayTime, then runs back to x1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class RareFigure : MonoBehaviour
{
    public int figureNum;
    public Sprite[] idleSprite;
    public Sprite[] runSprite;
    public Sprite atkSprite;
    public bool isMove;
    public float x1;
    public float x2;
    public int idleCount;
    public float idleTime;
    public int runCount;
    public float runTime;
    public float runSpeed;
    public float atkDelayTime;

    void Start()
    {

    }

    private void OnEnable()
    {
        // Started by name so the stop call can end a loop left from an earlier enable.
        StopCoroutine("StartAnimation");
        StartCoroutine("StartAnimation");
    }

    IEnumerator StartAnimation()
    {
        while (true)
        {
            for (int i = 0; i < idleCount; i++)
            {
                for(int k = 0; k < idleSprite.Length; k++)
                {
                    GetComponent<Image>().sprite = idleSprite[k];
                    // Example: idleCount 2, three idle sprites and idleTime 0.1 give 0.6 seconds
                    // of idle.
                    yield return new WaitForSecondsRealtime(idleTime);
                }
            }

            if (isMove)
            {
                // runSpeed is the tween's duration in seconds; the run frames last runCount *
                // runSprite.Length * runTime on their own, so the figure can arrive before or
                // after they end.
                transform.DOLocalMoveX(x2, runSpeed);
                
                for (int i = 0; i < runCount; i++)
                {
                    for (int k = 0; k < runSprite.Length; k++)
                    {
                        GetComponent<Image>().sprite = runSprite[k];
                        yield return new WaitForSecondsRealtime(runTime);
                    }
                }
            }

            GetComponent<Image>().sprite = atkSprite;
            // Damage lands when the attack sprite appears, whether or not the move tween has
            // finished.
            BitGolem.instance.Hit(PlayManager.instance.figureDamage[figureNum], 0);
            yield return new WaitForSecondsRealtime(atkDelayTime);

            if (isMove)
            {
                transform.DOLocalMoveX(x1, runSpeed);

                for (int i = 0; i < runCount; i++)
                {
                    for (int k = 0; k < runSprite.Length; k++)
                    {
                        GetComponent<Image>().sprite = runSprite[k];
                        yield return new WaitForSecondsRealtime(runTime);
                    }
                }
            }
        }
    }
}
