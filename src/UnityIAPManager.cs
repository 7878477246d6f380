using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using LitJson;

/// <summary>
/// Unity IAP calls back through IStoreListener. After InitializePurchasing it calls OnInitialized
/// or OnInitializeFailed, and after each InitiatePurchase it calls ProcessPurchase or
/// OnPurchaseFailed.
/// </summary>
public class UnityIAPManager : MonoBehaviour, IStoreListener
{
    public static UnityIAPManager instance;

    // 상품을 구매할때 쓰이는 프로퍼티
    static IStoreController m_StoreController;
    /// <summary>
    /// Both references are static, so they outlive this instance. Start skips initialization when a
    /// controller is already held.
    /// </summary>
    static IExtensionProvider m_StoreExtensionProvider;

    public string testReceipt;

    public Text[] priceText;    // ui에 있는 가격을 가져오는 text

    // 여기 appstore, overstore에 등록된 id
    string receiptCheck = "https://receipt-server.example/receipt.php";

    /// <summary>
    /// Order matters. OnInitialized writes the price of Consumable_id[i] into priceText[i], so
    /// price labels must follow this order and priceText must not be longer than this array. An id
    /// is rewarded only if ReceiptCheck has a case for it.
    /// </summary>
    static string[] Consumable_id = { "gam_100", "gam_300", "gam_1000", "gam_3000", "gam_10000",
    "package_1", "package_2", "package_3", "package_4", "package_5","auto2","auto3","auto4","auto5","no_ads2", "package_6", "no_ads"};
    static string[] NonConsumable_id = { "test" };
    static string[] Subscription_id = { "test" };

