/*
 * Runs the shop popup: four tabs sharing one ScrollRect, scroll arrows, purchase buttons and the
 * purchase flow. SelectTab shows one content panel and points the ScrollRect at it, and Update
 * picks arrow visibility by comparing scrollRect.content with each panel. A purchase takes two
 * steps: BuyPopup stores the item number in currentNum and opens a confirmation popup, and BuyItem
 * later dispatches on that number to GamCoin, EtcItem1 or EtcItem2, each paying 100 through
 * MinusGam. SetShopUI decides from the save data which purchase buttons are usable and prints the
 * coin pack amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public static ShopManager instance = null;

    public ScrollRect scrollRect;

    public Button[] tabButtons;

    public GameObject[] contents;

    public Button noAdsButton;
    public Button noAds2Button;
    public Button[] etcItemButton;
    public Text[] etcTime;
    public Button[] autoPetButton;

    public GameObject lArrow;
    public GameObject rArrow;
    /// <summary>
    /// Item chosen in BuyPopup: 0 is the coin pack, 1 and 2 the two timed items; other values make
    /// BuyItem do nothing.
    /// </summary>
    public int currentNum = 0;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        SetShopUI();
    }

    // Update is called once per frame
    void Update()
    {
        // Only while the shop popup is open. The left arrow hides within 5 units of the left edge, and
        // the right arrow hides once the content passes its tab's end offset.
        if (PopupManager.instance.popupWindow[(int) _UIData._Popup.Shop].activeSelf)
        {
            // On tab 0, at x = -2 the left arrow hides, and at x = -320 the left arrow shows and
            // the right hides.
            if (scrollRect.content == contents[0].GetComponent<RectTransform>())
            {
                if (contents[0].GetComponent<RectTransform>().anchoredPosition.x > -5f)
                {
                    lArrow.SetActive(false);
                }
                else
                {
                    lArrow.SetActive(true);
                }

                if (contents[0].GetComponent<RectTransform>().anchoredPosition.x < -300f)
                {
                    rArrow.SetActive(false);
                }
                else
                {
                    rArrow.SetActive(true);
                }
            }
            else if (scrollRect.content == contents[1].GetComponent<RectTransform>())
            {
                // Tab 1 never shows either arrow.
                lArrow.SetActive(false);
                rArrow.SetActive(false);
            }
            else if (scrollRect.content == contents[2].GetComponent<RectTransform>())
            {
                if (contents[2].GetComponent<RectTransform>().anchoredPosition.x > -5f)
                {
                    lArrow.SetActive(false);
                }
                else
                {
                    lArrow.SetActive(true);
                }

                // Tab 2 scrolls further, so its right arrow hides only past -610.
                if (contents[2].GetComponent<RectTransform>().anchoredPosition.x < -610f)
                {
                    rArrow.SetActive(false);
                }
                else
                {
                    rArrow.SetActive(true);
                }
            }
            else if (scrollRect.content == contents[3].GetComponent<RectTransform>())
            {
                if (contents[3].GetComponent<RectTransform>().anchoredPosition.x > -5f)
                {
                    lArrow.SetActive(false);
                }
                else
                {
                    lArrow.SetActive(true);
                }

                if (contents[3].GetComponent<RectTransform>().anchoredPosition.x < -300f)
                {
                    rArrow.SetActive(false);
                }
                else
                {
                    rArrow.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Closes the current popup first, then opens the shop on tab 1.
    /// </summary>
    public void OpenAutoPetShop()
    {
        PopupManager.instance.ClosePopup();
        PopupManager.instance.OpenPopup((int) _UIData._Popup.Shop);
        SelectTab(1);
    }

    /// <summary>
    /// Remembers which item the buy confirmation popup is for, and BuyItem reads it later.
    /// </summary>
    public void BuyPopup(int num)
    {
        currentNum = num;

        PopupManager.instance.OpenPopup((int) _UIData._Popup.BuyConfirm);
    }

    public void BuyItem()
    {
        switch (currentNum)
        {
            case 0:
                GamCoin();
                break;
            case 1:
                EtcItem1();
                break;
            case 2:
                EtcItem2();
                break;
        }
    }

    public void SetShopUI()
    {
        // Every auto pet button starts enabled, so a lower grade or a short timer re-enables them.
        for (int i = 0; i < autoPetButton.Length; i++)
        {
            autoPetButton[i].interactable = true;
        }

        // Only while more than 300 remains on the auto upgrade timer, grade g disables the first g
        // - 1 buttons: grade 3 disables 0 and 1, and grade 1 or any value above 5 disables none.
        if (PlayerData.instance.cData.timeList.autoUpgradeTime > 300)
        {
            switch (PlayerData.instance.cData.autoGrade)
            {
                case 2:
                    autoPetButton[0].interactable = false;
                    break;
                case 3:
                    autoPetButton[0].interactable = false;
                    autoPetButton[1].interactable = false;
                    break;
                case 4:
                    autoPetButton[0].interactable = false;
                    autoPetButton[1].interactable = false;
                    autoPetButton[2].interactable = false;
                    break;
                case 5:
                    autoPetButton[0].interactable = false;
                    autoPetButton[1].interactable = false;
                    autoPetButton[2].interactable = false;
                    autoPetButton[3].interactable = false;
                    break;
            }
        }

        // No-ads buttons are only ever disabled here, never re-enabled.
        if (PlayerData.instance.cData.shopInfo.noAds)
        {
            noAdsButton.interactable = false;
        }

        if (PlayerData.instance.cData.shopInfo.noVideoAds)
        {
            noAds2Button.interactable = false;
        }

        // Each timed item can be bought again only once its timer is back to 0.
        if (PlayerData.instance.cData.timeList.etcItem1 > 0)
        {
            etcItemButton[0].interactable = false;
        }
        else
        {
            etcItemButton[0].interactable = true;
        }

        if (PlayerData.instance.cData.timeList.etcItem2 > 0)
        {
            etcItemButton[1].interactable = false;
        }
        else
        {
            etcItemButton[1].interactable = true;
        }

        // Same formula as GamCoin, so the label matches what the pack grants.
        contents[3].transform.GetChild(0).GetChild(3).GetComponent<Text>().text = UIManager.instance.ShowCoin(PlayManager.instance.ShopBaseGold() * 2500d * PlayManager.instance.gGold) + " " + I2.Loc.ScriptLocalization.Get("코인상품내용0");
    }

    public void SelectTab(int num)
    {
        // Resets all four tabs to height 60 and hides every panel; the count 4 is fixed, so both
        // arrays need at least four entries.
        for (int i = 0; i < 4; i++)
        {
            contents[i].SetActive(false);
            tabButtons[i].GetComponent<RectTransform>().sizeDelta = new Vector3(185.1f, 60);
            tabButtons[i].transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector3(185.1f, 60f);
        }

        tabButtons[num].GetComponent<RectTransform>().sizeDelta = new Vector3(185.1f, 87f);
        tabButtons[num].transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector3(185.1f, 87f);
        // Update compares against this reference to choose the arrow rules.
        scrollRect.content = contents[num].GetComponent<RectTransform>();
        contents[num].SetActive(true);
    }

    public void GamCoin()
    {
        if (PlayerData.instance.MinusGam(100))
        {
            // Coins scale with ShopBaseGold and the gGold multiplier: a base of 2 with gGold 1.5
            // gives 2 * 2500 * 1.5 = 7500.
            double g = PlayManager.instance.ShopBaseGold() * 2500d * PlayManager.instance.gGold;
            PlayerData.instance.AddCoin(g);
            UIManager.instance.InitCharacterInfo(true);
            PopupManager.instance.ClosePopup();
        }
        else
        {
            // On failure only the confirmation window is deactivated and the shop jumps to tab 0.
            PopupManager.instance.popupWindow[(int) _UIData._Popup.BuyConfirm].SetActive(false);
            SelectTab(0);
        }
    }

    public void EtcItem1()
    {
        if (PlayerData.instance.MinusGam(100))
        {
            PopupManager.instance.ClosePopup();
            // 12 * 3600 = 43200 seconds is added to what remains rather than replacing it.
            PlayerData.instance.cData.timeList.etcItem1 += 12 * 3600; // 12시간
            // Click damage is recomputed after the timer changes.
            PlayManager.instance.SetClickDamage(true);
        }
        else
        {
            PopupManager.instance.popupWindow[(int) _UIData._Popup.BuyConfirm].SetActive(false);
            SelectTab(0);
        }
    }

    /// <summary>
    /// Same flow as EtcItem1, but for the second timer.
    /// </summary>
    public void EtcItem2()
    {
        if (PlayerData.instance.MinusGam(100))
        {
            PopupManager.instance.ClosePopup();
            PlayerData.instance.cData.timeList.etcItem2 += 12 * 3600; // 12시간
            PlayManager.instance.SetClickDamage(true);
        }
        else
        {
            PopupManager.instance.popupWindow[(int) _UIData._Popup.BuyConfirm].SetActive(false);
            SelectTab(0);
        }
    }
}
