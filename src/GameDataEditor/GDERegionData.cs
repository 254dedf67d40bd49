/*
 * Holds one 'Region' record of 27 fields (one bool, 14 strings, 12 ints) and keeps it in step with
 * GDEDataManager storage under the item key _key. The constructor registers the key with
 * GDEDataManager. LoadFromDict fills the fields from a schema dictionary and then calls
 * LoadFromSavedData, which overlays any values stored for this key. Each property setter writes a
 * changed value straight back through GDEDataManager. SaveToDict turns the cached fields back into
 * a dictionary, and the Reset_ methods and ResetAll revert stored values and reread them, so every
 * path depends on _key having been set first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'Region'
	//
	public class GDERegionData : IGDEData
	{
		/// <summary>
		/// Passes the key to the base constructor, then registers it with GDEDataManager under the
		/// name SchemaName() returns. The backing fields start at the C# defaults (false, 0, null)
		/// until LoadFromDict or LoadFromSavedData runs. ShallowClone also relies on this
		/// registration when it builds a clone under a fresh key.
		/// </summary>
		public GDERegionData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// Each of these constants is the field name used as a key in both the schema dictionary
		/// and GDEDataManager storage. SaveToDict, LoadFromDict, LoadFromSavedData, the Reset_
		/// methods and ResetAll must all use the same constant for a field. Renaming one changes
		/// which stored entry the field reads and writes, and older saved values would no longer be
		/// found.
		/// </summary>
		private static string initialKey = "initial";
		private static string platform_id_1Key = "platform_id_1";
		private static string platform_id_2Key = "platform_id_2";
		private static string platform_id_3Key = "platform_id_3";
		private static string platform_id_4Key = "platform_id_4";
		private static string platform_id_5Key = "platform_id_5";
		private static string reward_1_categoryKey = "reward_1_category";
		private static string reward_1_intKey = "reward_1_int";
		private static string reward_1_stringKey = "reward_1_string";
		private static string reward_2_categoryKey = "reward_2_category";
		private static string reward_2_intKey = "reward_2_int";
		private static string reward_2_stringKey = "reward_2_string";
		private static string reward_3_categoryKey = "reward_3_category";
		private static string reward_3_intKey = "reward_3_int";
		private static string reward_3_stringKey = "reward_3_string";
		private static string seq_unlock_1Key = "seq_unlock_1";
		private static string seq_unlock_2Key = "seq_unlock_2";
		private static string seq_unlock_3Key = "seq_unlock_3";
		private static string unlock_condition1Key = "unlock_condition1";
		private static string unlock_condition1_int_1Key = "unlock_condition1_int_1";
		private static string unlock_condition1_string_1Key = "unlock_condition1_string_1";
		private static string unlock_condition2Key = "unlock_condition2";
		private static string unlock_condition2_int_1Key = "unlock_condition2_int_1";
		private static string unlock_condition2_string_1Key = "unlock_condition2_string_1";
		private static string unlock_condition3Key = "unlock_condition3";
		private static string unlock_condition3_int_1Key = "unlock_condition3_int_1";
		private static string unlock_condition3_string_1Key = "unlock_condition3_string_1";
		/// <summary>
		/// These fields are the cached values. Reading a property returns the cache without asking
		/// GDEDataManager. A stored value changed by some other path shows up here only after
		/// LoadFromDict, LoadFromSavedData or a reset.
		/// </summary>
		private bool _initial;
		private string _platform_id_1;
		private string _platform_id_2;
		private string _platform_id_3;
		private string _platform_id_4;
		private string _platform_id_5;
		private int _reward_1_category;
		private int _reward_1_int;
		private string _reward_1_string;
		private int _reward_2_category;
		private int _reward_2_int;
		private string _reward_2_string;
		private int _reward_3_category;
		private int _reward_3_int;
		private string _reward_3_string;
		private string _seq_unlock_1;
		private string _seq_unlock_2;
		private string _seq_unlock_3;
		private int _unlock_condition1;
		private int _unlock_condition1_int_1;
		private string _unlock_condition1_string_1;
		private int _unlock_condition2;
		private int _unlock_condition2_int_1;
		private string _unlock_condition2_string_1;
		private int _unlock_condition3;
		private int _unlock_condition3_int_1;
		private string _unlock_condition3_string_1;

		/// <summary>
		/// Setters write through only on change. Setting initial to true when it is already true
		/// makes no SetBool call. The cache is updated before the write, so SetBool persists the
		/// new value.
		/// </summary>
		public bool initial
		{
			get { return _initial; }
			set { if(_initial != value) { _initial = value; GDEDataManager.SetBool( _key, initialKey, _initial ); } }
		}

		/// <summary>
		/// C# compares strings by value, so assigning an equal string held in another instance
		/// writes nothing. Null equals null, so assigning null to a field that is still null
		/// persists nothing. Null and "" differ, so switching between them does call SetString.
		/// </summary>
		public string platform_id_1
		{
			get { return _platform_id_1; }
			set { if(_platform_id_1 != value) { _platform_id_1 = value; GDEDataManager.SetString( _key, platform_id_1Key, _platform_id_1 ); } }
		}

		public string platform_id_2
		{
			get { return _platform_id_2; }
			set { if(_platform_id_2 != value) { _platform_id_2 = value; GDEDataManager.SetString( _key, platform_id_2Key, _platform_id_2 ); } }
		}

		public string platform_id_3
		{
			get { return _platform_id_3; }
			set { if(_platform_id_3 != value) { _platform_id_3 = value; GDEDataManager.SetString( _key, platform_id_3Key, _platform_id_3 ); } }
		}

		public string platform_id_4
		{
			get { return _platform_id_4; }
			set { if(_platform_id_4 != value) { _platform_id_4 = value; GDEDataManager.SetString( _key, platform_id_4Key, _platform_id_4 ); } }
		}

		public string platform_id_5
		{
			get { return _platform_id_5; }
			set { if(_platform_id_5 != value) { _platform_id_5 = value; GDEDataManager.SetString( _key, platform_id_5Key, _platform_id_5 ); } }
		}

		/// <summary>
		/// Int fields follow the same rule through SetInt. On a fresh instance the cache is 0, so
		/// assigning 0 before any load makes no SetInt call, even if the stored value differs.
		/// </summary>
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

		/// <summary>
		/// These string fields use SetString with the same change check as the platform fields.
		/// </summary>
		public string seq_unlock_1
		{
			get { return _seq_unlock_1; }
			set { if(_seq_unlock_1 != value) { _seq_unlock_1 = value; GDEDataManager.SetString( _key, seq_unlock_1Key, _seq_unlock_1 ); } }
		}

		public string seq_unlock_2
		{
			get { return _seq_unlock_2; }
			set { if(_seq_unlock_2 != value) { _seq_unlock_2 = value; GDEDataManager.SetString( _key, seq_unlock_2Key, _seq_unlock_2 ); } }
		}

		public string seq_unlock_3
		{
			get { return _seq_unlock_3; }
			set { if(_seq_unlock_3 != value) { _seq_unlock_3 = value; GDEDataManager.SetString( _key, seq_unlock_3Key, _seq_unlock_3 ); } }
		}

		/// <summary>
		/// Unlock fields come in groups of three: an int, an int_1 and a string_1, each persisted
		/// separately under its own key.
		/// </summary>
		public int unlock_condition1
		{
			get { return _unlock_condition1; }
			set { if(_unlock_condition1 != value) { _unlock_condition1 = value; GDEDataManager.SetInt( _key, unlock_condition1Key, _unlock_condition1 ); } }
		}

		public int unlock_condition1_int_1
		{
			get { return _unlock_condition1_int_1; }
			set { if(_unlock_condition1_int_1 != value) { _unlock_condition1_int_1 = value; GDEDataManager.SetInt( _key, unlock_condition1_int_1Key, _unlock_condition1_int_1 ); } }
		}

		public string unlock_condition1_string_1
		{
			get { return _unlock_condition1_string_1; }
			set { if(_unlock_condition1_string_1 != value) { _unlock_condition1_string_1 = value; GDEDataManager.SetString( _key, unlock_condition1_string_1Key, _unlock_condition1_string_1 ); } }
		}

		public int unlock_condition2
		{
			get { return _unlock_condition2; }
			set { if(_unlock_condition2 != value) { _unlock_condition2 = value; GDEDataManager.SetInt( _key, unlock_condition2Key, _unlock_condition2 ); } }
		}

		public int unlock_condition2_int_1
		{
			get { return _unlock_condition2_int_1; }
			set { if(_unlock_condition2_int_1 != value) { _unlock_condition2_int_1 = value; GDEDataManager.SetInt( _key, unlock_condition2_int_1Key, _unlock_condition2_int_1 ); } }
		}

		public string unlock_condition2_string_1
		{
			get { return _unlock_condition2_string_1; }
			set { if(_unlock_condition2_string_1 != value) { _unlock_condition2_string_1 = value; GDEDataManager.SetString( _key, unlock_condition2_string_1Key, _unlock_condition2_string_1 ); } }
		}

		public int unlock_condition3
		{
			get { return _unlock_condition3; }
			set { if(_unlock_condition3 != value) { _unlock_condition3 = value; GDEDataManager.SetInt( _key, unlock_condition3Key, _unlock_condition3 ); } }
		}

		public int unlock_condition3_int_1
		{
			get { return _unlock_condition3_int_1; }
			set { if(_unlock_condition3_int_1 != value) { _unlock_condition3_int_1 = value; GDEDataManager.SetInt( _key, unlock_condition3_int_1Key, _unlock_condition3_int_1 ); } }
		}

		public string unlock_condition3_string_1
		{
			get { return _unlock_condition3_string_1; }
			set { if(_unlock_condition3_string_1 != value) { _unlock_condition3_string_1 = value; GDEDataManager.SetString( _key, unlock_condition3_string_1Key, _unlock_condition3_string_1 ); } }
		}

		/// <summary>
		/// Builds a new dictionary on each call, so later changes to the returned dictionary do not
		/// touch this object. The values are read through the getters, so the dictionary reflects
		/// the cached fields and not a fresh read of storage.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			// Stores the schema name next to the field entries, added before any field is merged.
			saveDict.Add("_gdeSchema", "Region");
			// Each field is turned into a dictionary keyed by its constant and merged in. The
			// entries for all 27 fields follow in the same order as the declarations.
			saveDict.Merge( true, initial.ToGDEDict( initialKey ) );
			saveDict.Merge( true, platform_id_1.ToGDEDict( platform_id_1Key ) );
			saveDict.Merge( true, platform_id_2.ToGDEDict( platform_id_2Key ) );
			saveDict.Merge( true, platform_id_3.ToGDEDict( platform_id_3Key ) );
			saveDict.Merge( true, platform_id_4.ToGDEDict( platform_id_4Key ) );
			saveDict.Merge( true, platform_id_5.ToGDEDict( platform_id_5Key ) );
			saveDict.Merge( true, reward_1_category.ToGDEDict( reward_1_categoryKey ) );
			saveDict.Merge( true, reward_1_int.ToGDEDict( reward_1_intKey ) );
			saveDict.Merge( true, reward_1_string.ToGDEDict( reward_1_stringKey ) );
			saveDict.Merge( true, reward_2_category.ToGDEDict( reward_2_categoryKey ) );
			saveDict.Merge( true, reward_2_int.ToGDEDict( reward_2_intKey ) );
			saveDict.Merge( true, reward_2_string.ToGDEDict( reward_2_stringKey ) );
			saveDict.Merge( true, reward_3_category.ToGDEDict( reward_3_categoryKey ) );
			saveDict.Merge( true, reward_3_int.ToGDEDict( reward_3_intKey ) );
			saveDict.Merge( true, reward_3_string.ToGDEDict( reward_3_stringKey ) );
			saveDict.Merge( true, seq_unlock_1.ToGDEDict( seq_unlock_1Key ) );
			saveDict.Merge( true, seq_unlock_2.ToGDEDict( seq_unlock_2Key ) );
			saveDict.Merge( true, seq_unlock_3.ToGDEDict( seq_unlock_3Key ) );
			saveDict.Merge( true, unlock_condition1.ToGDEDict( unlock_condition1Key ) );
			saveDict.Merge( true, unlock_condition1_int_1.ToGDEDict( unlock_condition1_int_1Key ) );
			saveDict.Merge( true, unlock_condition1_string_1.ToGDEDict( unlock_condition1_string_1Key ) );
			saveDict.Merge( true, unlock_condition2.ToGDEDict( unlock_condition2Key ) );
			saveDict.Merge( true, unlock_condition2_int_1.ToGDEDict( unlock_condition2_int_1Key ) );
			saveDict.Merge( true, unlock_condition2_string_1.ToGDEDict( unlock_condition2_string_1Key ) );
			saveDict.Merge( true, unlock_condition3.ToGDEDict( unlock_condition3Key ) );
			saveDict.Merge( true, unlock_condition3_int_1.ToGDEDict( unlock_condition3_int_1Key ) );
			saveDict.Merge( true, unlock_condition3_string_1.ToGDEDict( unlock_condition3_string_1Key ) );
			return saveDict;
		}

		/// <summary>
		/// This override does nothing for this type, and rebuildKeyList is ignored.
		/// </summary>
		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// Sets _key first, because LoadFromSavedData and later setters address storage by it.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			// With no dictionary, only the saved values are read. The current cached values then
			// act as the fallbacks for any field that has nothing saved.
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// Each TryGet call writes through an out parameter straight into the backing field,
			// skipping the setter. Loading therefore never writes anything back to GDEDataManager.
			dict.TryGetBool( initialKey, out _initial );
			dict.TryGetString( platform_id_1Key, out _platform_id_1 );
			dict.TryGetString( platform_id_2Key, out _platform_id_2 );
			dict.TryGetString( platform_id_3Key, out _platform_id_3 );
			dict.TryGetString( platform_id_4Key, out _platform_id_4 );
			dict.TryGetString( platform_id_5Key, out _platform_id_5 );
			dict.TryGetInt( reward_1_categoryKey, out _reward_1_category );
			dict.TryGetInt( reward_1_intKey, out _reward_1_int );
			dict.TryGetString( reward_1_stringKey, out _reward_1_string );
			dict.TryGetInt( reward_2_categoryKey, out _reward_2_category );
			dict.TryGetInt( reward_2_intKey, out _reward_2_int );
			dict.TryGetString( reward_2_stringKey, out _reward_2_string );
			dict.TryGetInt( reward_3_categoryKey, out _reward_3_category );
			dict.TryGetInt( reward_3_intKey, out _reward_3_int );
			dict.TryGetString( reward_3_stringKey, out _reward_3_string );
			dict.TryGetString( seq_unlock_1Key, out _seq_unlock_1 );
			dict.TryGetString( seq_unlock_2Key, out _seq_unlock_2 );
			dict.TryGetString( seq_unlock_3Key, out _seq_unlock_3 );
			dict.TryGetInt( unlock_condition1Key, out _unlock_condition1 );
			dict.TryGetInt( unlock_condition1_int_1Key, out _unlock_condition1_int_1 );
			dict.TryGetString( unlock_condition1_string_1Key, out _unlock_condition1_string_1 );
			dict.TryGetInt( unlock_condition2Key, out _unlock_condition2 );
			dict.TryGetInt( unlock_condition2_int_1Key, out _unlock_condition2_int_1 );
			dict.TryGetString( unlock_condition2_string_1Key, out _unlock_condition2_string_1 );
			dict.TryGetInt( unlock_condition3Key, out _unlock_condition3 );
			dict.TryGetInt( unlock_condition3_int_1Key, out _unlock_condition3_int_1 );
			dict.TryGetString( unlock_condition3_string_1Key, out _unlock_condition3_string_1 );
			// Saved data is read after the dictionary values, so saved player values win over the
			// schema values. If the two steps were swapped, the dictionary would overwrite what
			// was saved.
			LoadFromSavedData( dataKey);
		}

		/// <summary>
		/// Each GDEDataManager.Get call passes the current field as its fallback argument. A field
		/// with nothing stored keeps the value it already had. For example, if the dictionary gave
		/// reward_1_int 5 and nothing is stored, it stays 5; if 8 is stored, it becomes 8.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			// Sets _key again so that this method also works when it is called directly rather
			// than through LoadFromDict.
			_key = dataKey;
			_initial = GDEDataManager.GetBool(_key, initialKey, _initial);
			_platform_id_1 = GDEDataManager.GetString(_key, platform_id_1Key, _platform_id_1);
			_platform_id_2 = GDEDataManager.GetString(_key, platform_id_2Key, _platform_id_2);
			_platform_id_3 = GDEDataManager.GetString(_key, platform_id_3Key, _platform_id_3);
			_platform_id_4 = GDEDataManager.GetString(_key, platform_id_4Key, _platform_id_4);
			_platform_id_5 = GDEDataManager.GetString(_key, platform_id_5Key, _platform_id_5);
			_reward_1_category = GDEDataManager.GetInt(_key, reward_1_categoryKey, _reward_1_category);
			_reward_1_int = GDEDataManager.GetInt(_key, reward_1_intKey, _reward_1_int);
			_reward_1_string = GDEDataManager.GetString(_key, reward_1_stringKey, _reward_1_string);
			_reward_2_category = GDEDataManager.GetInt(_key, reward_2_categoryKey, _reward_2_category);
			_reward_2_int = GDEDataManager.GetInt(_key, reward_2_intKey, _reward_2_int);
			_reward_2_string = GDEDataManager.GetString(_key, reward_2_stringKey, _reward_2_string);
			_reward_3_category = GDEDataManager.GetInt(_key, reward_3_categoryKey, _reward_3_category);
			_reward_3_int = GDEDataManager.GetInt(_key, reward_3_intKey, _reward_3_int);
			_reward_3_string = GDEDataManager.GetString(_key, reward_3_stringKey, _reward_3_string);
			_seq_unlock_1 = GDEDataManager.GetString(_key, seq_unlock_1Key, _seq_unlock_1);
			_seq_unlock_2 = GDEDataManager.GetString(_key, seq_unlock_2Key, _seq_unlock_2);
			_seq_unlock_3 = GDEDataManager.GetString(_key, seq_unlock_3Key, _seq_unlock_3);
			_unlock_condition1 = GDEDataManager.GetInt(_key, unlock_condition1Key, _unlock_condition1);
			_unlock_condition1_int_1 = GDEDataManager.GetInt(_key, unlock_condition1_int_1Key, _unlock_condition1_int_1);
			_unlock_condition1_string_1 = GDEDataManager.GetString(_key, unlock_condition1_string_1Key, _unlock_condition1_string_1);
			_unlock_condition2 = GDEDataManager.GetInt(_key, unlock_condition2Key, _unlock_condition2);
			_unlock_condition2_int_1 = GDEDataManager.GetInt(_key, unlock_condition2_int_1Key, _unlock_condition2_int_1);
			_unlock_condition2_string_1 = GDEDataManager.GetString(_key, unlock_condition2_string_1Key, _unlock_condition2_string_1);
			_unlock_condition3 = GDEDataManager.GetInt(_key, unlock_condition3Key, _unlock_condition3);
			_unlock_condition3_int_1 = GDEDataManager.GetInt(_key, unlock_condition3_int_1Key, _unlock_condition3_int_1);
			_unlock_condition3_string_1 = GDEDataManager.GetString(_key, unlock_condition3_string_1Key, _unlock_condition3_string_1);
		}

		/// <summary>
		/// Creates a copy registered as a separate item under a new Guid key, so the copy and the
		/// source do not share any stored entries.
		/// </summary>
		public GDERegionData ShallowClone()
		{
			// Guid.NewGuid().ToString() gives the 36-character hyphenated form, which is used as
			// the new item key.
			string key = Guid.NewGuid().ToString();
			// The object initializer runs after the constructor has registered the new key. Each
			// property setter then compares against the C# defaults, so only non-default values
			// are written to storage under the new key. For example, reward_1_int 12 causes
			// SetInt(newKey, "reward_1_int", 12), while 0, false and null values make no call.
			// String references are copied, and since strings cannot change, that is enough.
			GDERegionData shallowClone = new GDERegionData(key){
				initial = this.initial, 
				platform_id_1 = this.platform_id_1, 
				platform_id_2 = this.platform_id_2, 
				platform_id_3 = this.platform_id_3, 
				platform_id_4 = this.platform_id_4, 
				platform_id_5 = this.platform_id_5, 
				reward_1_category = this.reward_1_category, 
				reward_1_int = this.reward_1_int, 
				reward_1_string = this.reward_1_string, 
				reward_2_category = this.reward_2_category, 
				reward_2_int = this.reward_2_int, 
				reward_2_string = this.reward_2_string, 
				reward_3_category = this.reward_3_category, 
				reward_3_int = this.reward_3_int, 
				reward_3_string = this.reward_3_string, 
				seq_unlock_1 = this.seq_unlock_1, 
				seq_unlock_2 = this.seq_unlock_2, 
				seq_unlock_3 = this.seq_unlock_3, 
				unlock_condition1 = this.unlock_condition1, 
				unlock_condition1_int_1 = this.unlock_condition1_int_1, 
				unlock_condition1_string_1 = this.unlock_condition1_string_1, 
				unlock_condition2 = this.unlock_condition2, 
				unlock_condition2_int_1 = this.unlock_condition2_int_1, 
				unlock_condition2_string_1 = this.unlock_condition2_string_1, 
				unlock_condition3 = this.unlock_condition3, 
				unlock_condition3_int_1 = this.unlock_condition3_int_1, 
				unlock_condition3_string_1 = this.unlock_condition3_string_1 
			};
			return shallowClone;
		}

		/// <summary>
		/// Returns the result of ShallowClone unchanged. Every field is a bool, an int or a string,
		/// so there are no nested objects to copy further.
		/// </summary>
		public GDERegionData DeepClone()
		{
			GDERegionData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Reverts the stored value for this one field, then copies the field from the dictionary
		/// GDEDataManager.Get returns for _key into the cache. The out parameter writes the backing
		/// field directly, so nothing is written back through the setter.
		/// </summary>
		public void Reset_initial()
		{
			// The revert must come first; otherwise the cache would be refreshed before the stored
			// value changed.
			GDEDataManager.ResetToDefault( _key, initialKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( initialKey, out _initial );
		}

		/// <summary>
		/// Same steps as Reset_initial, applied to a string field and read with TryGetString.
		/// </summary>
		public void Reset_platform_id_1()
		{
			GDEDataManager.ResetToDefault( _key, platform_id_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( platform_id_1Key, out _platform_id_1 );
		}

		public void Reset_platform_id_2()
		{
			GDEDataManager.ResetToDefault( _key, platform_id_2Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( platform_id_2Key, out _platform_id_2 );
		}

		public void Reset_platform_id_3()
		{
			GDEDataManager.ResetToDefault( _key, platform_id_3Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( platform_id_3Key, out _platform_id_3 );
		}

		public void Reset_platform_id_4()
		{
			GDEDataManager.ResetToDefault( _key, platform_id_4Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( platform_id_4Key, out _platform_id_4 );
		}

		public void Reset_platform_id_5()
		{
			GDEDataManager.ResetToDefault( _key, platform_id_5Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( platform_id_5Key, out _platform_id_5 );
		}

		/// <summary>
		/// Int fields are reread with TryGetInt into their backing field after the stored value has
		/// been reverted.
		/// </summary>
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
		/// Same steps for the first reward string. Only this field's stored entry and cached value
		/// change.
		/// </summary>
		public void Reset_reward_1_string()
		{
			GDEDataManager.ResetToDefault( _key, reward_1_stringKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( reward_1_stringKey, out _reward_1_string );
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

		/// <summary>
		/// Sequence-unlock fields reset one at a time in the same way, with no effect on the other
		/// two.
		/// </summary>
		public void Reset_seq_unlock_1()
		{
			GDEDataManager.ResetToDefault( _key, seq_unlock_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( seq_unlock_1Key, out _seq_unlock_1 );
		}

		public void Reset_seq_unlock_2()
		{
			GDEDataManager.ResetToDefault( _key, seq_unlock_2Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( seq_unlock_2Key, out _seq_unlock_2 );
		}

		public void Reset_seq_unlock_3()
		{
			GDEDataManager.ResetToDefault( _key, seq_unlock_3Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( seq_unlock_3Key, out _seq_unlock_3 );
		}

		/// <summary>
		/// Reverts the stored value of the first unlock condition and reloads it. Its int_1 and
		/// string_1 companions are left as they are and have their own reset methods.
		/// </summary>
		public void Reset_unlock_condition1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition1Key, out _unlock_condition1 );
		}

		public void Reset_unlock_condition1_int_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition1_int_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition1_int_1Key, out _unlock_condition1_int_1 );
		}

		public void Reset_unlock_condition1_string_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition1_string_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( unlock_condition1_string_1Key, out _unlock_condition1_string_1 );
		}

		public void Reset_unlock_condition2()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition2Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition2Key, out _unlock_condition2 );
		}

		public void Reset_unlock_condition2_int_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition2_int_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition2_int_1Key, out _unlock_condition2_int_1 );
		}

		public void Reset_unlock_condition2_string_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition2_string_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( unlock_condition2_string_1Key, out _unlock_condition2_string_1 );
		}

		/// <summary>
		/// The third condition group resets in the same way as the first two, one field at a time.
		/// </summary>
		public void Reset_unlock_condition3()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition3Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition3Key, out _unlock_condition3 );
		}

		public void Reset_unlock_condition3_int_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition3_int_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( unlock_condition3_int_1Key, out _unlock_condition3_int_1 );
		}

		/// <summary>
		/// This is the last per-field reset. ResetAll covers the same 27 keys in one call.
		/// </summary>
		public void Reset_unlock_condition3_string_1()
		{
			GDEDataManager.ResetToDefault( _key, unlock_condition3_string_1Key );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( unlock_condition3_string_1Key, out _unlock_condition3_string_1 );
		}

		/// <summary>
		/// Reverts all 27 stored fields, one ResetToDefault call per key and in declaration order.
		/// Only after every key is reverted does it reload the cache.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, initialKey );
			GDEDataManager.ResetToDefault( _key, platform_id_1Key );
			GDEDataManager.ResetToDefault( _key, platform_id_2Key );
			GDEDataManager.ResetToDefault( _key, platform_id_3Key );
			GDEDataManager.ResetToDefault( _key, platform_id_4Key );
			GDEDataManager.ResetToDefault( _key, platform_id_5Key );
			GDEDataManager.ResetToDefault( _key, reward_1_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_1_intKey );
			GDEDataManager.ResetToDefault( _key, reward_1_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_2_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_2_intKey );
			GDEDataManager.ResetToDefault( _key, reward_2_stringKey );
			GDEDataManager.ResetToDefault( _key, reward_3_categoryKey );
			GDEDataManager.ResetToDefault( _key, reward_3_intKey );
			GDEDataManager.ResetToDefault( _key, reward_3_stringKey );
			GDEDataManager.ResetToDefault( _key, seq_unlock_1Key );
			GDEDataManager.ResetToDefault( _key, seq_unlock_2Key );
			GDEDataManager.ResetToDefault( _key, seq_unlock_3Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition1_int_1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition1_string_1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition2Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition2_int_1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition2_string_1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition3Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition3_int_1Key );
			GDEDataManager.ResetToDefault( _key, unlock_condition3_string_1Key );
			// Fetches the item's dictionary after all the reverts, so the reload sees the reset
			// state.
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			// LoadFromDict refills every field from that dictionary and then overlays saved data
			// through LoadFromSavedData. If the fetched dictionary is null, LoadFromDict skips
			// straight to LoadFromSavedData, and the current cached values become the fallbacks.
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
