/*
 * Mutable container for save data. It holds settings, statistics, vehicles, equipment, regions,
 * platforms, delivery and rental data, daily mission state, current selections, and Like and Star
 * counts. The constructor creates every dictionary, list and the daily mission object empty, so
 * callers can add entries without null checks. The other fields start at their defaults, except
 * RentedSlotIndex at -1 and the three current keys and the language and username, which start as
 * empty strings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
    namespace ObjectModel
    {
        public class SaveDataModel
        {
            /// <summary>
            /// Unlike the string fields below, this auto-property starts null until it is set.
            /// </summary>
            public string UUID
            {
                get;
                set;
            }

            public string Language = string.Empty;
            public string Username = string.Empty;
       
            /// <summary>
            /// Keys are unique, so each checker type, statistic type, vehicle id and so on holds
            /// one entry, and assigning through the indexer replaces it.
            /// </summary>
            public Dictionary<UserBehaviourCheckType, bool> UserBehaviourChecker;
            public Dictionary<GameStatisticType, GameStatisticInfo> GameStatistics;
         
            public bool NoAds;
            public int AdCount;
            public int GraphicQuality;
       
            public bool MuteBGM;
            public bool MuteSFX;
			public bool RegisteredUserName;

            public Dictionary<int, VehicleInfo> Vehicles;
            public Dictionary<StudioEquipmentType, string> ActivatedSingleSEQ;
            public Dictionary<StudioEquipmentType, List<SEQInfo>> SeqProperties;
			public Dictionary<int, SEQSetInfo> SeqSetProperties;
            public Dictionary<int, RegionInfo> Regions; 
            public Dictionary<int, PlatformInfo> Platforms;
            public bool OpenMovingMart;
            public int DeliveryProgress;
            public List<DeliveryRewardInfo> DeliveryRewards;
       
            public Dictionary<Rarity, int> VehicleShopWeights;

			/// <summary>
			/// Starts at -1, which lies outside any valid list index.
			/// </summary>
			public int RentedSlotIndex = -1;
            public List<string> RentalShopVehicleKeys;
            public int DailyMissionTryCount;
            public int DailyMissionSuccessCount;
            public DailyMissionInfo DailyMission;

            public string CurrentVehicleKey = string.Empty;
            public string CurrentRegionKey = string.Empty;
            public string CurrentPlatformKey = string.Empty;
       
            public int Like
            {
                get;
                set;
            }

            public int Star
            {
                get;
                set;
            }
            
            public SaveDataModel()
            {
                this.GameStatistics = new Dictionary<GameStatisticType, GameStatisticInfo>();
                this.UserBehaviourChecker = new Dictionary<UserBehaviourCheckType, bool>();

                this.Vehicles = new Dictionary<int, VehicleInfo>();
                this.ActivatedSingleSEQ = new Dictionary<StudioEquipmentType, string>();
                this.SeqProperties = new Dictionary<StudioEquipmentType, List<SEQInfo>>();
				this.SeqSetProperties = new Dictionary<int, SEQSetInfo>();

                this.Regions = new Dictionary<int, RegionInfo>();
                this.Platforms = new Dictionary<int, PlatformInfo>();
                this.DeliveryRewards = new List<DeliveryRewardInfo>();
                this.VehicleShopWeights = new Dictionary<Rarity, int>();
                this.RentalShopVehicleKeys = new List<string>();
                this.DailyMission = new DailyMissionInfo();
            }
        }
    }
}
