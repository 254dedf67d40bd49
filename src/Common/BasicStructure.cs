/*
 * Value types and constants shared across the game. They cover statistics, platform, equipment,
 * set and delivery records, a GUI pairing and action progress. There is also an integer grid
 * coordinate with value equality and arithmetic, a vehicle modifier description, and a static
 * class of fixed tuning values. Each constructor assigns every field, so a record built from one
 * or two arguments starts with zero, false or empty values elsewhere. Every type here except
 * Globals is a struct, so a value read out of a collection is a copy, and changing it leaves the
 * stored entry unchanged.
 */
using UnityEngine;

namespace Common
{
    public struct GameStatisticInfo
    {
        public int Int1;
        public float Float1;
        
        /// <summary>
        /// Each constructor sets one of the two fields and zeroes the other.
        /// </summary>
        public GameStatisticInfo(int int_1)
        {
            this.Int1 = int_1;
            this.Float1 = 0f;
        }

        public GameStatisticInfo(float float_1)
        {
            this.Int1 = 0;
            this.Float1 = float_1;
        }
    }

    public struct PlatformInfo
    {
        public bool Unlocked;
        public bool BrandNew;
        public int TotalViewer;
        public int TotalStarCount;
        public int TotalLikeCount;
        public int CurrentRanking;
        public int ViewerRecord;
        public bool AchieveReward1;
        public bool AchieveReward2;
        public bool AchieveReward3;
        public bool AchieveReward4;
        public bool AchieveReward5;
        public bool AchieveReward6;

        /// <summary>
        /// Only the unlock state comes from the caller; every counter starts at zero and every
        /// reward flag starts false.
        /// </summary>
        public PlatformInfo(bool unlocked)
        {
            this.Unlocked = unlocked;
            this.BrandNew = false;
            this.TotalViewer = 0;
            this.TotalStarCount = 0;
            this.TotalLikeCount = 0;
            this.CurrentRanking = 0;
            this.ViewerRecord = 0;
            this.AchieveReward1 = false;
            this.AchieveReward2 = false;
            this.AchieveReward3 = false;
            this.AchieveReward4 = false;
            this.AchieveReward5 = false;
            this.AchieveReward6 = false;
        }
    }

    public struct InGameGUIInfo
    {
        public GameObject Gui;
        public InGameBase Controller;

        public InGameGUIInfo(GameObject gui, InGameBase controller)
        {
            this.Gui = gui;
            this.Controller = controller;
        }
    }

    public struct ActionProgressInfo
    {
        public int Level;
        public int Progress;
        public int Max;         // Maxium number of Progress in this level // 
        public int Condition;
        public int GaugeLevel;
        public float GaugeAcceleration;
        public float IdleTimeElapsed;
        
        /// <summary>
        /// Progress starts at zero and GaugeLevel starts equal to the given level.
        /// </summary>
        public ActionProgressInfo(int level, int max)
        {
            this.Level = level;
            this.Progress = 0;
            this.Max = max;
            this.Condition = 0;
            this.GaugeLevel = level;
            this.GaugeAcceleration = 0f;
            this.IdleTimeElapsed = 0f;
        }
    }

    public struct APConditionGUI
    {
        public GameObject[] GaugeGood;

        public APConditionGUI(GameObject[] goods)
        {
            this.GaugeGood = goods;
        }
    }

    public struct SEQInfo
    {
        public string DataKey;
        public bool BrandNew;

        public SEQInfo(string data_key, bool brand_new)
        {
            this.DataKey = data_key;
            this.BrandNew = brand_new;
        }
    }

	public struct SEQSetInfo
	{
		public string DataKey;
		public int SetID;
		public bool Owned;

		public SEQSetInfo(string data_key, int set_id, bool owned)
		{
			this.DataKey = data_key;
			this.SetID = set_id;
			this.Owned = owned;
		}
	}

    public struct DeliveryRewardInfo
    {
        public DeliveryRewardType RewardType;
        public Rarity Rarity;
        public string RewardDataKey;
        public int Count;
        public bool Picked;
        
        public DeliveryRewardInfo(DeliveryRewardType reward_type)
        {
            this.RewardType = reward_type;
            // Fully qualified so that the name resolves to the Rarity type rather than to this
            // struct's Rarity field.
            this.Rarity = global::Common.Rarity.Common;
            this.RewardDataKey = string.Empty;
            this.Count = 0;
            this.Picked = false;
        }
    }

    public struct DeliveryVehicleInfo
    {
		public GameDataEditor.GDEVehicleData Data;

