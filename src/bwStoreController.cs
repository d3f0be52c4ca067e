using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Assertions;

/// <summary>
/// Store controller. Add on GameObject
/// </summary>
public class bwStoreController : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Only the Instance getter assigns this.
    /// </summary>
    private static bwStoreController instance;

    /// <summary>
    /// Unity IAP
    /// </summary>

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Store controller interface
    /// </summary>

    //Callback on purchase
    public Action<bool, ProductIDs, int> onPurchaseResult;
    //Callback on init
    public Action<bool> onInitialized;

    /// <summary>
    /// Product ID's with corresponding currency values
    /// </summary>
    /// <remarks>
    /// If You want a currency value for each product, then this is the place for it:
    /// 
    /// A. Define a new Product ID.
    /// B. Set the Product ID string in method "InitializePurchasing" at the end, when defining all the Product ID's in the store builder:
    ///     For instance : 
    ///         builder.AddProduct("Product ID string", ProductType.Consumable);
    /// C. Add a new key-value pair. (key = product ID, value = currency amount)
    ///     For instance:
    ///         productValue.Add(ProductId.YourNewProductId, amountOfCurrency);
    /// 
    /// ** Do not add currency gifting of any sort (including multiplying regular amounts) through this class,
    /// because store controller is Singleton, and it's purpose is to give you information about store status, and not to manipulate any game related currency logic**
    /// </remarks>
    public readonly Dictionary<ProductIDs, int> productValue = new Dictionary<ProductIDs, int>() {
        { ProductIDs.test_purchase_1, 0},
        { ProductIDs.product_1, 5000 },
        { ProductIDs.product_2, 24000 },
        { ProductIDs.product_3, 49000 },
        { ProductIDs.product_4, 202000 },
        { ProductIDs.product_5, 534000 },
        { ProductIDs.product_sale_1, 40000 },
        { ProductIDs.product_sale_2, 14400 },
        { ProductIDs.product_sale_3, 63000 },
        { ProductIDs.product_sale_4, 126000 }
    };

    //Singleton instance
    public static bwStoreController Instance {
        // Created on first access when missing. The created object survives scene loads.
        get {
            if (instance == null) {
                instance = new GameObject("StoreController").AddComponent<bwStoreController>();

                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Start()
    {
        // This subscribes on the singleton, which may differ from this object. After
        // initialization, successful or not, a restore is requested; it returns early if not
        // initialized.
        bwStoreController.Instance.onInitialized += (success) =>
        {
            BSDebug.say("StoreController initialization: ", success);

            bwStoreController.Instance.RestorePurchases();
        };

        // The handles are static, so a store initialized by any instance is not initialized again.
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {

        if (IsInitialized()) {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Store ids are the enum names and must match the ids configured in the store. An id
        // without a productValue entry is reported as test_purchase_1 with value 0.
        builder.AddProduct(ProductIDs.test_purchase_1.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_1.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_2.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_3.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_4.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_5.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_1.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_2.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_3.ToString(), ProductType.Consumable);
        builder.AddProduct(ProductIDs.product_sale_4.ToString(), ProductType.Consumable);

        // The result arrives asynchronously in OnInitialized or OnInitializeFailed, which raise
        // onInitialized.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Buys a product with specific Product Id. The result is reported through onPurchaseResult.
    /// </summary>
    /// <param name="productId">Product Id.</param>
    public void BuyProductID(ProductIDs productId)
    {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId.ToString());
            
            if (product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else {
            Debug.LogError("BuyProductID FAIL. Not initialized.");

            // test_purchase_1 and 0 stand in for a product here. A missing or unavailable product
            // only logs and raises no callback.
            if(onPurchaseResult != null)
                onPurchaseResult(false, ProductIDs.test_purchase_1, 0);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized()) {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored transactions are delivered through ProcessPurchase, which raises
            // onPurchaseResult for each.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

            });
        }
        else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Success is raised only after both handles are stored, so handlers can call store methods
        // right away.
        if(onInitialized != null)
            onInitialized(true);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);

        if(onInitialized != null)
            onInitialized(false);
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // This defaults to test_purchase_1, whose value is 0, so an unmatched id is still reported
        // as success but grants no currency.
        ProductIDs productID = ProductIDs.test_purchase_1;

        // Enum names are compared ordinally against the delivered id. For example, product_2 is
        // reported with value 24000.
        foreach(KeyValuePair<ProductIDs, int> pair in productValue) {
            if (String.Equals(args.purchasedProduct.definition.id, pair.Key.ToString(), StringComparison.Ordinal)) {
                productID = pair.Key;

                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

                break;
            }
        }


        if (onPurchaseResult != null)
            onPurchaseResult(true, productID, productValue[productID]);

        // Complete tells the store the transaction is finished even when no handler is subscribed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        // Failure is reported with test_purchase_1 and 0 regardless of which product failed.
        if(onPurchaseResult != null)
            onPurchaseResult(false, ProductIDs.test_purchase_1, 0);
    }

    public decimal GetProductPrice(ProductIDs productId)
    {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId.ToString());
            
            if (product != null) {
                return product.metadata.localizedPrice;
            }
        }

        // -1 marks "not initialized or unknown product", so callers must check for it before
        // showing a price.
        return new decimal(-1);
    }

    public string GetProductPriceString(ProductIDs productId)
    {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId.ToString());
            
            if (product != null) {
                return product.metadata.localizedPriceString;
            }
        }

        // An empty string marks "not initialized or unknown product".
        return string.Empty;
    }

    public string GetProductCurrency(ProductIDs productId)
    {
        if (IsInitialized()) {
            Product product = m_StoreController.products.WithID(productId.ToString());

            if (product != null) {
                return product.metadata.isoCurrencyCode;
            }
        }

        return string.Empty;
    }
}
