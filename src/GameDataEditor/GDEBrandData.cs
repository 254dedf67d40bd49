/*
 * Holds one Brand record: a name and an icon index bound to a key. Property setters write changes
 * through to GDEDataManager's saved data, and loading prefers saved values over the given
 * dictionary. The class also makes clones under new keys and resets fields to their defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'Brand'
	//
	public class GDEBrandData : IGDEData
	{
		public GDEBrandData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		private static string nameKey = "name";
		private static string icon_indexKey = "icon_index";
		private string _name;
		private int _icon_index;

		public string name
		{
			get { return _name; }
			// Writes to the saved store only when the value changes, so setting the same name
			// again writes nothing.
			set { if(_name != value) { _name = value; GDEDataManager.SetString( _key, nameKey, _name ); } }
		}

		public int icon_index
		{
			get { return _icon_index; }
			set { if(_icon_index != value) { _icon_index = value; GDEDataManager.SetInt( _key, icon_indexKey, _icon_index ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "Brand");
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			saveDict.Merge( true, icon_index.ToGDEDict( icon_indexKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetString( nameKey, out _name );
			dict.TryGetInt( icon_indexKey, out _icon_index );
			// Runs after the dictionary reads so that saved values override them; the dictionary's
			// values act only as fallbacks.
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_name = GDEDataManager.GetString(_key, nameKey, _name);
			_icon_index = GDEDataManager.GetInt(_key, icon_indexKey, _icon_index);
		}

		public GDEBrandData ShallowClone()
		{
			// A fresh GUID key gives the clone its own record. Each initializer setter saves a
			// field only where it differs from the new object's default, so an icon index of 0 is
			// not written.
			string key = Guid.NewGuid().ToString();
			GDEBrandData shallowClone = new GDEBrandData(key){
				name = this.name, 
				icon_index = this.icon_index 
			};
			return shallowClone;
		}

		public GDEBrandData DeepClone()
		{
			GDEBrandData deepClone = ShallowClone();
			// Gives the same result as ShallowClone, since both fields are a value and a string.
			return deepClone;
		}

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

		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, nameKey );
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
