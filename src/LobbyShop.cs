/*
 * Runs the lobby shop panel, which sells star and like packs. Awake caches child objects by path.
 * ShowPanel and HidePanel toggle the panel, its background and the banner ad, and a tab click
 * passes the category to LobbyShopSelection and swaps the tab sprites. A product selection arrives
 * as an EvntInputSelectShopProduct event and opens a localized confirmation; confirming it shows
 * the wait screen and starts IAPManager.BuyProduct with a success and a fail callback. Success
 * credits each product from the JSON result, saves, and one frame later shows a summary. Both
 * outcomes hide the wait screen and clear _iapInProgress, which blocks new purchases while set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

using Common;
using Common.ObjectModel;

public class LobbyShop: MonoBehaviour
{
	/// <summary>
	/// ChangeTab puts this sprite on the selected tab's image and InactiveTabSprite on the other
	/// tab.
	/// </summary>
	public Sprite				ActiveTabSprite;
	public Sprite				InactiveTabSprite;

	private GameObject			_panel;
	private GameObject			_background;

	private GameObject			_waitScreen;

	private Image				_imgStarTab;
	private Image				_imgLikeTab;

	private TMPro.TextMeshProUGUI		_txtStarAdTitle;
	private TMPro.TextMeshProUGUI		_txtLikeAdTitle;

	private LobbyShopSelection	_ctrlSelection;

	/// <summary>
	/// Set only when a purchase is confirmed, and cleared by either callback; while true, OnEvent
	/// returns at once so a second purchase cannot start.
	/// </summary>
	private bool				_iapInProgress;
    
   
	#region Unity Callbacks

	/// <summary>
	/// Paths are relative to this transform; a missing child leaves its field null, and every later
	/// use checks for null, so that part is simply skipped.
	/// </summary>
	private void Awake()
	{
		Transform tf = transform.FindChild("Panel");
		if (tf != null)
		{
			_panel = tf.gameObject;
			_ctrlSelection = tf.GetComponent<LobbyShopSelection>();
		}

		tf = transform.FindChild("Background");
		if (tf != null)
		{
			_background = tf.gameObject;
		}

		tf = transform.FindChild("Wait Screen");
		if (tf != null)
		{
			_waitScreen = tf.gameObject;
		}

		tf = transform.FindChild("Panel/Ad Item/Star/Name");
		if (tf != null)
		{
			_txtStarAdTitle = tf.GetComponent<TMPro.TextMeshProUGUI>();
		}

		tf = transform.FindChild("Panel/Ad Item/Like/Name");
		if (tf != null)
		{
			_txtLikeAdTitle = tf.GetComponent<TMPro.TextMeshProUGUI>();
		}
        
        InitializeTabs();
	}

	private void Start()
	{
		EventManager.Instance.AddListener<EvntInputSelectShopProduct>(OnEvent);
	}

	private void OnDestroy()
	{
		// Guards against the event manager instance being null when this object is destroyed.
		if (EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<EvntInputSelectShopProduct>(OnEvent);
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// The int category is forwarded to OnClickCategoryTab so the entries and tab sprites match it.
	/// </summary>
	public void ShowPanel(int category)
	{
		if (_background != null)
		{
			_background.SetActive(true);
		}

		if (_panel != null)
		{
			_panel.SetActive(true);
		}

		if (_txtStarAdTitle != null)
		{
			int reward = Globals.ShopADStarReward;

			string format = I2.Loc.ScriptLocalization.Get("Lobby/iap_star");
			// N0 groups thousands with no decimals, so a reward of 1500 reads "1,500" in an
			// English-style culture.
			_txtStarAdTitle.SetText(format.Replace("{VALUE}", reward.ToString("N0")));
		}

		if (_txtLikeAdTitle != null)
		{
			int reward = Globals.ShopADLikeReward;

			string format = I2.Loc.ScriptLocalization.Get("Lobby/iap_like");
			_txtLikeAdTitle.SetText(format.Replace("{VALUE}", reward.ToString("N0")));
		}
        
        OnClickCategoryTab(category);
        
        CoreManager.Instance.ShowBannerAd();
	}

	public void HidePanel()
	{
		if (_background != null)
		{
			_background.SetActive(false);
		}

		if (_panel != null)
		{
			_panel.SetActive(false);
		}
        
        CoreManager.Instance.HideBannerAd();
	}

	/// <summary>
	/// Uses activeInHierarchy, so this is false if the panel is active but a parent is not.
	/// </summary>
	public bool IsOpenPanel()
	{
		if (_panel != null)
		{
			return _panel.activeInHierarchy;
		}

		return false;
	}

	#endregion

	#region UI Callbacks

	/// <summary>
	/// Takes an int so UI buttons can pass it. The cast is unchecked, and a value other than Star
	/// or Like still loads entries but leaves both tab sprites unchanged.
	/// </summary>
	public void OnClickCategoryTab(int category)
	{
		ShopCategory shop_category = (ShopCategory) (category);
		if (_ctrlSelection != null)
		{
			_ctrlSelection.LoadShopEntries(shop_category);
		}

		ChangeTab(shop_category);
	}

	#endregion

	#region Callback Methods

	private void InitializeTabs()
	{
		Transform tf = transform.FindChild("Panel/Menu/Star");
		if (tf != null)
		{
			_imgStarTab = tf.GetComponent<Image>();
		}

		tf = transform.FindChild("Panel/Menu/Like");
		if (tf != null)
		{
			_imgLikeTab = tf.GetComponent<Image>();
		}
	}

	#endregion

	#region Control Methods

	private void ChangeTab(ShopCategory category)
	{
		switch (category)
		{
			case ShopCategory.Star:
				{
					if (_imgStarTab != null)
					{
						_imgStarTab.sprite = ActiveTabSprite;
					}

					if (_imgLikeTab != null)
					{
						_imgLikeTab.sprite = InactiveTabSprite;
					}
				}
				break;
			case ShopCategory.Like:
				{
					if (_imgStarTab != null)
					{
						_imgStarTab.sprite = InactiveTabSprite;
					}

					if (_imgLikeTab != null)
					{
						_imgLikeTab.sprite = ActiveTabSprite;
					}
				}
				break;
		}
	}
    
    /// <summary>
    /// Shows the localized failure message with a no-op close action, then releases the purchase
    /// guard.
    /// </summary>
    private void PurchaseFailCallback()
    {
        string message = I2.Loc.ScriptLocalization.Get("Lobby/iap_purchase_fail");
        UIManager.Instance.ShowModalPanel(message, () => { return; });

        if (_waitScreen != null)
        {
            _waitScreen.SetActive(false);
        }

        _iapInProgress = false;
    }

    /// <summary>
    /// Runs the processing as a coroutine so it can wait a frame before showing the result.
    /// </summary>
    private void PurchaseSuccessCallback(string www_text)
    {
        StartCoroutine(SuccessPurchaseProcess(www_text));
    }

    private IEnumerator SuccessPurchaseProcess(string www_text)
    {
        // TypeNameHandling.None keeps any type metadata in the response from choosing the
        // deserialized types.
        JsonSerializerSettings setting = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.None };
        PurchaseResultInfo info = JsonConvert.DeserializeObject<PurchaseResultInfo>(www_text, setting);

		System.Text.StringBuilder builder = ResourceManager.Instance.StringBuilder;
		// The builder is shared: cleared once here, it then names every credited product.
		if (builder != null)
		{
			builder.Length = 0;
		}
		// Products are credited only when the server reports result 1.
		if (info.result == 1 && info.PurchaseData != null)
        {
            for (int i = 0; i < info.PurchaseData.Count; ++i)
            {
                PurchaseDataInfo purchase = info.PurchaseData[i];

				GameDataEditor.GDEInAppPurchaseData iap = IAPManager.Instance.GetIAPData(purchase.productId);
				// Products unknown to IAPManager are skipped, neither credited nor named in the
				// summary.
				if (iap == null || string.IsNullOrEmpty(iap.Key))
                {
                    continue;
                }

				// Base plus bonus: count 100 with bonus_count 20 credits 120. Category 1 adds
				// stars and 2 adds likes; any other category credits nothing but is still named.
				int count = iap.count + iap.bonus_count;
                switch (iap.category)
                {
                    case 1:
                        CoreManager.Instance.UpdateStar(count);
                        break;
                    case 2:
                        CoreManager.Instance.UpdateLike(count);
                        break;
                }

				if (builder != null)
				{
					builder.AppendFormat("{0} ", AssembleProductName(iap.name, count));
				}

                // Any credited product requests the no-ads mark while NoAds is still false.
                if (!CoreManager.Instance.NoAds)
                {
                    CoreManager.Instance.RequestMarkNoAds();
                }
            }
        }

		// Read before the frame passes, as others use the shared builder meanwhile.
		string names = builder.ToString();
		// Data is saved before the one-frame wait, and the message appears on the following frame.
		CoreManager.Instance.SaveData();
		yield return null;

		string skey = "Lobby/iap_purchase_success";
        // Localized strings hold a literal backslash-n, which is turned into a real line break.
        string message = I2.Loc.ScriptLocalization.Get(skey).Replace("\\n", "\n");
		message = message.Replace("{VALUE}", names);

		UIManager.Instance.ShowModalPanel(message, () => { return; });

        if (_waitScreen != null)
        {
            _waitScreen.SetActive(false);
        }

        _iapInProgress = false;
    }
    
	/// <summary>
	/// The IAP name serves as a localization key, and {VALUE} becomes the plain count, e.g. 120,
	/// without grouping.
	/// </summary>
	private string AssembleProductName(string name_base, int count)
	{
		string format = I2.Loc.ScriptLocalization.Get(name_base);
		format = format.Replace("{VALUE}", count.ToString());
        return format;
    }

    #endregion
    
    #region Event Handlers

	/// <summary>
	/// Ignored while a purchase runs or when the product id has no usable IAP data.
	/// </summary>
	private void OnEvent(EvntInputSelectShopProduct e)
    {
        if (_iapInProgress)
        {
            return;
        }

		GameDataEditor.GDEInAppPurchaseData iap = IAPManager.Instance.GetIAPData(e.ProductID);
		if (iap == null || string.IsNullOrEmpty(iap.Key))
        {
            return;
        }

		string name = AssembleProductName(iap.name, iap.count + iap.bonus_count);
        string price = IAPManager.Instance.GetPrice(e.ProductID);

		string format = I2.Loc.ScriptLocalization.Get("Lobby/iap_purchase_question").Replace("\\n", "\n");
        format = format.Replace("{VALUE}", name);
        format = format.Replace("{PRICE}", price);

        // Runs only if the player confirms the modal; the guard is set before BuyProduct so events
        // arriving meanwhile are dropped.
        UnityEngine.Events.UnityAction buyAction = () =>
        {
            if (_waitScreen != null)
            {
                _waitScreen.SetActive(true);
            }

            _iapInProgress = true;
            IAPManager.Instance.BuyProduct(e.ProductID, PurchaseSuccessCallback, PurchaseFailCallback);

            return;
        };
        
        // The third argument is the cancel action, which does nothing.
        UIManager.Instance.ShowModalPanel(format, buyAction, () => { return; });
    }

    #endregion
}
