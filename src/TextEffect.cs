/*
 * Pops a floating coin number each time it is enabled: it moves to the front, resets position and
 * opacity, jumps toward endValue and fades after fadeDelayTIme. tempValue must be set before the
 * object is enabled, since the text is read then.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class TextEffect : MonoBehaviour
{
    public float time;
    public double tempValue;
    public Vector3 endValue;
    public float jumpPower;
    public int jumpNum;
    public int plusJump;
    public float duration;
    public float fadeDelayTIme;
    public float fadeTime;

	void Start ()
    {
		
	}

    void Update()
    {

    }

    private void OnEnable()
    {
        AnimStart();
    }

    void AnimStart()
    {
        transform.SetAsLastSibling();
        transform.localPosition = new Vector3(466, 193, 0);
        GetComponent<TextMeshProUGUI>().text = UIManager.instance.ShowCoin(tempValue);
        GetComponent<TextMeshProUGUI>().CrossFadeAlpha(1f, 0, false);
        // Cancelling first keeps a fade queued from an earlier enable from hiding the new number
        // early.
        CancelInvoke("FadeText");
        Invoke("FadeText", fadeDelayTIme);
        // Stops any earlier jump so two tweens do not fight over the position.
        transform.DOKill();
        // Integer Random.Range adds 0 to plusJump - 1 extra power.
        transform.DOLocalJump(endValue, jumpPower + Random.Range(0, plusJump), jumpNum, duration);
    }

    void FadeText()
    {
        GetComponent<TextMeshProUGUI>().CrossFadeAlpha(0f, fadeTime, false);
    }
}
