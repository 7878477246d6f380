/*
 * Shows a box holding coins earned offline and pays them out once when opened. OnEnable resets the
 * box to its closed look; OpenBox credits offlineCoin at once, then plays a chained tween sequence
 * that shows the amount, floats it up and fades it, and finally fades the box and deactivates it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class OfflineCoinBox : MonoBehaviour
{
    public bool isOpen;
    public double offlineCoin;
    public Sprite closeBoxSprite;


    public void OnEnable()
    {
        isOpen = false;
        transform.GetChild(0).gameObject.SetActive(true);
        GetComponent<Image>().sprite = closeBoxSprite;
        GetComponent<Image>().DOFade(1f, 0);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(1).DOLocalMoveY(100, 0);
        transform.GetChild(1).GetComponent<Image>().DOFade(1f, 0);
        transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().DOFade(1f, 0);
    }

     public void OpenBox()
    {
        // Guards against double payment until the box is enabled again.
        if (isOpen)
            return;

        isOpen = true;
        PlayerData.instance.AddCoin(offlineCoin);
        transform.GetChild(0).gameObject.SetActive(false);
        GetComponent<AnimationSprite>().enabled = true;
        // The image is already opaque, so this fade works as a one-second delay before the label
        // appears.
        GetComponent<Image>().DOFade(1f, 1f).OnComplete(()=> {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = UIManager.instance.ShowCoin(offlineCoin);
            transform.GetChild(1).GetComponent<Image>().DOFade(0, 0.5f).SetDelay(1.5f);
            transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().DOFade(0f, 0.5f).SetDelay(1.5f);
            
            // The label rises from y 100 to 300 over two seconds while fading out between 1.5 and
            // 2 seconds; the box then waits one second and fades for one more.
            transform.GetChild(1).DOLocalMoveY(300, 2f).OnComplete(()=> {
                GetComponent<AnimationSprite>().enabled = false;
                GetComponent<Image>().DOFade(0, 1f).SetDelay(1f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
            });
        });
    }
}
