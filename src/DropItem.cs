/*
 * Animates a reusable reward pickup. When enabled, it appears at a child of the BitGolem, hops to
 * a random nearby spot, and after 1.5 to 1.7 seconds flies to the coin, gem or hammer counter for
 * its type. When the flight ends, it punches that counter's scale, credits its value through
 * PlayerData and deactivates itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DropItem : MonoBehaviour
{
    public double value;
    public ItemType type;
    public bool isUse;

    public float jumpPower;
    public int jumpNum;
    public float duration;
    public float plusRange;
    public float destiY;

    public Transform coinTransform;
    public Transform gamTransform;
    public Transform hammerTransform;

    void Update()
    {
        // A pickup already in flight while formatting is on still lands, but credits 0.
        if (PlayManager.instance.isFormat && value > 0)
        {
            value = 0;
        }
    }

    private void OnEnable()
    {
        isUse = false;
        // Killing old tweens first stops a reused object from carrying on its last motion.
        transform.DOKill();
        switch (type)
        {
            case ItemType.coin:
                transform.DOScale(0.8f, 0);
                break;
            case ItemType.gam:
                transform.DOScale(0.8f, 0);
                break;
            case ItemType.hammer:
                // Hammers start at half the size of coins and gems.
                transform.DOScale(0.4f, 0);
                break;
        }

        GetComponent<Image>().DOFade(1, 0);
        transform.position = BitGolem.instance.transform.GetChild(2).position;

        // Example: plusRange 50 and destiY 30 give an x shift somewhere from -50 to 50 and a y
        // rise of 30.
        Vector3 endPos = transform.localPosition + new Vector3(Random.Range(-plusRange, plusRange), destiY);
        transform.DOLocalJump(endPos, jumpPower, jumpNum, duration).SetDelay(Random.Range(0, 0.1f));

        // Cancelling before Invoke leaves at most one pending collection per activation.
        CancelInvoke("GetItem");
        Invoke("GetItem", 1.5f + Random.Range(0, 0.2f));
    }

    private void OnDisable()
    {
        CancelInvoke("GetItem");
    }

    public void GetItem()
    {
        CancelInvoke("GetItem");
        // This returns only when the object is both inactive and already used.
        if (!gameObject.activeSelf && isUse)
        {
            return;
        }
        isUse = true;
        if (type == ItemType.coin)
        {
            transform.DOMove(coinTransform.position, 1);
        }
        else if (type == ItemType.gam)
        {
            transform.DOMove(gamTransform.position, 1);
        }
        else if (type == ItemType.hammer)
        {
            transform.DOMove(hammerTransform.position, 1);
        }
        // Scale halves over the same second as the move, so 0.8 ends at 0.4 as the item arrives.
        transform.DOScale(transform.localScale.x / 2, 1).OnComplete(() =>
        {
            if (type == ItemType.coin)
            {
                coinTransform.localScale = new Vector3(1, 1, 1);
                coinTransform.DOKill();
                coinTransform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.1f, 10, 1);
                PlayerData.instance.AddCoin(value);
            }
            else if (type == ItemType.gam)
            {
                gamTransform.localScale = new Vector3(1, 1, 1);
                gamTransform.DOKill();
                gamTransform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1);
                // The int cast drops any fractional gem amount.
                PlayerData.instance.AddGam((int)value);
            }
            else if (type == ItemType.hammer)
            {
                hammerTransform.localScale = new Vector3(1, 1, 1);
                hammerTransform.DOKill();
                hammerTransform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.5f, 10, 1);

                PlayerData.instance.AddHammer(value);
            }
            // Deactivating fires OnDisable, which clears any pending GetItem.
            gameObject.SetActive(false);
        });
    }
}

/// <summary>
/// What a drop adds when it is collected: coins, gems (gam) or hammers.
/// </summary>
public enum ItemType
{
    coin,
    gam,
    hammer
}
