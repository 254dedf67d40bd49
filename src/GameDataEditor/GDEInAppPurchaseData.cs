/*
 * Holds one 'InAppPurchase' record, made of four strings and three ints, and keeps it aligned with
 * GDEDataManager under the key registered in the constructor. Setters write through on change,
 * using SetString or SetInt according to the field's type. LoadFromDict fills the fields from a
 * dictionary, or goes straight to saved data when given null. LoadFromSavedData then re-reads
 * every field from the manager. SaveToDict rebuilds a dictionary tagged "InAppPurchase" from the
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'InAppPurchase'
	//
	public class GDEInAppPurchaseData : IGDEData
	{
		public GDEInAppPurchaseData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		private static string idKey = "id";
		private static string id_appleKey = "id_apple";
		private static string id_googleKey = "id_google";
		private static string categoryKey = "category";
		private static string countKey = "count";
		private static string bonus_countKey = "bonus_count";
		private static string nameKey = "name";
		private string _id;
		private string _id_apple;
		private string _id_google;
		private int _category;
		private int _count;
		private int _bonus_count;
		private string _name;

		public string id
		{
			get { return _id; }
			// String != compares contents, so assigning an equal string from another source does
			// not call SetString. Changing the text, or going from null to a value or back, does
			// call it.
			set { if(_id != value) { _id = value; GDEDataManager.SetString( _key, idKey, _id ); } }
		}

		public string id_apple
		{
			get { return _id_apple; }
			set { if(_id_apple != value) { _id_apple = value; GDEDataManager.SetString( _key, id_appleKey, _id_apple ); } }
		}

		public string id_google
		{
			get { return _id_google; }
			set { if(_id_google != value) { _id_google = value; GDEDataManager.SetString( _key, id_googleKey, _id_google ); } }
		}

		public int category
		{
			get { return _category; }
			set { if(_category != value) { _category = value; GDEDataManager.SetInt( _key, categoryKey, _category ); } }
		}

		public int count
		{
			get { return _count; }
			set { if(_count != value) { _count = value; GDEDataManager.SetInt( _key, countKey, _count ); } }
		}

		public int bonus_count
		{
			get { return _bonus_count; }
			set { if(_bonus_count != value) { _bonus_count = value; GDEDataManager.SetInt( _key, bonus_countKey, _bonus_count ); } }
		}

		public string name
		{
			get { return _name; }
			set { if(_name != value) { _name = value; GDEDataManager.SetString( _key, nameKey, _name ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "InAppPurchase");
			saveDict.Merge( true, id.ToGDEDict( idKey ) );
			saveDict.Merge( true, id_apple.ToGDEDict( id_appleKey ) );
			saveDict.Merge( true, id_google.ToGDEDict( id_googleKey ) );
			saveDict.Merge( true, category.ToGDEDict( categoryKey ) );
			saveDict.Merge( true, count.ToGDEDict( countKey ) );
			saveDict.Merge( true, bonus_count.ToGDEDict( bonus_countKey ) );
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// Strings are read with TryGetString and ints with TryGetInt. Each call must assign
			// its out argument, so every field is replaced here before LoadFromSavedData runs.
			dict.TryGetString( idKey, out _id );
			dict.TryGetString( id_appleKey, out _id_apple );
			dict.TryGetString( id_googleKey, out _id_google );
			dict.TryGetInt( categoryKey, out _category );
			dict.TryGetInt( countKey, out _count );
			dict.TryGetInt( bonus_countKey, out _bonus_count );
			dict.TryGetString( nameKey, out _name );
			LoadFromSavedData( dataKey);
		}

		/// <summary>
		/// Each read hands the manager the key, the field name and the field's current value, and
		/// stores what comes back. The reads are independent of one another, so their order does
		/// not affect the result.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_id = GDEDataManager.GetString(_key, idKey, _id);
			_id_apple = GDEDataManager.GetString(_key, id_appleKey, _id_apple);
			_id_google = GDEDataManager.GetString(_key, id_googleKey, _id_google);
			_category = GDEDataManager.GetInt(_key, categoryKey, _category);
			_count = GDEDataManager.GetInt(_key, countKey, _count);
			_bonus_count = GDEDataManager.GetInt(_key, bonus_countKey, _bonus_count);
			_name = GDEDataManager.GetString(_key, nameKey, _name);
		}
		#endregion //INTERNAL
	}
}
