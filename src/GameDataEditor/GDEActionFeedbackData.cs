/*
 * Wraps one 'ActionFeedback' record, named by a string key, as three ints, a float and a string
 * kept in step with GDEDataManager. Setters write through only when a value changes. Loading reads
 * a raw dictionary into the fields, then rereads each field from the manager. Saving flattens the
 * fields into a dictionary. Reset methods restore a field's default in the manager and copy it
 * back, and ShallowClone copies values into a new record under a fresh GUID key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'ActionFeedback'
	//
	public class GDEActionFeedbackData : IGDEData
	{
		/// <summary>
		/// Registers the key under this object's schema name on construction, so each instance,
		/// clones included, is known to the manager.
		/// </summary>
		public GDEActionFeedbackData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// Each name keys a field both in manager calls and in the saved dictionary; the two uses
		/// must match.
		/// </summary>
		private static string groupKey = "group";
		private static string categoryKey = "category";
		private static string like_rewardKey = "like_reward";
		private static string cooldownKey = "cooldown";
		private static string titleKey = "title";
		private int _group;
		private int _category;
		private int _like_reward;
		private float _cooldown;
		private string _title;

		public int group
		{
			get { return _group; }
			set { if(_group != value) { _group = value; GDEDataManager.SetInt( _key, groupKey, _group ); } }
		}

		public int category
		{
			get { return _category; }
			set { if(_category != value) { _category = value; GDEDataManager.SetInt( _key, categoryKey, _category ); } }
		}

		public int like_reward
		{
			get { return _like_reward; }
			set { if(_like_reward != value) { _like_reward = value; GDEDataManager.SetInt( _key, like_rewardKey, _like_reward ); } }
		}

		public float cooldown
		{
			get { return _cooldown; }
			// Exact float comparison: setting 1.5 when the field already holds 1.5 skips SetFloat,
			// but any other value, however close, is written.
			set { if(_cooldown != value) { _cooldown = value; GDEDataManager.SetFloat( _key, cooldownKey, _cooldown ); } }
		}

		public string title
		{
			get { return _title; }
			set { if(_title != value) { _title = value; GDEDataManager.SetString( _key, titleKey, _title ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			// The schema tag comes first, then one merged entry per field under the names above.
			saveDict.Add("_gdeSchema", "ActionFeedback");
			saveDict.Merge( true, group.ToGDEDict( groupKey ) );
			saveDict.Merge( true, category.ToGDEDict( categoryKey ) );
			saveDict.Merge( true, like_reward.ToGDEDict( like_rewardKey ) );
			saveDict.Merge( true, cooldown.ToGDEDict( cooldownKey ) );
			saveDict.Merge( true, title.ToGDEDict( titleKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// With a null dictionary only the manager's values are loaded. Otherwise each field is
		/// filled from the dictionary, then LoadFromSavedData passes it as the third argument of
		/// its Get call.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetInt( groupKey, out _group );
			dict.TryGetInt( categoryKey, out _category );
			dict.TryGetInt( like_rewardKey, out _like_reward );
			dict.TryGetFloat( cooldownKey, out _cooldown );
			dict.TryGetString( titleKey, out _title );
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			// Each read passes the field's current value, so the order relative to LoadFromDict
			// decides what the manager call receives.
			_group = GDEDataManager.GetInt(_key, groupKey, _group);
			_category = GDEDataManager.GetInt(_key, categoryKey, _category);
			_like_reward = GDEDataManager.GetInt(_key, like_rewardKey, _like_reward);
			_cooldown = GDEDataManager.GetFloat(_key, cooldownKey, _cooldown);
			_title = GDEDataManager.GetString(_key, titleKey, _title);
		}

		public GDEActionFeedbackData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			// The initializer runs the setters after the constructor has registered the new key.
			// Fields equal to a fresh object's 0, 0f or null are not written, so a group of 0
			// sends no SetInt.
			GDEActionFeedbackData shallowClone = new GDEActionFeedbackData(key){
				group = this.group, 
				category = this.category, 
				like_reward = this.like_reward, 
				cooldown = this.cooldown, 
				title = this.title 
			};
			return shallowClone;
		}

		public GDEActionFeedbackData DeepClone()
		{
			// Returns a ShallowClone, since ints, a float and a string hold nothing nested.
			GDEActionFeedbackData deepClone = ShallowClone();
			return deepClone;
		}

		public void Reset_group()
		{
			GDEDataManager.ResetToDefault( _key, groupKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( groupKey, out _group );
		}

		public void Reset_category()
		{
			GDEDataManager.ResetToDefault( _key, categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( categoryKey, out _category );
		}

		public void Reset_like_reward()
		{
			GDEDataManager.ResetToDefault( _key, like_rewardKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( like_rewardKey, out _like_reward );
		}

		public void Reset_cooldown()
		{
			// The manager's value is reset before the dictionary is fetched. The field is then set
			// directly, so no SetFloat call follows.
			GDEDataManager.ResetToDefault( _key, cooldownKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( cooldownKey, out _cooldown );
		}

		public void Reset_title()
		{
			GDEDataManager.ResetToDefault( _key, titleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( titleKey, out _title );
		}

		/// <summary>
		/// After all five keys are reset, LoadFromDict reloads every field; a null dictionary falls
		/// back to LoadFromSavedData.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, groupKey );
			GDEDataManager.ResetToDefault( _key, categoryKey );
			GDEDataManager.ResetToDefault( _key, titleKey );
			GDEDataManager.ResetToDefault( _key, like_rewardKey );
			GDEDataManager.ResetToDefault( _key, cooldownKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
