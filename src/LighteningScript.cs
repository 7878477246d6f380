using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One bolt of the lightning pet. LighteningManager sets mat (the current grade's look) and
/// target (the hit point), then turns the object off and on, so each OnEnable plays one strike.
/// Visual only: the damage is dealt by LighteningManager.
/// </summary>
public class LighteningScript : MonoBehaviour
{
    public Material mat;
    public GameObject target;

    void OnEnable()
    {
        // The bolts are enabled once before any hit point is chosen.
        if (target == null) return;

        transform.position = target.transform.position;
        GetComponent<Image>().DOFade(1, 0);
        GetComponent<Image>().DOFade(0, 0.2f);
    }
}
