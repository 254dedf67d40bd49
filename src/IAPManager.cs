using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using GameDataEditor;
using Common.ObjectModel;
using Newtonsoft.Json;
using Common;

public class IAPManager : MonoBehaviour, IStoreListener
{
	private static IAPManager _instance;
	private static IStoreController _storeController;
    private static IExtensionProvider _storeExtension;

	//NOTICE: hash id => GDEInAppPurchaseData.
	private Dictionary<int, GDEInAppPurchaseData> _iaps;
	private Dictionary<string, string> _wwwContainer;
	private bool _purchaseInProgress;

	System.Action<string> _successCallback;
	System.Action _failCallback;
	private string _verificationURI;
	private bool _doneVerification;
	private readonly string _kAppleVerificationURI = "http://game-server.example:3000/iap/apple";
	private readonly string _kGoogleVerificationURI = "http://game-server.example:3000/iap/google";
    public static IAPManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType(typeof(IAPManager)) as IAPManager;
            }

            return _instance;
        }
    }

    void Awake()
    {
		_iaps = new Dictionary<int, GDEInAppPurchaseData> ();
		_wwwContainer = new Dictionary<string, string> ();
    }

    // Use this for initialization
    void Start ()
    {
		if(_storeController == null)
		{
			InitializePurchasing();
		}

		_purchaseInProgress = false;
	}

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        _storeExtension = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
		if(_failCallback != null)
		{
			_failCallback ();
		}

		_purchaseInProgress = false;
	}

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (_wwwContainer == null) 
		{
			return PurchaseProcessingResult.Complete;
		}

		_wwwContainer.Clear ();

		string receiptJson = args.purchasedProduct.receipt;

		JsonSerializerSettings settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.None
		};
			
		ReceiptInfo receiptWrapper = JsonConvert.DeserializeObject<ReceiptInfo>(receiptJson, settings);

		if (receiptWrapper == null) 
		{
			return PurchaseProcessingResult.Complete;
		}

		if (receiptWrapper.Store.Equals("GooglePlay")) 
		{
			GooglePayloadInfo receiptToValidate = JsonConvert.DeserializeObject<GooglePayloadInfo>(receiptWrapper.Payload, settings);

			if (receiptToValidate != null) 
			{
				GoogleReceiptInfo ei = new GoogleReceiptInfo ();
				ei.data = receiptToValidate.Json;
				ei.signature = receiptToValidate.Signature;

				string receipt = JsonConvert.SerializeObject(ei, Newtonsoft.Json.Formatting.None);

				_wwwContainer.Add ("uuid", CoreManager.Instance.UUID);
				_wwwContainer.Add ("receipt", receipt);
			}

			_doneVerification = false;
			_verificationURI = _kGoogleVerificationURI;
			StartCoroutine (WaitingVerificationProcess());

			CoreManager.Instance.Post (_verificationURI, _wwwContainer, VerificationCallback);
		}
		else if (receiptWrapper.Store.Equals("AppleAppStore")) 
        {
			_wwwContainer.Add ("uuid", CoreManager.Instance.UUID);
			_wwwContainer.Add ("receipt", receiptWrapper.Payload);

			_doneVerification = false;
			_verificationURI = _kAppleVerificationURI;
			StartCoroutine (WaitingVerificationProcess());

			CoreManager.Instance.Post (_verificationURI, _wwwContainer, VerificationCallback);
		}
		else
		{
			if (_failCallback != null)
			{
				_failCallback ();
			}
		}

		return PurchaseProcessingResult.Complete;
    }

	//_iaps[id.GetHashCode()] return GDEInAppPurchaseData
	public GDEInAppPurchaseData GetIAPData(string product_id)
	{
		if (_iaps == null) 
		{
			return null;
		}

		GDEInAppPurchaseData ret;
		if (!_iaps.TryGetValue (product_id.GetHashCode (), out ret)) 
		{
			return null;
		}

		return ret;
	}

    public bool GetIAPList(ShopCategory category, ref List<GDEInAppPurchaseData> data)
    {
        if (data == null)
        {
            return false;
        }

        if (_iaps == null)
        {
            return false;
        }

        int c = (int)category;

        Dictionary<int, GDEInAppPurchaseData>.Enumerator iaps = _iaps.GetEnumerator();
		while (iaps.MoveNext ()) 
        {
			KeyValuePair<int, GDEInAppPurchaseData> element = iaps.Current;
			if (element.Value == null || string.IsNullOrEmpty(element.Value.Key))
			{
				continue;
			}

			if (element.Value.category == c)
			{
				data.Add(element.Value);
			}
		}

        return true;
	}

	public string GetPrice(string id)
	{
		if (_storeController == null)
		{
			return "sold";
		}
		
		var product = _storeController.products.WithID(id);
		if (product == null)
		{
			return "sold";
		}
		
		return product.metadata.localizedPriceString;
	}

	private void InitializePurchasing() 
	{
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		List<string> inapp_data;
		if (!GDEDataManager.GetAllDataKeysBySchema ("InAppPurchase", out inapp_data)) 
		{
			return;
		}

        for (int i = 0; i < inapp_data.Count; ++i) 
		{
            string key = inapp_data[i];

            GDEInAppPurchaseData data = new GDEInAppPurchaseData (key);
            if (data == null)
			{
				continue;
			}

			if (data.Key.Equals ("iap_none")) {
				continue;
			}

			builder.AddProduct (data.id, ProductType.Consumable, new IDs () {
				{ data.id_apple, AppleAppStore.Name},
				{ data.id_google, GooglePlay.Name },
			});

			_iaps.Add (data.id.GetHashCode (), data);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProduct(string productId, System.Action<string> success, System.Action fail)
	{
		if (_purchaseInProgress) 
		{
			return;
		}

        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = _storeController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
			{
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.

				_purchaseInProgress = true;
				_successCallback = success;
				_failCallback = fail;

                _storeController.InitiatePurchase(product);
            }
        }
	}

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... stop restoring.
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            // Fetch the Apple store-specific subsystem.
            var apple = _storeExtension.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                
            });
        }
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return _storeController != null && _storeExtension != null;
    }

	void VerificationCallback(string www_text)
	{
		_purchaseInProgress = false;
		_doneVerification = true;

		if (_successCallback != null) 
		{
			_successCallback (www_text);
		}
	}

	IEnumerator WaitingVerificationProcess()
	{
		float timeElapsed = 0.0f;

		while (!_doneVerification) 
		{
			timeElapsed += Time.unscaledDeltaTime;

			if (timeElapsed > 10.0f)
			{
				timeElapsed = 0.0f;

				CoreManager.Instance.Post (_verificationURI, _wwwContainer, VerificationCallback);
			}

			yield return null;
		}
	}
}
