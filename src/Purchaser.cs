/*
 * Wraps Unity IAP. Start registers eight product ids as consumables and starts initialisation, and
 * the IStoreListener callbacks either store the controller or log the failure reason.
 * DoIapPurchase keeps one result callback, called with 1 when ProcessPurchase receives a purchase
 * and with 0 on any failure. RestorePurchases asks the Apple extension to restore transactions, on
 * iPhone and macOS players only.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    private IStoreController m_Controller;
    private IExtensionProvider m_StoreExtensionProvider; // Unity Purchasing的扩展协议提供程序

    /// <summary>
    /// The id that DoIapPurchase takes indexes this array, so id 0 buys the first entry.
    /// </summary>
    string[] payIDs = { "noads", "coins20", "coins60", "coins150", "coins320", "coins600","coins900","coins2000" };
    /// <summary>
    /// Only the callback from the most recent DoIapPurchase is kept; a newer purchase replaces it.
    /// </summary>
    Action<int> payAtion;
    void Start()
    {
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        //通过配置构建器可获取相关平台的参数
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        builder.AddProduct(payIDs[0], ProductType.Consumable);

        builder.AddProduct(payIDs[1], ProductType.Consumable);

        builder.AddProduct(payIDs[2], ProductType.Consumable);

        builder.AddProduct(payIDs[3], ProductType.Consumable);

        builder.AddProduct(payIDs[4], ProductType.Consumable);

        builder.AddProduct(payIDs[5], ProductType.Consumable);

        builder.AddProduct(payIDs[6], ProductType.Consumable);

        builder.AddProduct(payIDs[7], ProductType.Consumable);

        //构建器将同初始化器一起传递给Purchasing
        UnityPurchasing.Initialize(this, builder);
    }

    CrossPlatformValidator validator;  // 订单校验

    int curId;

    private void Update()
    {
    }

	// 初始化成功

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchases and restores need both references, and IsInitialized checks that both are set.
        m_Controller = controller;
        Debug.LogError ("==========================Controller========================");
        m_StoreExtensionProvider = extensions;
        if (m_Controller != null)
        {
            // Deferred purchases are only logged, in OnDeferred.
            var apple = extensions.GetExtension<IAppleExtensions>();
            //延迟
            apple.RegisterPurchaseDeferredListener(OnDeferred);
        }
    }
	// 初始化失败
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");

        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }
    }

	// 购买商品
	public void DoIapPurchase(int id,Action<int> ation)
    {

        // The callback is stored before the checks, so failures also report through it. Once the
        // store is initialised, an id outside 0 to 7 throws IndexOutOfRangeException.
        payAtion = ation;
        if (m_Controller != null)
        {         
            Product p = m_Controller.products.WithID(payIDs[id]);
            curId = id;
            // A product the store did not return, or one that is not available, fails at once with
            // 0.
            if (p != null && p.availableToPurchase)
            {
                Debug.Log(">>>>>>>>>>start pay");
                m_Controller.InitiatePurchase(p);
            }
            else
            {
                Debug.Log(">>>>>>>>>>fail 1");
                payAtion(0);
            }
        }
        else
        {
            Debug.Log(">>>>>>>>>>fail 2  m_Controller = null");
            payAtion(0);
        }
    }
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);

        Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        // Reports success for whatever product arrives and returns Complete, which tells Unity IAP
        // the purchase is finished; curId is not consulted here.
        payAtion(1);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("purchase failed of reason : " + p.ToString());
        payAtion(0);
    }

    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

	// 恢复购买
	public void RestorePurchases(Action<int> ation)
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            ation(0);
            return;
        }

        // Restoring is attempted only on Apple players; on any other platform the callback gets 0
        // immediately.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result +
                ". If no further messages, no purchases available to restore.");
                // The Apple callback reports only whether the restore request succeeded; it does
                // not list which products were restored.
                if(result == true)
                {
                    ation(1);
                }
                else
                {
                    ation(0);
                }
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            ation(0);
        }
    }
    private bool IsInitialized()
    {
        return m_Controller != null && m_StoreExtensionProvider != null;
    }

}
