/*
 * Declares shared data shapes and contracts used across the program: a hook interface for pooled
 * objects, game-wide enums, plain value structs that carry mission, buff, damage and vehicle
 * state, and interfaces for ad, purchase and Play Games clients. Nothing here holds behaviour or
 * shared state; implementers and callers elsewhere supply all logic.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Implementers receive three hooks and must tolerate being called repeatedly, since the interface
/// itself enforces no order between them.
/// </summary>
public interface IObjectPoolEntry
{
	void OnRestoreFromObjectPool();

	void OnReturnToObjectPool();

	/// <summary>
	/// The parent Transform is passed in, so the caller chooses where in the scene hierarchy the
	/// entry is attached.
	/// </summary>
	void OnUsed(UnityEngine.Transform parent);
}

public enum ItemCategory
{
	/// <summary>
	/// None is set to -1 explicitly, so default(ItemCategory) is Health (0), not None; an unset
	/// field reads as Health.
	/// </summary>
	None = -1,
	Health,
	Ammunition,
	Money,
	Trap,
	Viewer
}

namespace CodeStage.AdvancedFPSCounter
{
	/// <summary>
	/// The byte backing keeps each value in one byte, with Normal = 0, Warning = 1 and Critical =
	/// 2.
	/// </summary>
	public enum FPSLevel : byte
	{
		Normal,
		Warning,
		Critical
	}

	public enum OperationMode : byte
	{
		Disabled,
		Background,
		Normal
	}
}

namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte
	{
		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight,
		UpperCenter,
		LowerCenter
	}
}

namespace Common
{
	public enum ActionCategory
	{
		/// <summary>
		/// As with ItemCategory, None is -1, so default(ActionCategory) is Attention (0).
		/// </summary>
		None = -1,
		Attention,
		Devastator,
		Criminal
	}

	public enum ActionFeedbackType
	{
		None,
		NearMiss,
		Damage_Flame,
		Damage_Explosion,
		Damage_Poision,
		Damage_Crash,
		Pass_Trap,
		Jump_Distance,
		/// <summary>
		/// Explicit starts split the values into three ranges: None through Jump_Distance run 0 to
		/// 7, Destruction_Bomb through Destruction_Fence run 101 to 104, and the next block runs
		/// 201 to 203. An int cast from a gap such as 8 or 150 yields an unnamed value.
		/// </summary>
		Destruction_Bomb = 101,
		Destruction_Tree,
		Destruction_Env,
		Destruction_Fence,
		Eliminate_Police = 201,
		Attack_Citizen,
		Eliminate_Hostile_Citizen
	}

	public enum ChallengeViewerEmotion
	{
		Normal,
		Nice,
		Succeed,
		Failure
	}

	public enum CityObjectType
	{
		Common_Wall,
		Common_Tree,
		Common_Explosive_Prop,
		Desert_Bone,
		Desert_Pot,
		Junkyard_BrokenCar,
		Junkyard_CarStack,
		Junkyard_TireStack
	}

	/// <summary>
	/// A value type: reading an element from a collection yields a copy, so changing CurrentCount
	/// or Complete on that copy leaves the stored element unchanged until it is written back.
	/// </summary>
	public struct DailyMissionInfo
	{
		public int ViewerIndex;

		public int Category;

		public int SubCategory;

		public int Level;

		public int RewardType;

		public int CurrentCount;

		public bool Complete;
	}

	/// <summary>
	/// The nested Type selects how Value is read. TimeElapsed sits beside Duration so a holder can
	/// advance it, and as a struct the updated copy must be stored back.
	/// </summary>
	public struct DefenceBuffInfo
	{
		public enum Type
		{
			ReduceDamageRatio,
			ReduceDamageValue,
			Invincible
		}

		public DefenceBuffInfo.Type BuffType;

		public float Value;

		public float Duration;

		public float TimeElapsed;
	}

	public enum DeliveryRewardType
	{
		Vehicle,
		StudioEquipment,
		Star,
		Like
	}

	public enum ECitizenType
	{
		Police,
		PeacefulCitizen,
		HostileCitizen,
		Player
	}

	public enum ETargetType
	{
		None = -1,
		All,
		Citizen,
		Player
	}

	/// <summary>
	/// [Serializable] lets Unity serialize this struct inside components and assets so its colours
	/// and frequency can be set in the inspector.
	/// </summary>
	[Serializable]
	public struct FlashingInfo
	{
		public UnityEngine.Color FlashingColor1;

		public UnityEngine.Color FlashingColor2;

		public float FlashingFrequency;
	}

	public enum FloorType
	{
		None,
		Desert,
		Grassland,
		Road
	}

	public enum GamePhaseType
	{
		Title,
		Lobby,
		InGame,
		Result
	}

	public enum GameStatisticType
	{
		TotalGameCount,
		TotalGameTime,
		TotalMileage
	}

	public enum HealthType
	{
		Heal_Regeneration,
		Heal_MapItem,
		Heal_Skill,
		Damage_Normal,
		Damage_Crash,
		Damage_Explosion,
		Damage_Poison,
		Damage_Flame
	}

	public enum InGameGUIType
	{
		TopBar,
		HealthBar,
		CrimeMeter,
		ViewerCount,
		ActionFeedback,
		SkillButton,
		StartMessage,
		FloatingChat,
		Subtitle,
		DailyMission
	}

	public enum InGamePhaseType
	{
		None,
		Ready,
		InProgress,
		GameOver
	}

	public enum ItemType
	{
		Ammo,
		Health,
		Like,
		Star,
		Trap,
		Viewer
	}

	public enum LobbyMenuType
	{
		None = -1,
		Delivery,
		Garage,
		VehicleShop,
		Studio
	}

	public enum MoneySourceType
	{
		None,
		ActionProgress,
		MapItem,
		Viewer,
		Skill
	}

	public enum MoneyType
	{
		Like,
		Star
	}

	public enum OffScreenIndicatorType
	{
		Like,
		Star,
		Citizen
	}

	/// <summary>
	/// None is 0, so default(Rarity) is None, and the tiers rise from Common = 1 to Myth = 5.
	/// </summary>
	public enum Rarity
	{
		None,
		Common,
		Rare,
		Epic,
		Legendary,
		Myth
	}

	public struct RegionInfo
	{
		public bool Unlocked;

		public bool AchieveCondition1;

		public bool AchieveCondition2;

		public bool AchieveCondition3;
	}

	public enum RoadDirection
	{
		Top,
		Bottom,
		Right,
		Left
	}

	public enum RoadType
	{
		None,
		Road,
		Cross
	}

	public enum SEQSortMode
	{
		Set,
		Category
	}

	public enum ShopCategory
	{
		None,
		Star,
		Like
	}

	public enum StudioEquipmentType
	{
		None,
		Material,
		Cabinet,
		Camera,
		Chair,
		Desk,
		Light,
		MIC,
		Monitor,
		PC,
		Speaker
	}

	/// <summary>
	/// Owner is a reference inside a value type, so copies of this struct share the same
	/// GameObject, while the float and int fields are copied independently.
	/// </summary>
	public struct TickDamageInfo
	{
		public UnityEngine.GameObject Owner;

		public HealthType DamageType;

		public float Duration;

		public float Tick;

		public int MinDamage;

		public int MaxDamage;

		public float TimeElapsed;

		public float TickTimeElapsed;
	}

	public enum UserBehaviourCheckType
	{
		None = -1,
		/// <summary>
		/// None is -1, so default(UserBehaviourCheckType) is RegisterUserName (0).
		/// </summary>
		RegisterUserName,
		VehicleShop_FreeDraw,
		Tutorial_Lobby_Ready,
		Tutorial_Lobby_MovingMart,
		Tutorial_Lobby_DailyMission,
		Tutorial_Ingame_Steering,
		Tutorial_Ingame_Skill,
		Tutorial_Ingame_UI
	}

	public enum UserStatusType
	{
		/// <summary>
		/// Values run from None = 0 to AP_Condition_Increment = 17; inserting a member shifts every
		/// later value and changes any number already stored.
		/// </summary>
		None,
		Commission_Decrement,
		Viewer_Initial_Count,
		Viewer_Max_Count,
		Viewer_Initial_Increment,
		Viewer_Base_Increment,
		Vehicle_Hit_Damage_Decrement,
		Vehicle_Attack_Damage_Increment,
		Vehicle_HP_Max_Increment,
		Vehicle_HP_Regeneration,
		Vehicle_Skill_Max_Count,
		Vehicle_Skill_Duration_Increment,
		Vehicle_Skill_Regeneration,
		Like_Income_Base_Increment,
		Like_Result_Bonus,
		AP_Positive_Increment,
		AP_LevelUp_Reward_Increment,
		AP_Condition_Increment
	}

	public struct VehicleInfo
	{
		/// <summary>
		/// A string field, so default(VehicleInfo) has a null DataKey, with Owned and BrandNew
		/// false.
		/// </summary>
		public string DataKey;

		public bool Owned;

		public bool BrandNew;
	}

	public enum ViewerEmotion
	{
		Annoying,
		Boring,
		Normal,
		Fun,
		Crazy
	}
}

namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		Unknown,
		Male,
		Female
	}

	public interface ICustomInAppPurchase
	{
		string ProductId
		{
			get;
		}

		void RecordResolution(GoogleMobileAds.Api.PurchaseResolutionType resolution);
	}

	public interface ICustomInAppPurchaseProcessor
	{
		void ProcessInAppPurchase(GoogleMobileAds.Api.ICustomInAppPurchase purchase);
	}

	public interface IDefaultInAppPurchaseProcessor
	{
		string AndroidPublicKey
		{
			get;
		}

		void ProcessCompletedInAppPurchase(GoogleMobileAds.Api.IInAppPurchaseResult result);

		bool IsValidPurchase(string sku);
	}

	public interface IInAppPurchaseResult
	{
		string ProductId
		{
			get;
		}

		void FinishPurchase();
	}

	public enum NativeAdType
	{
		CustomTemplate
	}

	/// <summary>
	/// Failure is 0, so an unassigned PurchaseResolutionType reads as Failure.
	/// </summary>
	public enum PurchaseResolutionType
	{
		Failure,
		Success,
		Cancelled,
		InvalidProduct
	}
}

namespace GoogleMobileAds.Common
{
	/// <summary>
	/// Internal visibility keeps these client interfaces usable only inside their own assembly.
	/// </summary>
	internal interface IAdLoaderClient
	{
		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		void LoadAd(GoogleMobileAds.Api.AdRequest request);
	}

	internal interface IBannerClient
	{
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position);

		void LoadAd(GoogleMobileAds.Api.AdRequest request);

		void ShowBannerView();

		void HideBannerView();

		void DestroyBannerView();
	}

	internal interface ICustomNativeTemplateClient
	{
		string GetTemplateId();

		byte[] GetImageByteArray(string key);

		List<string> GetAvailableAssetNames();

		string GetText(string key);

		void PerformClick(string assetName);

		void RecordImpression();
	}

	internal interface INativeExpressAdClient
	{
		event EventHandler<EventArgs> OnAdLoaded;

		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;

		event EventHandler<EventArgs> OnAdOpening;

		event EventHandler<EventArgs> OnAdClosed;

		event EventHandler<EventArgs> OnAdLeavingApplication;

		void CreateNativeExpressAdView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position);

		void LoadAd(GoogleMobileAds.Api.AdRequest request);

		void ShowNativeExpressAdView();

		void HideNativeExpressAdView();

		void DestroyNativeExpressAdView();
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}

	/// <summary>
	/// The constraint restricts R to types implementing Result, so onResult can always call
	/// getStatus on its argument.
	/// </summary>
	public interface ResultCallback<R> where R : Result
	{
		void onResult(R arg_Result_1);
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		Com.Google.Android.Gms.Common.Api.PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}

	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		PlayerStats getPlayerStats();
	}
}

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(string playerId, bool reset);

		void GetPlayerStats(IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}

	/// <summary>
	/// The outcome is reported through the Action&lt;bool&gt; callback rather than a return value,
	/// so callers must wait for it.
	/// </summary>
	internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

	internal interface TokenClient
	{
		string GetEmail();

		void GetEmail(Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);

		string GetAccessToken();

		void GetIdToken(string serverClientId, Action<string> idTokenCallback);

		void SetRationale(string rationale);
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// ReadCacheOrNetwork is 0 and therefore the default when no source is chosen.
	/// </summary>
	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly
	}
}
