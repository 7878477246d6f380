/*
 * Drives a figure that fires missiles at random golem hit points in a loop while enabled. The anim
 * coroutine swaps between two sprites and calls ShotMissile once per cycle; each missile is taken
 * from a pool under the first child, tweened to a hit point from LighteningManager, and on arrival
 * damages BitGolem with this figure's figureDamage entry and plays a pooled explosion at that
 * point.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class Figure : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several figures it holds whichever woke last.
    /// </summary>
    static public Figure instance;
    public Sprite[] mySprite;
    public int figureNum;
    public float atkSpeed;
    public float missileSpeed;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    private void OnEnable()
    {
        Anim_Start();
    }

    /// <summary>
    /// Started by name so StopCoroutine("anim") can end an earlier loop; re-enabling therefore
    /// never runs two loops at once.
    /// </summary>
    public void Anim_Start()
    {
        StopCoroutine("anim");
        StartCoroutine("anim");
    }

    IEnumerator anim()
    {
        while (true)
        {
            GetComponent<Image>().sprite = mySprite[0];
            // One cycle lasts atkSpeed seconds: atkSpeed - 0.2 in the idle sprite and 0.2 in the
            // attack sprite, e.g. 1.0 gives 0.8 + 0.2.
            yield return new WaitForSeconds(atkSpeed - 0.2f);
            GetComponent<Image>().sprite = mySprite[1];
            ShotMissile();
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void ShotMissile()
    {
        GameObject tempMissile = GetMissile();
        int ranPoint = Random.Range(0, LighteningManager.instance.hitPoint.Length);
        Vector3 tempPosition = LighteningManager.instance.hitPoint[ranPoint].transform.position;

        tempMissile.SetActive(true);
        tempMissile.transform.position = transform.GetChild(0).transform.position;
        SoundManager.instance.PlaySound(8, 2);
        // missileSpeed is the flight duration; damage with type 1 and the explosion happen only
        // when the tween reaches the target.
        tempMissile.transform.DOMove(tempPosition, missileSpeed).OnComplete(() => {
            BitGolem.instance.Hit(PlayManager.instance.figureDamage[figureNum], 1);
            Explosion(tempPosition, ranPoint);
            tempMissile.SetActive(false);
        });
    }

    public void Explosion(Vector3 tempPosition, int num)
    {
        GameObject obj = GetExplosion(num);
        if (obj != null)
        {
            obj.transform.position = tempPosition;
            obj.SetActive(true);
        }
    }

    GameObject GetMissile()
    {
        // Falls back to the first missile when all are active, so that missile is reused while
        // still in flight.
        GameObject obj = transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < transform.GetChild(0).childCount; i++)
        {
            if (transform.GetChild(0).GetChild(i).gameObject.activeSelf == false)
            {
                obj = transform.GetChild(0).GetChild(i).gameObject;
                break;
            }
        }
        return obj;
    }

    GameObject GetExplosion(int num)
    {
        // Returns null when every explosion under the hit point is active, and Explosion then
        // skips the effect.
        GameObject obj = null;
        for (int i = 0; i < LighteningManager.instance.hitPoint[num].transform.childCount; i++)
        {
            if (LighteningManager.instance.hitPoint[num].transform.GetChild(i).gameObject.activeSelf == false)
            {
                obj = LighteningManager.instance.hitPoint[num].transform.GetChild(i).gameObject;
                break;
            }
        }
        return obj;
    }
}