    void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        if (m_StoreController == null)
        { InitializePurchasing(); }
    }
    
    /// <summary>
    /// Only starts a purchase. The result arrives later through ProcessPurchase or
    /// OnPurchaseFailed, and every exception here is caught and logged.
    /// </summary>
    public void BuyProductID(string productId)      // 구매를 요청하는 함수   productId는 appstore
    {
        Debug.Log("BuyProductID : " + productId);
        // If Purchasing has been initialized ...
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initialization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        // Complete the unexpected exception handling ...
        catch (Exception e)
        {
            // ... by reporting any unexpected exception for later diagnosis.
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Must be called after initialization, since m_StoreController is read without a check. An id
    /// in none of the three lists returns "error".
    /// </summary>
    public string ReturnPrice(string productId)
    {
        for (int i = 0; i < Consumable_id.Length; i++)
            if (productId == Consumable_id[i])
                return m_StoreController.products.WithID(Consumable_id[i]).metadata.localizedPriceString;
        for (int i = 0; i < NonConsumable_id.Length; i++)
            if (productId == NonConsumable_id[i])
                return m_StoreController.products.WithID(NonConsumable_id[i]).metadata.localizedPriceString;
        for (int i = 0; i < Subscription_id.Length; i++)
            if (productId == Subscription_id[i])
                return m_StoreController.products.WithID(Subscription_id[i]).metadata.localizedPriceString;
        return "error";
    }
    

    // 성공적으로 초기화됨
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        string price = string.Empty;
        for (int i = 0; i < priceText.Length; i++) 
        {
            // i indexes both arrays, which is why the id list order is tied to the price labels.
            price = m_StoreController.products.WithID(Consumable_id[i]).metadata.localizedPriceString;
            priceText[i].text = price;
        }
            
    }

    // 구매 완료 후 이벤트
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The Unity IAP receipt is JSON whose "Payload" field is itself a JSON string. On Google
        // Play that payload holds the purchase data as "json" and its "signature", which are sent
        // on for server checking. Rewards come only from ReceiptCheck, after this method has
        // already returned Complete.
        try
        {
            string receipt = args.purchasedProduct.receipt;
            var jsonData = JsonMapper.ToObject(receipt);
            if (jsonData == null)
            {
                // invaild data
                throw new InvalidReceiptDataException();
            }

            string Payload = jsonData["Payload"].ToString();
            jsonData = JsonMapper.ToObject(Payload);

            string os = jsonData["json"].ToString();
            string sig = jsonData["signature"].ToString();

            // The coroutine belongs to this MonoBehaviour. If this object is disabled or destroyed
            // before the server replies, the coroutine stops and nothing is granted.
            StartCoroutine(ReceiptCheck(os, sig, args.purchasedProduct.definition.id));

        }
        catch (IAPSecurityException)
        {
            // unvaild receipt
            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("Script_055"), false);
        }

        // Complete tells Unity IAP the purchase is finished, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }
        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // IAP 상품을 추가할때 ConfigurationBuilder.AddProducts를 사용해서 추가시켜줍니다.
        for (int i = 0; i < Consumable_id.Length; i++)
            builder.AddProduct(Consumable_id[i], ProductType.Consumable);
        for (int i = 0; i < NonConsumable_id.Length; i++)
            builder.AddProduct(NonConsumable_id[i], ProductType.NonConsumable);
        for (int i = 0; i < Subscription_id.Length; i++)
            builder.AddProduct(Subscription_id[i], ProductType.Subscription);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    //구매 복원
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }


    /// <summary>
    /// Posts the signed data and signature as form fields. Only a reply of exactly "1" grants the
    /// product. Any other reply shows the Script_055 popup, and a network error is only logged,
    /// with no popup and no reward.
    /// </summary>
    IEnumerator ReceiptCheck(string signed_data, string signature, string id)
    {
        Debug.Log("ReceiptCheck Start");
        WWWForm form = new WWWForm();
        form.AddField("signed_data", signed_data);
        form.AddField("signature", signature);

        WWW download = new WWW(receiptCheck, form);
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            Debug.Log("Error downloading: " + download.error);
        }
        else
        {
            Debug.Log("download.text == " + download.text);
            if (download.text == "1")
            {
                // 구매완료 및 유저에게 보상 지급
                if (id != null)
                {
                    switch (id)     // 결제한 상품에 따라 지급
                    {
                        case "no_ads":      // 광고제거
                            // The two ad-removal products refresh the shop UI after setting their
                            // flag.
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            ShopManager.instance.SetShopUI();
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("상점버튼2") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "no_ads2":     // 비디오광고제거
                            PlayerData.instance.cData.shopInfo.noVideoAds = true;
                            ShopManager.instance.SetShopUI();
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("기타상품이름3") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "gam_100":
                            // Each gem pack grants more gems than its id number: gam_100 adds 110
                            // and gam_10000 adds 15000. Every gem and package purchase also sets
                            // noAds.
                            PlayerData.instance.AddGam(110);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("보석상품이름0") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "gam_300":
                            PlayerData.instance.AddGam(360);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("보석상품이름1") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "gam_1000":
                            PlayerData.instance.AddGam(1300);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("보석상품이름2") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "gam_3000":
                            PlayerData.instance.AddGam(4200);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("보석상품이름3") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "gam_10000":
                            PlayerData.instance.AddGam(15000);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("보석상품이름4") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_1":
                            PlayerData.instance.AddGam(200);
                            // Packages unlock fixed item slots in customize tabs 8 to 13, so those
                            // saved isGet lists must be long enough for the indices used here.
                            PlayerData.instance.cData.customize[8].isGet[2] = true;
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름0") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_2":
                            PlayerData.instance.AddGam(600);
                            PlayerData.instance.cData.customize[8].isGet[2] = true;
                            PlayerData.instance.cData.customize[9].isGet[2] = true;
                            PlayerData.instance.cData.customize[10].isGet[2] = true;
                            PlayerData.instance.cData.customize[12].isGet[2] = true;
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름1") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_3":
                            PlayerData.instance.AddGam(2000);
                            PlayerData.instance.cData.customize[8].isGet[3] = true;
                            PlayerData.instance.cData.customize[9].isGet[3] = true;
                            PlayerData.instance.cData.customize[10].isGet[3] = true;
                            PlayerData.instance.cData.customize[11].isGet[2] = true;
                            PlayerData.instance.cData.customize[12].isGet[3] = true;
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름2") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_4":
                            PlayerData.instance.AddGam(3600);
                            PlayerData.instance.cData.customize[8].isGet[4] = true;
                            PlayerData.instance.cData.customize[9].isGet[4] = true;
                            PlayerData.instance.cData.customize[10].isGet[4] = true;
                            PlayerData.instance.cData.customize[11].isGet[3] = true;
                            PlayerData.instance.cData.customize[12].isGet[4] = true;
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름3") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_5":
                            PlayerData.instance.AddGam(5000);
                            PlayerData.instance.cData.customize[8].isGet[5] = true;
                            PlayerData.instance.cData.customize[9].isGet[5] = true;
                            PlayerData.instance.cData.customize[10].isGet[5] = true;
                            PlayerData.instance.cData.customize[11].isGet[5] = true;
                            PlayerData.instance.cData.customize[12].isGet[5] = true;
                            PlayerData.instance.cData.customize[13].isGet[5] = true;
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름4") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            break;
                        case "package_6":
                            PlayerData.instance.AddGam(2000);
                            PlayerData.instance.cData.shopInfo.noAds = true;
                            PlayerData.instance.cData.shopInfo.noVideoAds = true;
                            // 30 * 24 * 60 * 60 is 2,592,000, the number of seconds in 30 days.
                            // The auto products pass the same value to SetLevel.
                            LighteningManager.instance.SetLevelAdd(5, 30 * 24 * 60 * 60);
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("패키지상품이름5") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);

                            break;
                        case "auto2":
                            LighteningManager.instance.SetLevel(2, 30 * 24 * 60 * 60);
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("자동사냥펫이름0") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            ShopManager.instance.SetShopUI();
                            break;
                        case "auto3":
                            LighteningManager.instance.SetLevel(3, 30 * 24 * 60 * 60);
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("자동사냥펫이름1") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            ShopManager.instance.SetShopUI();
                            break;
                        case "auto4":
                            LighteningManager.instance.SetLevel(4, 30 * 24 * 60 * 60);
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("자동사냥펫이름2") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            ShopManager.instance.SetShopUI();
                            break;
                        case "auto5":
                            LighteningManager.instance.SetLevel(5, 30 * 24 * 60 * 60);
                            PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("자동사냥펫이름3") + "\n" + I2.Loc.ScriptLocalization.Get("구매성공"), false);
                            ShopManager.instance.SetShopUI();
                            break;
                    }
                }

                // Saves once after every verified reply, including an id that matched no case.
                PlayerData.instance.SaveData();
            }
            else
            {
                PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("Script_055"), false);
            }
        }
    }
}
