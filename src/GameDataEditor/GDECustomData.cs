/*
 * Holds one CustomData record: two ints, ten floats and two strings, read by key from the data
 * editor's store; CustomDataController builds one from its DataKey when enabled. Each setter
 * writes a changed value into GDEDataManager under the record's key. SaveToDict gathers all
 * fourteen fields under the schema tag. LoadFromDict fills the fields from a dictionary and then
 * lets saved values override them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'CustomData'
	//
	public class GDECustomData : IGDEData
	{
		public GDECustomData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These are the field names in the stored record; renaming one leaves values saved or
		/// supplied under the old name unread by this class.
		/// </summary>
		private static string int_1Key = "int_1";
		private static string int_2Key = "int_2";
		private static string float_1Key = "float_1";
		private static string float_2Key = "float_2";
		private static string float_3Key = "float_3";
		private static string float_4Key = "float_4";
		private static string float_5Key = "float_5";
		private static string float_6Key = "float_6";
		private static string float_7Key = "float_7";
		private static string float_8Key = "float_8";
		private static string float_9Key = "float_9";
		private static string float_10Key = "float_10";
		private static string string_1Key = "string_1";
		private static string string_2Key = "string_2";
		/// <summary>
		/// Backing fields start at 0, 0f and null and keep those values for any name found neither
		/// in a loaded dictionary nor in saved data.
		/// </summary>
		private int _int_1;
		private int _int_2;
		private float _float_1;
		private float _float_2;
		private float _float_3;
		private float _float_4;
		private float _float_5;
		private float _float_6;
		private float _float_7;
		private float _float_8;
		private float _float_9;
		private float _float_10;
		private string _string_1;
		private string _string_2;

		public int int_1
		{
			get { return _int_1; }
			// Writes through only on change: setting int_1 from 3 to 3 saves nothing, while
			// setting it from 3 to 5 stores 5 under int_1 for this key.
			set { if(_int_1 != value) { _int_1 = value; GDEDataManager.SetInt( _key, int_1Key, _int_1 ); } }
		}

		public int int_2
		{
			get { return _int_2; }
			set { if(_int_2 != value) { _int_2 = value; GDEDataManager.SetInt( _key, int_2Key, _int_2 ); } }
		}

		public float float_1
		{
			get { return _float_1; }
			// The float comparison is exact, so a value that differs even slightly is saved again.
			set { if(_float_1 != value) { _float_1 = value; GDEDataManager.SetFloat( _key, float_1Key, _float_1 ); } }
		}

		public float float_2
		{
			get { return _float_2; }
			set { if(_float_2 != value) { _float_2 = value; GDEDataManager.SetFloat( _key, float_2Key, _float_2 ); } }
		}

		public float float_3
		{
			get { return _float_3; }
			set { if(_float_3 != value) { _float_3 = value; GDEDataManager.SetFloat( _key, float_3Key, _float_3 ); } }
		}

		public float float_4
		{
			get { return _float_4; }
			set { if(_float_4 != value) { _float_4 = value; GDEDataManager.SetFloat( _key, float_4Key, _float_4 ); } }
		}

		public float float_5
		{
			get { return _float_5; }
			set { if(_float_5 != value) { _float_5 = value; GDEDataManager.SetFloat( _key, float_5Key, _float_5 ); } }
		}

		public float float_6
		{
			get { return _float_6; }
			set { if(_float_6 != value) { _float_6 = value; GDEDataManager.SetFloat( _key, float_6Key, _float_6 ); } }
		}

		public float float_7
		{
			get { return _float_7; }
			set { if(_float_7 != value) { _float_7 = value; GDEDataManager.SetFloat( _key, float_7Key, _float_7 ); } }
		}

		public float float_8
		{
			get { return _float_8; }
			set { if(_float_8 != value) { _float_8 = value; GDEDataManager.SetFloat( _key, float_8Key, _float_8 ); } }
		}

		public float float_9
		{
			get { return _float_9; }
			set { if(_float_9 != value) { _float_9 = value; GDEDataManager.SetFloat( _key, float_9Key, _float_9 ); } }
		}

		public float float_10
		{
			get { return _float_10; }
			set { if(_float_10 != value) { _float_10 = value; GDEDataManager.SetFloat( _key, float_10Key, _float_10 ); } }
		}

		public string string_1
		{
			get { return _string_1; }
			// The string != operator compares contents, so assigning an equal string held in
			// another reference does not write.
			set { if(_string_1 != value) { _string_1 = value; GDEDataManager.SetString( _key, string_1Key, _string_1 ); } }
		}

		public string string_2
		{
			get { return _string_2; }
			set { if(_string_2 != value) { _string_2 = value; GDEDataManager.SetString( _key, string_2Key, _string_2 ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			// The schema tag goes in first; the fourteen merges then add one entry per field name
			// with its current value.
			saveDict.Add("_gdeSchema", "CustomData");
			saveDict.Merge( true, int_1.ToGDEDict( int_1Key ) );
			saveDict.Merge( true, int_2.ToGDEDict( int_2Key ) );
			saveDict.Merge( true, float_1.ToGDEDict( float_1Key ) );
			saveDict.Merge( true, float_2.ToGDEDict( float_2Key ) );
			saveDict.Merge( true, float_3.ToGDEDict( float_3Key ) );
			saveDict.Merge( true, float_4.ToGDEDict( float_4Key ) );
			saveDict.Merge( true, float_5.ToGDEDict( float_5Key ) );
			saveDict.Merge( true, float_6.ToGDEDict( float_6Key ) );
			saveDict.Merge( true, float_7.ToGDEDict( float_7Key ) );
			saveDict.Merge( true, float_8.ToGDEDict( float_8Key ) );
			saveDict.Merge( true, float_9.ToGDEDict( float_9Key ) );
			saveDict.Merge( true, float_10.ToGDEDict( float_10Key ) );
			saveDict.Merge( true, string_1.ToGDEDict( string_1Key ) );
			saveDict.Merge( true, string_2.ToGDEDict( string_2Key ) );
			return saveDict;
		}

		/// <summary>
		/// This schema has no nested custom items, so there is nothing to update.
		/// </summary>
		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			// With a null dictionary the load goes straight to the saved store, so fields keep
			// their current values wherever nothing is saved.
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetInt( int_1Key, out _int_1 );
			dict.TryGetInt( int_2Key, out _int_2 );
			dict.TryGetFloat( float_1Key, out _float_1 );
			dict.TryGetFloat( float_2Key, out _float_2 );
			dict.TryGetFloat( float_3Key, out _float_3 );
			dict.TryGetFloat( float_4Key, out _float_4 );
			dict.TryGetFloat( float_5Key, out _float_5 );
			dict.TryGetFloat( float_6Key, out _float_6 );
			dict.TryGetFloat( float_7Key, out _float_7 );
			dict.TryGetFloat( float_8Key, out _float_8 );
			dict.TryGetFloat( float_9Key, out _float_9 );
			dict.TryGetFloat( float_10Key, out _float_10 );
			dict.TryGetString( string_1Key, out _string_1 );
			dict.TryGetString( string_2Key, out _string_2 );
			// Saved values win: if the dictionary gives float_2 as 1.5 and 2.0 was saved under
			// this key, float_2 ends as 2.0.
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			// Each current field value is the fallback passed to GDEDataManager, so a name with no
			// saved entry keeps whatever the dictionary or an earlier load set.
			_int_1 = GDEDataManager.GetInt(_key, int_1Key, _int_1);
			_int_2 = GDEDataManager.GetInt(_key, int_2Key, _int_2);
			_float_1 = GDEDataManager.GetFloat(_key, float_1Key, _float_1);
			_float_2 = GDEDataManager.GetFloat(_key, float_2Key, _float_2);
			_float_3 = GDEDataManager.GetFloat(_key, float_3Key, _float_3);
			_float_4 = GDEDataManager.GetFloat(_key, float_4Key, _float_4);
			_float_5 = GDEDataManager.GetFloat(_key, float_5Key, _float_5);
			_float_6 = GDEDataManager.GetFloat(_key, float_6Key, _float_6);
			_float_7 = GDEDataManager.GetFloat(_key, float_7Key, _float_7);
			_float_8 = GDEDataManager.GetFloat(_key, float_8Key, _float_8);
			_float_9 = GDEDataManager.GetFloat(_key, float_9Key, _float_9);
			_float_10 = GDEDataManager.GetFloat(_key, float_10Key, _float_10);
			_string_1 = GDEDataManager.GetString(_key, string_1Key, _string_1);
			_string_2 = GDEDataManager.GetString(_key, string_2Key, _string_2);
		}
		#endregion //INTERNAL
	}
}