		public DeliveryVehicleInfo(GameDataEditor.GDEVehicleData data)
        {
			this.Data = data;
        }
    }

    public struct Coord
    {
        public int x;
        public int y;
        
        public Coord(int px, int py)
        {
            x = px;
            y = py;
        }
        
        /// <summary>
        /// Returns a new value on each access, equal to default(Coord).
        /// </summary>
        public static Coord Zero
        {
            get { return new Coord(0, 0); }
        }
        
        /// <summary>
        /// Null and boxed values of any other type compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Coord))
                return false;
            
            Coord c = (Coord)obj;
            
            return x == c.x && y == c.y;
        }

		public override int GetHashCode()
		{
			// Folds x and then y into a running value, so swapped pairs such as (1,2) and (2,1)
			// hash differently while equal coordinates hash the same, which matches Equals.
			int hash = unchecked((int)2166136261);
			hash = (hash * 16777619) + x.GetHashCode();
			hash = (hash * 16777619) + y.GetHashCode();
			return hash;
		}

        /// <summary>
        /// Squared length without a root, for comparing distances; (3,4) gives 25.
        /// </summary>
        public int sqrMagnitude
        {
            get { return x * x + y * y; }
        }

        /// <summary>
        /// Adds component by component; (1,2) + (3,-1) is (4,1).
        /// </summary>
        public static Coord operator +(Coord a, Coord b)
        {
            return new Coord(a.x + b.x, a.y + b.y);
        }
        
        public static Coord operator -(Coord a, Coord b)
        {
            return new Coord(a.x - b.x, a.y - b.y);    
        }
    }

	[System.Serializable]
	public struct VehicleModInfo
	{
		public enum EDisappearType
		{
			Time,
			Manual,
			Collision,
		}

		public enum ModificationType
		{
			None,
			Value,
			Ratio
		}

		public EDisappearType DisappearType;
		[HideInInspector] public int InstanceID;
		public float Duration;
		public ModificationType SpeedType;
		public float SpeedValue;
		public float FFSValue;
		public float SFSValue;
		public bool SteeringDisturbance;
		public float DisturbanceIntensity;

		[HideInInspector] public float TimeElapsed;

		/// <summary>
		/// Copies every setting from other but sets InstanceID to -1 and TimeElapsed to zero, so
		/// the per-instance state of the copy starts fresh.
		/// </summary>
		public VehicleModInfo(VehicleModInfo other)
		{
			DisappearType = other.DisappearType;
			InstanceID = -1;
			Duration = other.Duration;
			SpeedType = other.SpeedType;
			SpeedValue = other.SpeedValue;
			FFSValue = other.FFSValue;
			SFSValue = other.SFSValue;
			SteeringDisturbance = other.SteeringDisturbance;
			DisturbanceIntensity = other.DisturbanceIntensity;
			TimeElapsed = 0.0f;
		}
	}

	/// <summary>
	/// Fixed values exposed as read-only properties; the private static backing fields are set only
	/// by their initializers.
	/// </summary>
	public class Globals
	{
		// Size // 
		static float _tileWidth = 200.0f;
		public static float TileWidth { get { return _tileWidth; } }
		/// <summary>
		/// Derived from the width, so 200 gives 100; the same holds for the half height.
		/// </summary>
		public static float TileHalfWidth { get { return _tileWidth * 0.5f; } }

		static float _tileHeight = 200.0f;
		public static float TileHeight { get { return _tileHeight; } }
		public static float TileHalfHeight { get { return _tileHeight * 0.5f; } }

		static int _rentalShopCapacity = 3;
		public static int RentalShopCapacity { get { return _rentalShopCapacity; } }

		static int _maxDeliveryVehicleCount = 6;
		public static int MaxDeliveryVehicleCount { get { return _maxDeliveryVehicleCount; } }

		static int _maxDeliveryProgress = 5;
		public static int MaxDeliveryProgress { get { return _maxDeliveryProgress; } }

		static int _maxPlatformRewardCount = 5;
		public static int MaxPlatformRewardCount { get { return _maxPlatformRewardCount; } }

		static int _vehicleShopPrice = 200;
		public static int VehicleShopPrice { get { return _vehicleShopPrice; } }

		static int _newRecordReward = 10;
		public static int NewRecordReward { get { return _newRecordReward; } }

		static int _shopADStarReward = 35;
		public static int ShopADStarReward { get { return _shopADStarReward; } }

		static int _shopADLikeReward = 3000;
		public static int ShopADLikeReward { get { return _shopADLikeReward; } }

		static string _version = "1.0.02_17_01_25";
		public static string Version { get { return _version; } }
	}
}
