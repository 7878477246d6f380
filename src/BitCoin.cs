/*
 * Plays a coin-burst effect each time the object is enabled. The image is snapped to opaque at the
 * parent's origin, then jumps to a random point on the left or right while fading out over
 * jumpDuration, and deactivates itself when the jump ends, so enabling it again replays the
 * effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BitCoin : MonoBehaviour
{
    public int jumpPower;
    public int jumpNum;
    public float jumpDuration;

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
        Effect();
    }

    private void Effect()
    {
        GetComponent<Image>().DOFade(1, 0);
        transform.localPosition = new Vector3(0, 0, 0);
        // The int overload of Range excludes its upper bound, so num is 0 or 1. Left targets use x
        // from -800 to -601 and right targets x from 600 to 799.
        int num = UnityEngine.Random.Range(0, 2);
        Vector3 endPos;
        if (num == 0)
            endPos = transform.localPosition + new Vector3(UnityEngine.Random.Range(-800, -600), -50, 0);
        else
            endPos = transform.localPosition + new Vector3(UnityEngine.Random.Range(600, 800), -50, 0);
        GetComponent<Image>().DOFade(0, jumpDuration);
        transform.DOLocalJump(endPos, jumpPower, jumpNum, jumpDuration).OnComplete(() => { gameObject.SetActive(false); });
    }
}
