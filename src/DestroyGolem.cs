/*
 * Each time it is enabled, snaps its UI image to full opacity, fades it out over one second, then
 * deactivates itself.
 */
using UnityEngine;
using DG.Tweening;

public class DestroyGolem : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<UnityEngine.UI.Image>().DOFade(1f, 0f);
        GetComponent<UnityEngine.UI.Image>().DOFade(0f, 1f).OnComplete(()=> { gameObject.SetActive(false); });
    }
}
