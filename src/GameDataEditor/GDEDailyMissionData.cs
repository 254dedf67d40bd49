/*
 * Holds one 'DailyMission' record as twelve int fields and keeps each field in step with
 * GDEDataManager under this item's key. The constructor registers the key with the manager, and
 * property setters write changed values through to it. LoadFromDict fills the fields from a
 * dictionary, then LoadFromSavedData re-reads each one from the manager, so the manager is
 * consulted last. SaveToDict goes the other way and builds a dictionary tagged with the schema
 * name. ShallowClone copies values under a fresh GUID key, and the Reset methods restore manager
 * defaults and then pull the result back into the fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'DailyMission'
	//
	public class GDEDailyMissionData : IGDEData
	{
		/// <summary>
		/// Registration runs once per instance, after the base constructor. ShallowClone depends on
		/// this order: creating the clone registers its new GUID key before any copied value is
		/// assigned.
		/// </summary>
		public GDEDailyMissionData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These field-name strings are shared by the setters, SaveToDict, both load methods and
		/// the Reset methods. Changing one changes the name under which that value is written and
		/// looked up in all of them, so data stored under the old name is no longer read by these
		/// methods.
		/// </summary>
		private static string categoryKey = "category";
		private static string sub_categoryKey = "sub_category";
		private static string start_levelKey = "start_level";
		private static string lv1_countKey = "lv1_count";
		private static string lv1_star_rewardKey = "lv1_star_reward";
		private static string lv1_like_rewardKey = "lv1_like_reward";
		private static string lv2_countKey = "lv2_count";
		private static string lv2_star_rewardKey = "lv2_star_reward";
		private static string lv2_like_rewardKey = "lv2_like_reward";
		private static string lv3_countKey = "lv3_count";
		private static string lv3_star_rewardKey = "lv3_star_reward";
		private static string lv3_like_rewardKey = "lv3_like_reward";
		/// <summary>
		/// Backing fields start at 0. The load and Reset methods assign them directly rather than
		/// through the setters, so those paths never write back to GDEDataManager.
		/// </summary>
		private int _category;
		private int _sub_category;
		private int _start_level;
		private int _lv1_count;
		private int _lv1_star_reward;
		private int _lv1_like_reward;
		private int _lv2_count;
		private int _lv2_star_reward;
		private int _lv2_like_reward;
		private int _lv3_count;
		private int _lv3_star_reward;
		private int _lv3_like_reward;

		public int category
		{
			get { return _category; }
			// The setter writes to GDEDataManager only when the value changes. Setting category
			// from 2 to 2 does nothing, while 2 to 5 stores 5 and calls SetInt(_key, "category",
			// 5). The other eleven setters follow the same pattern with their own key.
			set { if(_category != value) { _category = value; GDEDataManager.SetInt( _key, categoryKey, _category ); } }
		}

		public int sub_category
		{
			get { return _sub_category; }
			set { if(_sub_category != value) { _sub_category = value; GDEDataManager.SetInt( _key, sub_categoryKey, _sub_category ); } }
		}

		public int start_level
		{
			get { return _start_level; }
			set { if(_start_level != value) { _start_level = value; GDEDataManager.SetInt( _key, start_levelKey, _start_level ); } }
		}

		public int lv1_count
		{
			get { return _lv1_count; }
			set { if(_lv1_count != value) { _lv1_count = value; GDEDataManager.SetInt( _key, lv1_countKey, _lv1_count ); } }
		}

		public int lv1_star_reward
		{
			get { return _lv1_star_reward; }
			set { if(_lv1_star_reward != value) { _lv1_star_reward = value; GDEDataManager.SetInt( _key, lv1_star_rewardKey, _lv1_star_reward ); } }
		}

		public int lv1_like_reward
		{
			get { return _lv1_like_reward; }
			set { if(_lv1_like_reward != value) { _lv1_like_reward = value; GDEDataManager.SetInt( _key, lv1_like_rewardKey, _lv1_like_reward ); } }
		}

		public int lv2_count
		{
			get { return _lv2_count; }
			set { if(_lv2_count != value) { _lv2_count = value; GDEDataManager.SetInt( _key, lv2_countKey, _lv2_count ); } }
		}

		public int lv2_star_reward
		{
			get { return _lv2_star_reward; }
			set { if(_lv2_star_reward != value) { _lv2_star_reward = value; GDEDataManager.SetInt( _key, lv2_star_rewardKey, _lv2_star_reward ); } }
		}

		public int lv2_like_reward
		{
			get { return _lv2_like_reward; }
			set { if(_lv2_like_reward != value) { _lv2_like_reward = value; GDEDataManager.SetInt( _key, lv2_like_rewardKey, _lv2_like_reward ); } }
		}

		public int lv3_count
		{
			get { return _lv3_count; }
			set { if(_lv3_count != value) { _lv3_count = value; GDEDataManager.SetInt( _key, lv3_countKey, _lv3_count ); } }
		}

		public int lv3_star_reward
		{
			get { return _lv3_star_reward; }
			set { if(_lv3_star_reward != value) { _lv3_star_reward = value; GDEDataManager.SetInt( _key, lv3_star_rewardKey, _lv3_star_reward ); } }
		}

		public int lv3_like_reward
		{
			get { return _lv3_like_reward; }
			set { if(_lv3_like_reward != value) { _lv3_like_reward = value; GDEDataManager.SetInt( _key, lv3_like_rewardKey, _lv3_like_reward ); } }
		}

		/// <summary>
		/// Every property is read through its getter, which returns the backing field. The
		/// dictionary therefore reflects in-memory values, not what GDEDataManager holds.
		/// "_gdeSchema" is added first with the literal "DailyMission", and each ToGDEDict result
		/// is then merged in under its key string.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "DailyMission");
			saveDict.Merge( true, category.ToGDEDict( categoryKey ) );
			saveDict.Merge( true, sub_category.ToGDEDict( sub_categoryKey ) );
			saveDict.Merge( true, start_level.ToGDEDict( start_levelKey ) );
			saveDict.Merge( true, lv1_count.ToGDEDict( lv1_countKey ) );
			saveDict.Merge( true, lv1_star_reward.ToGDEDict( lv1_star_rewardKey ) );
			saveDict.Merge( true, lv1_like_reward.ToGDEDict( lv1_like_rewardKey ) );
			saveDict.Merge( true, lv2_count.ToGDEDict( lv2_countKey ) );
			saveDict.Merge( true, lv2_star_reward.ToGDEDict( lv2_star_rewardKey ) );
			saveDict.Merge( true, lv2_like_reward.ToGDEDict( lv2_like_rewardKey ) );
			saveDict.Merge( true, lv3_count.ToGDEDict( lv3_countKey ) );
			saveDict.Merge( true, lv3_star_reward.ToGDEDict( lv3_star_rewardKey ) );
			saveDict.Merge( true, lv3_like_reward.ToGDEDict( lv3_like_rewardKey ) );
			return saveDict;
		}

		/// <summary>
		/// There is nothing to update here because every field is a plain int.
		/// </summary>
		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// _key is set before anything else, so even the null-dictionary path leaves the instance
		/// bound to dataKey.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			// With no dictionary, the fields keep their current values going into
			// LoadFromSavedData.
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// TryGetInt must assign each out argument, so every field is overwritten here whether
			// or not its key is present in dict.
			dict.TryGetInt( categoryKey, out _category );
			dict.TryGetInt( sub_categoryKey, out _sub_category );
			dict.TryGetInt( start_levelKey, out _start_level );
			dict.TryGetInt( lv1_countKey, out _lv1_count );
			dict.TryGetInt( lv1_star_rewardKey, out _lv1_star_reward );
			dict.TryGetInt( lv1_like_rewardKey, out _lv1_like_reward );
			dict.TryGetInt( lv2_countKey, out _lv2_count );
			dict.TryGetInt( lv2_star_rewardKey, out _lv2_star_reward );
			dict.TryGetInt( lv2_like_rewardKey, out _lv2_like_reward );
			dict.TryGetInt( lv3_countKey, out _lv3_count );
			dict.TryGetInt( lv3_star_rewardKey, out _lv3_star_reward );
			dict.TryGetInt( lv3_like_rewardKey, out _lv3_like_reward );
			// This runs after the dictionary reads, so the manager's values for dataKey are read
			// on top of what the dictionary supplied.
			LoadFromSavedData( dataKey);
		}

		/// <summary>
		/// Each read passes the field's current value along with the key and field name, and the
		/// result replaces the field. When called alone, this works from whatever the fields
		/// already held. When called after LoadFromDict, it works from the values just read from
		/// the dictionary.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_category = GDEDataManager.GetInt(_key, categoryKey, _category);
			_sub_category = GDEDataManager.GetInt(_key, sub_categoryKey, _sub_category);
			_start_level = GDEDataManager.GetInt(_key, start_levelKey, _start_level);
			_lv1_count = GDEDataManager.GetInt(_key, lv1_countKey, _lv1_count);
			_lv1_star_reward = GDEDataManager.GetInt(_key, lv1_star_rewardKey, _lv1_star_reward);
			_lv1_like_reward = GDEDataManager.GetInt(_key, lv1_like_rewardKey, _lv1_like_reward);
			_lv2_count = GDEDataManager.GetInt(_key, lv2_countKey, _lv2_count);
			_lv2_star_reward = GDEDataManager.GetInt(_key, lv2_star_rewardKey, _lv2_star_reward);
			_lv2_like_reward = GDEDataManager.GetInt(_key, lv2_like_rewardKey, _lv2_like_reward);
			_lv3_count = GDEDataManager.GetInt(_key, lv3_countKey, _lv3_count);
			_lv3_star_reward = GDEDataManager.GetInt(_key, lv3_star_rewardKey, _lv3_star_reward);
			_lv3_like_reward = GDEDataManager.GetInt(_key, lv3_like_rewardKey, _lv3_like_reward);
		}

		/// <summary>
		/// A new GUID string becomes the clone's key, so the clone gets its own entry in
		/// GDEDataManager rather than sharing this item's entry.
		/// </summary>
		public GDEDailyMissionData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			// The initializer runs after the constructor and goes through the setters. Because the
			// clone's fields start at 0, only nonzero values reach the manager. For example,
			// lv1_count 0 and lv2_count 4 produce a single SetInt(newKey, "lv2_count", 4).
			GDEDailyMissionData shallowClone = new GDEDailyMissionData(key){
				category = this.category, 
				sub_category = this.sub_category, 
				start_level = this.start_level, 
				lv1_count = this.lv1_count, 
				lv1_star_reward = this.lv1_star_reward, 
				lv1_like_reward = this.lv1_like_reward, 
				lv2_count = this.lv2_count, 
				lv2_star_reward = this.lv2_star_reward, 
				lv2_like_reward = this.lv2_like_reward, 
				lv3_count = this.lv3_count, 
				lv3_star_reward = this.lv3_star_reward, 
				lv3_like_reward = this.lv3_like_reward 
			};
			return shallowClone;
		}

		/// <summary>
		/// All fields are ints, so the shallow copy already duplicates the full state and nothing
		/// more needs copying.
		/// </summary>
		public GDEDailyMissionData DeepClone()
		{
			GDEDailyMissionData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Asks the manager to reset this field, fetches the item's dictionary for _key, and reads
		/// the field back from it. The value goes into _category directly, so no SetInt is issued.
		/// </summary>
		public void Reset_category()
		{
			GDEDataManager.ResetToDefault( _key, categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			// The dictionary is fetched after the reset, and the restored value is read from it.
			defaultDict.TryGetInt( categoryKey, out _category );
		}

		public void Reset_sub_category()
		{
			GDEDataManager.ResetToDefault( _key, sub_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( sub_categoryKey, out _sub_category );
		}

		public void Reset_start_level()
		{
			GDEDataManager.ResetToDefault( _key, start_levelKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( start_levelKey, out _start_level );
		}

		/// <summary>
		/// This follows the same reset-then-reread sequence for lv1_count alone. All other fields
		/// keep their in-memory values.
		/// </summary>
		public void Reset_lv1_count()
		{
			GDEDataManager.ResetToDefault( _key, lv1_countKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv1_countKey, out _lv1_count );
		}

		public void Reset_lv1_star_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv1_star_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv1_star_rewardKey, out _lv1_star_reward );
		}

		public void Reset_lv1_like_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv1_like_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv1_like_rewardKey, out _lv1_like_reward );
		}

		public void Reset_lv2_count()
		{
			GDEDataManager.ResetToDefault( _key, lv2_countKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv2_countKey, out _lv2_count );
		}

		public void Reset_lv2_star_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv2_star_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv2_star_rewardKey, out _lv2_star_reward );
		}

		public void Reset_lv2_like_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv2_like_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv2_like_rewardKey, out _lv2_like_reward );
		}

		public void Reset_lv3_count()
		{
			GDEDataManager.ResetToDefault( _key, lv3_countKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv3_countKey, out _lv3_count );
		}

		public void Reset_lv3_star_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv3_star_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv3_star_rewardKey, out _lv3_star_reward );
		}

		public void Reset_lv3_like_reward()
		{
			GDEDataManager.ResetToDefault( _key, lv3_like_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( lv3_like_rewardKey, out _lv3_like_reward );
		}

		/// <summary>
		/// Resets all twelve field keys, performs a single Get, and hands the dictionary to
		/// LoadFromDict. LoadFromDict reads each field from it and then re-reads from saved data.
		/// If Get yields null, LoadFromDict falls back to LoadFromSavedData alone.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, categoryKey );
			GDEDataManager.ResetToDefault( _key, sub_categoryKey );
			GDEDataManager.ResetToDefault( _key, start_levelKey );
			GDEDataManager.ResetToDefault( _key, lv1_countKey );
			GDEDataManager.ResetToDefault( _key, lv1_star_rewardKey );
			GDEDataManager.ResetToDefault( _key, lv1_like_rewardKey );
			GDEDataManager.ResetToDefault( _key, lv2_countKey );
			GDEDataManager.ResetToDefault( _key, lv2_star_rewardKey );
			GDEDataManager.ResetToDefault( _key, lv2_like_rewardKey );
			GDEDataManager.ResetToDefault( _key, lv3_countKey );
			GDEDataManager.ResetToDefault( _key, lv3_star_rewardKey );
			GDEDataManager.ResetToDefault( _key, lv3_like_rewardKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			// LoadFromDict replaces twelve separate reads here, so the key list reset above has to
			// stay aligned with the one LoadFromDict reads.
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
