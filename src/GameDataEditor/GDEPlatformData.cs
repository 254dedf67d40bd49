/*
 * Holds one 'Platform' record: scalar fields such as name, icon_index, viewer_increment,
 * commission, max_viewer, area_1 to area_3 and the two lb_ strings, plus six numbered reward
 * groups of threshold, category, int and string fields. Each field is mirrored in GDEDataManager
 * under the key registered by the constructor. Setters write changed values through, LoadFromDict
 * reads a dictionary before LoadFromSavedData re-reads from the manager, and SaveToDict builds a
 * dictionary tagged "Platform". ShallowClone copies values under a fresh GUID key, and the Reset
 * methods restore manager defaults and pull them back into the fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'Platform'
	//
	public class GDEPlatformData : IGDEData
	{
		/// <summary>
		/// Registers the key after the base constructor has run. Clones made by ShallowClone also
		/// pass through here, so each clone is registered under its GUID before its fields are
		/// copied.
		/// </summary>
		public GDEPlatformData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These strings are the stored field names used by every write, read, save and reset
		/// below. Renaming one changes where that value is stored and looked up throughout the
		/// class.
		/// </summary>
		private static string nameKey = "name";
		private static string icon_indexKey = "icon_index";
		private static string viewer_incrementKey = "viewer_increment";
		private static string commissionKey = "commission";
		private static string max_viewerKey = "max_viewer";
		private static string area_1Key = "area_1";
		private static string area_2Key = "area_2";
		private static string area_3Key = "area_3";
		private static string lb_nameKey = "lb_name";
		private static string lb_id_googleKey = "lb_id_google";
		/// <summary>
		/// Reward keys follow the pattern reward_N_threshold, reward_N_category, reward_N_int and
		/// reward_N_string for N from 1 to 6. Adding a slot means adding its four keys, four
		/// backing fields, four properties, and entries in SaveToDict, LoadFromDict,
		/// LoadFromSavedData, ShallowClone, the per-field resets and ResetAll.
		/// </summary>
		private static string reward_1_thresholdKey = "reward_1_threshold";
		private static string reward_1_categoryKey = "reward_1_category";
		private static string reward_1_intKey = "reward_1_int";
		private static string reward_1_stringKey = "reward_1_string";
		private static string reward_2_thresholdKey = "reward_2_threshold";
		private static string reward_2_categoryKey = "reward_2_category";
		private static string reward_2_intKey = "reward_2_int";
		private static string reward_2_stringKey = "reward_2_string";
		private static string reward_3_thresholdKey = "reward_3_threshold";
		private static string reward_3_categoryKey = "reward_3_category";
		private static string reward_3_intKey = "reward_3_int";
		private static string reward_3_stringKey = "reward_3_string";
		private static string reward_4_thresholdKey = "reward_4_threshold";
		private static string reward_4_categoryKey = "reward_4_category";
		private static string reward_4_intKey = "reward_4_int";
		private static string reward_4_stringKey = "reward_4_string";
		private static string reward_5_thresholdKey = "reward_5_threshold";
		private static string reward_5_categoryKey = "reward_5_category";
		private static string reward_5_intKey = "reward_5_int";
		private static string reward_5_stringKey = "reward_5_string";
		private static string reward_6_thresholdKey = "reward_6_threshold";
		private static string reward_6_categoryKey = "reward_6_category";
		private static string reward_6_intKey = "reward_6_int";
		private static string reward_6_stringKey = "reward_6_string";
		/// <summary>
		/// Backing fields start at their type defaults: null for strings, 0 for ints and 0f for
		/// floats. The load and reset methods assign them directly, bypassing the setters.
		/// </summary>
		private string _name;
		private int _icon_index;
		private float _viewer_increment;
		private float _commission;
		private int _max_viewer;
		private int _area_1;
		private int _area_2;
		private int _area_3;
		private string _lb_name;
		private string _lb_id_google;
		private int _reward_1_threshold;
		private int _reward_1_category;
		private int _reward_1_int;
		private string _reward_1_string;
		private int _reward_2_threshold;
		private int _reward_2_category;
		private int _reward_2_int;
		private string _reward_2_string;
		private int _reward_3_threshold;
		private int _reward_3_category;
		private int _reward_3_int;
		private string _reward_3_string;
		private int _reward_4_threshold;
		private int _reward_4_category;
		private int _reward_4_int;
		private string _reward_4_string;
		private int _reward_5_threshold;
		private int _reward_5_category;
		private int _reward_5_int;
		private string _reward_5_string;
		private int _reward_6_threshold;
		private int _reward_6_category;
		private int _reward_6_int;
		private string _reward_6_string;

		public string name
		{
			get { return _name; }
			// For strings, != compares contents. Setting name to an equal string calls nothing,
			// while changing it, or setting null after a value, calls SetString(_key, "name",
			// value).
			set { if(_name != value) { _name = value; GDEDataManager.SetString( _key, nameKey, _name ); } }
		}

		public int icon_index
		{
			get { return _icon_index; }
			set { if(_icon_index != value) { _icon_index = value; GDEDataManager.SetInt( _key, icon_indexKey, _icon_index ); } }
		}

		public float viewer_increment
		{
			get { return _viewer_increment; }
			// The float comparison is exact: 0.1f to 0.1f writes nothing, while 0.1f to 0.10001f
			// writes. NaN compares unequal to itself, so assigning NaN calls SetFloat on every
			// assignment.
			set { if(_viewer_increment != value) { _viewer_increment = value; GDEDataManager.SetFloat( _key, viewer_incrementKey, _viewer_increment ); } }
		}

		public float commission
		{
			get { return _commission; }
			set { if(_commission != value) { _commission = value; GDEDataManager.SetFloat( _key, commissionKey, _commission ); } }
		}

		public int max_viewer
		{
			get { return _max_viewer; }
			// max_viewer is stored as its own int. Nothing in this class relates it to
			// viewer_increment or limits one by the other.
			set { if(_max_viewer != value) { _max_viewer = value; GDEDataManager.SetInt( _key, max_viewerKey, _max_viewer ); } }
		}

		public int area_1
		{
			get { return _area_1; }
			set { if(_area_1 != value) { _area_1 = value; GDEDataManager.SetInt( _key, area_1Key, _area_1 ); } }
		}

		public int area_2
		{
			get { return _area_2; }
			set { if(_area_2 != value) { _area_2 = value; GDEDataManager.SetInt( _key, area_2Key, _area_2 ); } }
		}

		public int area_3
		{
			get { return _area_3; }
			set { if(_area_3 != value) { _area_3 = value; GDEDataManager.SetInt( _key, area_3Key, _area_3 ); } }
		}

		public string lb_name
		{
			get { return _lb_name; }
			set { if(_lb_name != value) { _lb_name = value; GDEDataManager.SetString( _key, lb_nameKey, _lb_name ); } }
		}

		public string lb_id_google
		{
			get { return _lb_id_google; }
			set { if(_lb_id_google != value) { _lb_id_google = value; GDEDataManager.SetString( _key, lb_id_googleKey, _lb_id_google ); } }
		}

		public int reward_1_threshold
		{
			get { return _reward_1_threshold; }
			// Each reward slot's four setters write independently. Changing slot 1's threshold and
			// int issues two manager calls, and its unchanged category and string issue none.
			set { if(_reward_1_threshold != value) { _reward_1_threshold = value; GDEDataManager.SetInt( _key, reward_1_thresholdKey, _reward_1_threshold ); } }
		}

		public int reward_1_category
		{
			get { return _reward_1_category; }
			set { if(_reward_1_category != value) { _reward_1_category = value; GDEDataManager.SetInt( _key, reward_1_categoryKey, _reward_1_category ); } }
		}

		public int reward_1_int
		{
			get { return _reward_1_int; }
			set { if(_reward_1_int != value) { _reward_1_int = value; GDEDataManager.SetInt( _key, reward_1_intKey, _reward_1_int ); } }
		}

		public string reward_1_string
		{
			get { return _reward_1_string; }
			set { if(_reward_1_string != value) { _reward_1_string = value; GDEDataManager.SetString( _key, reward_1_stringKey, _reward_1_string ); } }
		}

		public int reward_2_threshold
		{
			get { return _reward_2_threshold; }
			set { if(_reward_2_threshold != value) { _reward_2_threshold = value; GDEDataManager.SetInt( _key, reward_2_thresholdKey, _reward_2_threshold ); } }
		}

		public int reward_2_category
		{
			get { return _reward_2_category; }
			set { if(_reward_2_category != value) { _reward_2_category = value; GDEDataManager.SetInt( _key, reward_2_categoryKey, _reward_2_category ); } }
		}

		public int reward_2_int
		{
			get { return _reward_2_int; }
			set { if(_reward_2_int != value) { _reward_2_int = value; GDEDataManager.SetInt( _key, reward_2_intKey, _reward_2_int ); } }
		}

		public string reward_2_string
		{
			get { return _reward_2_string; }
			set { if(_reward_2_string != value) { _reward_2_string = value; GDEDataManager.SetString( _key, reward_2_stringKey, _reward_2_string ); } }
		}

		public int reward_3_threshold
		{
			get { return _reward_3_threshold; }
			set { if(_reward_3_threshold != value) { _reward_3_threshold = value; GDEDataManager.SetInt( _key, reward_3_thresholdKey, _reward_3_threshold ); } }
		}

		public int reward_3_category
		{
			get { return _reward_3_category; }
			set { if(_reward_3_category != value) { _reward_3_category = value; GDEDataManager.SetInt( _key, reward_3_categoryKey, _reward_3_category ); } }
		}

		public int reward_3_int
		{
			get { return _reward_3_int; }
			set { if(_reward_3_int != value) { _reward_3_int = value; GDEDataManager.SetInt( _key, reward_3_intKey, _reward_3_int ); } }
		}

		public string reward_3_string
		{
			get { return _reward_3_string; }
			set { if(_reward_3_string != value) { _reward_3_string = value; GDEDataManager.SetString( _key, reward_3_stringKey, _reward_3_string ); } }
		}

		public int reward_4_threshold
		{
			get { return _reward_4_threshold; }
			set { if(_reward_4_threshold != value) { _reward_4_threshold = value; GDEDataManager.SetInt( _key, reward_4_thresholdKey, _reward_4_threshold ); } }
		}

		public int reward_4_category
		{
			get { return _reward_4_category; }
			set { if(_reward_4_category != value) { _reward_4_category = value; GDEDataManager.SetInt( _key, reward_4_categoryKey, _reward_4_category ); } }
		}

		public int reward_4_int
		{
			get { return _reward_4_int; }
			set { if(_reward_4_int != value) { _reward_4_int = value; GDEDataManager.SetInt( _key, reward_4_intKey, _reward_4_int ); } }
		}

		public string reward_4_string
		{
			get { return _reward_4_string; }
			set { if(_reward_4_string != value) { _reward_4_string = value; GDEDataManager.SetString( _key, reward_4_stringKey, _reward_4_string ); } }
		}

		public int reward_5_threshold
		{
			get { return _reward_5_threshold; }
			set { if(_reward_5_threshold != value) { _reward_5_threshold = value; GDEDataManager.SetInt( _key, reward_5_thresholdKey, _reward_5_threshold ); } }
		}

		public int reward_5_category
		{
			get { return _reward_5_category; }
			set { if(_reward_5_category != value) { _reward_5_category = value; GDEDataManager.SetInt( _key, reward_5_categoryKey, _reward_5_category ); } }
		}

		public int reward_5_int
		{
			get { return _reward_5_int; }
			set { if(_reward_5_int != value) { _reward_5_int = value; GDEDataManager.SetInt( _key, reward_5_intKey, _reward_5_int ); } }
		}

		public string reward_5_string
		{
			get { return _reward_5_string; }
			set { if(_reward_5_string != value) { _reward_5_string = value; GDEDataManager.SetString( _key, reward_5_stringKey, _reward_5_string ); } }
		}

		public int reward_6_threshold
		{
			get { return _reward_6_threshold; }
			set { if(_reward_6_threshold != value) { _reward_6_threshold = value; GDEDataManager.SetInt( _key, reward_6_thresholdKey, _reward_6_threshold ); } }
		}

		public int reward_6_category
		{
			get { return _reward_6_category; }
			set { if(_reward_6_category != value) { _reward_6_category = value; GDEDataManager.SetInt( _key, reward_6_categoryKey, _reward_6_category ); } }
		}

		public int reward_6_int
		{
			get { return _reward_6_int; }
			set { if(_reward_6_int != value) { _reward_6_int = value; GDEDataManager.SetInt( _key, reward_6_intKey, _reward_6_int ); } }
		}

		public string reward_6_string
		{
			get { return _reward_6_string; }
			set { if(_reward_6_string != value) { _reward_6_string = value; GDEDataManager.SetString( _key, reward_6_stringKey, _reward_6_string ); } }
		}

		/// <summary>
		/// Entries are added in declaration order, after "_gdeSchema" set to "Platform". The float
		/// fields go through ToGDEDict like the others, so that method decides the stored form of
		/// each value.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "Platform");
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			saveDict.Merge( true, icon_index.ToGDEDict( icon_indexKey ) );
			saveDict.Merge( true, viewer_increment.ToGDEDict( viewer_incrementKey ) );
			saveDict.Merge( true, commission.ToGDEDict( commissionKey ) );
			saveDict.Merge( true, max_viewer.ToGDEDict( max_viewerKey ) );
			saveDict.Merge( true, area_1.ToGDEDict( area_1Key ) );
			saveDict.Merge( true, area_2.ToGDEDict( area_2Key ) );
			saveDict.Merge( true, area_3.ToGDEDict( area_3Key ) );
			saveDict.Merge( true, lb_name.ToGDEDict( lb_nameKey ) );
			saveDict.Merge( true, lb_id_google.ToGDEDict( lb_id_googleKey ) );
			saveDict.Merge( true, reward_1_threshold.ToGDEDict( reward_1_thresholdKey ) );
			saveDict.Merge( true, reward_1_category.ToGDEDict( reward_1_categoryKey ) );
			saveDict.Merge( true, reward_1_int.ToGDEDict( reward_1_intKey ) );
			saveDict.Merge( true, reward_1_string.ToGDEDict( reward_1_stringKey ) );
			saveDict.Merge( true, reward_2_threshold.ToGDEDict( reward_2_thresholdKey ) );
			saveDict.Merge( true, reward_2_category.ToGDEDict( reward_2_categoryKey ) );
			saveDict.Merge( true, reward_2_int.ToGDEDict( reward_2_intKey ) );
			saveDict.Merge( true, reward_2_string.ToGDEDict( reward_2_stringKey ) );
			saveDict.Merge( true, reward_3_threshold.ToGDEDict( reward_3_thresholdKey ) );
			saveDict.Merge( true, reward_3_category.ToGDEDict( reward_3_categoryKey ) );
			saveDict.Merge( true, reward_3_int.ToGDEDict( reward_3_intKey ) );
			saveDict.Merge( true, reward_3_string.ToGDEDict( reward_3_stringKey ) );
			saveDict.Merge( true, reward_4_threshold.ToGDEDict( reward_4_thresholdKey ) );
			saveDict.Merge( true, reward_4_category.ToGDEDict( reward_4_categoryKey ) );
			saveDict.Merge( true, reward_4_int.ToGDEDict( reward_4_intKey ) );
			saveDict.Merge( true, reward_4_string.ToGDEDict( reward_4_stringKey ) );
			saveDict.Merge( true, reward_5_threshold.ToGDEDict( reward_5_thresholdKey ) );
			saveDict.Merge( true, reward_5_category.ToGDEDict( reward_5_categoryKey ) );
			saveDict.Merge( true, reward_5_int.ToGDEDict( reward_5_intKey ) );
			saveDict.Merge( true, reward_5_string.ToGDEDict( reward_5_stringKey ) );
			saveDict.Merge( true, reward_6_threshold.ToGDEDict( reward_6_thresholdKey ) );
			saveDict.Merge( true, reward_6_category.ToGDEDict( reward_6_categoryKey ) );
			saveDict.Merge( true, reward_6_int.ToGDEDict( reward_6_intKey ) );
			saveDict.Merge( true, reward_6_string.ToGDEDict( reward_6_stringKey ) );
			return saveDict;
		}

		/// <summary>
		/// The fields are only strings, ints and floats, so there are no custom items to refresh
		/// and this does nothing.
		/// </summary>
		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// _key is assigned first, so both the null path and the full path leave the instance bound
		/// to dataKey.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			// A null dictionary means values come only from LoadFromSavedData, starting from
			// whatever the fields already hold.
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// Each out argument must be assigned, so all 34 fields are replaced in this block even
			// where a key is absent from dict.
			dict.TryGetString( nameKey, out _name );
			dict.TryGetInt( icon_indexKey, out _icon_index );
			// The two float fields use TryGetFloat. This keeps the reader's type aligned with
			// SetFloat and GetFloat, which the setters and LoadFromSavedData use for the same
			// keys.
			dict.TryGetFloat( viewer_incrementKey, out _viewer_increment );
			dict.TryGetFloat( commissionKey, out _commission );
			dict.TryGetInt( max_viewerKey, out _max_viewer );
			dict.TryGetInt( area_1Key, out _area_1 );
			dict.TryGetInt( area_2Key, out _area_2 );
			dict.TryGetInt( area_3Key, out _area_3 );
			dict.TryGetString( lb_nameKey, out _lb_name );
			dict.TryGetString( lb_id_googleKey, out _lb_id_google );
			dict.TryGetInt( reward_1_thresholdKey, out _reward_1_threshold );
			dict.TryGetInt( reward_1_categoryKey, out _reward_1_category );
			dict.TryGetInt( reward_1_intKey, out _reward_1_int );
			dict.TryGetString( reward_1_stringKey, out _reward_1_string );
			dict.TryGetInt( reward_2_thresholdKey, out _reward_2_threshold );
			dict.TryGetInt( reward_2_categoryKey, out _reward_2_category );
			dict.TryGetInt( reward_2_intKey, out _reward_2_int );
			dict.TryGetString( reward_2_stringKey, out _reward_2_string );
			dict.TryGetInt( reward_3_thresholdKey, out _reward_3_threshold );
			dict.TryGetInt( reward_3_categoryKey, out _reward_3_category );
			dict.TryGetInt( reward_3_intKey, out _reward_3_int );
			dict.TryGetString( reward_3_stringKey, out _reward_3_string );
			dict.TryGetInt( reward_4_thresholdKey, out _reward_4_threshold );
			dict.TryGetInt( reward_4_categoryKey, out _reward_4_category );
			dict.TryGetInt( reward_4_intKey, out _reward_4_int );
			dict.TryGetString( reward_4_stringKey, out _reward_4_string );
			dict.TryGetInt( reward_5_thresholdKey, out _reward_5_threshold );
			dict.TryGetInt( reward_5_categoryKey, out _reward_5_category );
			dict.TryGetInt( reward_5_intKey, out _reward_5_int );
			dict.TryGetString( reward_5_stringKey, out _reward_5_string );
			dict.TryGetInt( reward_6_thresholdKey, out _reward_6_threshold );
			dict.TryGetInt( reward_6_categoryKey, out _reward_6_category );
			dict.TryGetInt( reward_6_intKey, out _reward_6_int );
			dict.TryGetString( reward_6_stringKey, out _reward_6_string );
			// This runs after the dictionary reads, so the manager's values for dataKey are read
			// last.
			LoadFromSavedData( dataKey);
		}

		/// <summary>
		/// This is called from LoadFromDict or directly. Each Get call receives the key, the field
		/// name and the field's current value, and its result replaces the field.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_name = GDEDataManager.GetString(_key, nameKey, _name);
			_icon_index = GDEDataManager.GetInt(_key, icon_indexKey, _icon_index);
			_viewer_increment = GDEDataManager.GetFloat(_key, viewer_incrementKey, _viewer_increment);
			_commission = GDEDataManager.GetFloat(_key, commissionKey, _commission);
			_max_viewer = GDEDataManager.GetInt(_key, max_viewerKey, _max_viewer);
			_area_1 = GDEDataManager.GetInt(_key, area_1Key, _area_1);
			_area_2 = GDEDataManager.GetInt(_key, area_2Key, _area_2);
			_area_3 = GDEDataManager.GetInt(_key, area_3Key, _area_3);
			_lb_name = GDEDataManager.GetString(_key, lb_nameKey, _lb_name);
			_lb_id_google = GDEDataManager.GetString(_key, lb_id_googleKey, _lb_id_google);
			_reward_1_threshold = GDEDataManager.GetInt(_key, reward_1_thresholdKey, _reward_1_threshold);
			_reward_1_category = GDEDataManager.GetInt(_key, reward_1_categoryKey, _reward_1_category);
			_reward_1_int = GDEDataManager.GetInt(_key, reward_1_intKey, _reward_1_int);
			// String fields go through GetString, so the reward_N_string values are read as
			// strings while the other three fields of each slot are read as ints.
			_reward_1_string = GDEDataManager.GetString(_key, reward_1_stringKey, _reward_1_string);
			_reward_2_threshold = GDEDataManager.GetInt(_key, reward_2_thresholdKey, _reward_2_threshold);
			_reward_2_category = GDEDataManager.GetInt(_key, reward_2_categoryKey, _reward_2_category);
			_reward_2_int = GDEDataManager.GetInt(_key, reward_2_intKey, _reward_2_int);
			_reward_2_string = GDEDataManager.GetString(_key, reward_2_stringKey, _reward_2_string);
			_reward_3_threshold = GDEDataManager.GetInt(_key, reward_3_thresholdKey, _reward_3_threshold);
			_reward_3_category = GDEDataManager.GetInt(_key, reward_3_categoryKey, _reward_3_category);
			_reward_3_int = GDEDataManager.GetInt(_key, reward_3_intKey, _reward_3_int);
			_reward_3_string = GDEDataManager.GetString(_key, reward_3_stringKey, _reward_3_string);
			_reward_4_threshold = GDEDataManager.GetInt(_key, reward_4_thresholdKey, _reward_4_threshold);
			_reward_4_category = GDEDataManager.GetInt(_key, reward_4_categoryKey, _reward_4_category);
			_reward_4_int = GDEDataManager.GetInt(_key, reward_4_intKey, _reward_4_int);
			_reward_4_string = GDEDataManager.GetString(_key, reward_4_stringKey, _reward_4_string);
			_reward_5_threshold = GDEDataManager.GetInt(_key, reward_5_thresholdKey, _reward_5_threshold);
			_reward_5_category = GDEDataManager.GetInt(_key, reward_5_categoryKey, _reward_5_category);
			_reward_5_int = GDEDataManager.GetInt(_key, reward_5_intKey, _reward_5_int);
			_reward_5_string = GDEDataManager.GetString(_key, reward_5_stringKey, _reward_5_string);
			_reward_6_threshold = GDEDataManager.GetInt(_key, reward_6_thresholdKey, _reward_6_threshold);
			_reward_6_category = GDEDataManager.GetInt(_key, reward_6_categoryKey, _reward_6_category);
			_reward_6_int = GDEDataManager.GetInt(_key, reward_6_intKey, _reward_6_int);
			_reward_6_string = GDEDataManager.GetString(_key, reward_6_stringKey, _reward_6_string);
		}

		/// <summary>
		/// The GUID key means the clone never shares a manager entry with the source.
		/// </summary>
		public GDEPlatformData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			// The setters run against fields still at their defaults, so only values that differ
			// from null, 0 or 0f reach the manager under the new key. For example, a source with
			// reward_6_string null and reward_6_int 50 produces a SetInt for reward_6_int only.
			GDEPlatformData shallowClone = new GDEPlatformData(key){
				name = this.name, 
				icon_index = this.icon_index, 
				viewer_increment = this.viewer_increment, 
				commission = this.commission, 
				max_viewer = this.max_viewer, 
				area_1 = this.area_1, 
				area_2 = this.area_2, 
				area_3 = this.area_3, 
				lb_name = this.lb_name, 
				lb_id_google = this.lb_id_google, 
				reward_1_threshold = this.reward_1_threshold, 
				reward_1_category = this.reward_1_category, 
				reward_1_int = this.reward_1_int, 
				reward_1_string = this.reward_1_string, 
				reward_2_threshold = this.reward_2_threshold, 
				reward_2_category = this.reward_2_category, 
				reward_2_int = this.reward_2_int, 
				reward_2_string = this.reward_2_string, 
				reward_3_threshold = this.reward_3_threshold, 
				reward_3_category = this.reward_3_category, 
				reward_3_int = this.reward_3_int, 
				reward_3_string = this.reward_3_string, 
				reward_4_threshold = this.reward_4_threshold, 
				reward_4_category = this.reward_4_category, 
				reward_4_int = this.reward_4_int, 
				reward_4_string = this.reward_4_string, 
				reward_5_threshold = this.reward_5_threshold, 
				reward_5_category = this.reward_5_category, 
				reward_5_int = this.reward_5_int, 
				reward_5_string = this.reward_5_string, 
				reward_6_threshold = this.reward_6_threshold, 
				reward_6_category = this.reward_6_category, 
				reward_6_int = this.reward_6_int, 
				reward_6_string = this.reward_6_string 
			};
			return shallowClone;
		}

		/// <summary>
		/// Every field is an int, float or string, and strings are immutable. Sharing their
		/// references in the shallow copy therefore leaves no state that one object could change
		/// through the other.
		/// </summary>
		public GDEPlatformData DeepClone()
		{
			GDEPlatformData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Restores the manager's default for name, fetches the item's dictionary and reads name
		/// back into _name directly. No SetString is issued, and all other fields keep their
		/// in-memory values.
		/// </summary>
		public void Reset_name()
		{
			GDEDataManager.ResetToDefault( _key, nameKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( nameKey, out _name );
		}

		public void Reset_icon_index()
		{
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( icon_indexKey, out _icon_index );
		}

		/// <summary>
		/// A float field's reset reads back with TryGetFloat, matching the type used by its setter
		/// and by both load methods.
		/// </summary>
		public void Reset_viewer_increment()
		{
			GDEDataManager.ResetToDefault( _key, viewer_incrementKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( viewer_incrementKey, out _viewer_increment );
		}

		public void Reset_commission()
		{
			GDEDataManager.ResetToDefault( _key, commissionKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( commissionKey, out _commission );
		}

		/// <summary>
		/// The dictionary is fetched after ResetToDefault, so the restored value is what lands in
		/// _max_viewer.
		/// </summary>
		public void Reset_max_viewer()
		{
			GDEDataManager.ResetToDefault( _key, max_viewerKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( max_viewerKey, out _max_viewer );
		}

		public void Reset_area_1()
		{
			GDEDataManager.ResetToDefault( _key, area_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( area_1Key, out _area_1 );
		}

		public void Reset_area_2()
		{
			GDEDataManager.ResetToDefault( _key, area_2Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( area_2Key, out _area_2 );
		}

		public void Reset_area_3()
		{
			GDEDataManager.ResetToDefault( _key, area_3Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( area_3Key, out _area_3 );
		}

		public void Reset_lb_name()
		{
			GDEDataManager.ResetToDefault( _key, lb_nameKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( lb_nameKey, out _lb_name );
		}

		public void Reset_lb_id_google()
		{
			GDEDataManager.ResetToDefault( _key, lb_id_googleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( lb_id_googleKey, out _lb_id_google );
		}

		/// <summary>
		/// Resetting one field of a reward slot leaves the slot's other three fields unchanged.
		/// Resetting a whole slot takes four calls, or ResetAll.
		/// </summary>
		public void Reset_reward_1_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_1_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_1_thresholdKey, out _reward_1_threshold );
		}

		public void Reset_reward_1_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_1_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_1_categoryKey, out _reward_1_category );
		}

		public void Reset_reward_1_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_1_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_1_intKey, out _reward_1_int );
		}

		/// <summary>
		/// A string field's reset reads back with TryGetString. As in the other resets, the
		/// dictionary is fetched only after ResetToDefault.
		/// </summary>
		public void Reset_reward_1_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_1_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_1_stringKey, out _reward_1_string );
		}

		public void Reset_reward_2_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_2_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_2_thresholdKey, out _reward_2_threshold );
		}

		public void Reset_reward_2_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_2_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_2_categoryKey, out _reward_2_category );
		}

		public void Reset_reward_2_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_2_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_2_intKey, out _reward_2_int );
		}

		public void Reset_reward_2_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_2_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_2_stringKey, out _reward_2_string );
		}

		public void Reset_reward_3_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_3_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_3_thresholdKey, out _reward_3_threshold );
		}

		public void Reset_reward_3_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_3_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_3_categoryKey, out _reward_3_category );
		}

		public void Reset_reward_3_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_3_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_3_intKey, out _reward_3_int );
		}

		public void Reset_reward_3_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_3_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_3_stringKey, out _reward_3_string );
		}

		public void Reset_reward_4_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_4_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_4_thresholdKey, out _reward_4_threshold );
		}

		public void Reset_reward_4_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_4_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_4_categoryKey, out _reward_4_category );
		}

		public void Reset_reward_4_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_4_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_4_intKey, out _reward_4_int );
		}

		public void Reset_reward_4_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_4_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_4_stringKey, out _reward_4_string );
		}

		public void Reset_reward_5_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_5_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_5_thresholdKey, out _reward_5_threshold );
		}

		public void Reset_reward_5_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_5_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_5_categoryKey, out _reward_5_category );
		}

		public void Reset_reward_5_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_5_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_5_intKey, out _reward_5_int );
		}

		public void Reset_reward_5_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_5_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_5_stringKey, out _reward_5_string );
		}

		public void Reset_reward_6_threshold()
		{
			GDEDataManager.ResetToDefault( _key, reward_6_thresholdKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_6_thresholdKey, out _reward_6_threshold );
		}

		public void Reset_reward_6_category()
		{
			GDEDataManager.ResetToDefault( _key, reward_6_categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_6_categoryKey, out _reward_6_category );
		}

		public void Reset_reward_6_int()
		{
			GDEDataManager.ResetToDefault( _key, reward_6_intKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( reward_6_intKey, out _reward_6_int );
		}

		/// <summary>
		/// This is the last per-field reset. ResetAll covers the same 34 keys in one pass.
		/// </summary>
		public void Reset_reward_6_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_6_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_6_stringKey, out _reward_6_string );
		}

		/// <summary>
		/// Resets all 34 field keys, then performs one Get and passes the result to LoadFromDict.
		/// LoadFromDict reads every field from it and then from saved data. If Get yields null,
		/// only LoadFromSavedData runs.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, nameKey );
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			GDEDataManager.ResetToDefault( _key, viewer_incrementKey );
			GDEDataManager.ResetToDefault( _key, commissionKey );
			GDEDataManager.ResetToDefault( _key, max_viewerKey );
			GDEDataManager.ResetToDefault( _key, area_1Key );
			GDEDataManager.ResetToDefault( _key, area_2Key );
			GDEDataManager.ResetToDefault( _key, area_3Key );
			GDEDataManager.ResetToDefault( _key, lb_nameKey );
			GDEDataManager.ResetToDefault( _key, lb_id_googleKey );
			GDEDataManager.ResetToDefault( _key, reward_1_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_1_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_1_intKey );
			GDEDataManager.ResetToDefault( _key, reward_1_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_2_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_2_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_2_intKey );
			GDEDataManager.ResetToDefault( _key, reward_2_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_3_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_3_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_3_intKey );
			GDEDataManager.ResetToDefault( _key, reward_3_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_4_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_4_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_4_intKey );
			GDEDataManager.ResetToDefault( _key, reward_4_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_5_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_5_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_5_intKey );
			GDEDataManager.ResetToDefault( _key, reward_5_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_6_thresholdKey );
			GDEDataManager.ResetToDefault( _key, reward_6_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_6_intKey );
			GDEDataManager.ResetToDefault( _key, reward_6_stringKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			// The fields are refreshed in one pass rather than through 34 per-field reads, so this
			// depends on LoadFromDict covering the same key list as the resets above.
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
