/*
 * Keeps one stored 'SEQSet' item as five typed fields that stay in step with GDEDataManager, which
 * holds the values under this item's key. The constructor registers the key, LoadFromDict or
 * LoadFromSavedData fill the fields, and each property setter writes a changed value straight back
 * to the manager. SaveToDict builds a dictionary tagged with the schema name, the clone methods
 * copy the values into a newly registered item, and the Reset methods have the manager restore
 * defaults and then reread the fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'SEQSet'
	//
	public class GDESEQSetData : IGDEData
	{
		/// <summary>
		/// Registration runs in the constructor body, before any object initializer's setters, so
		/// the key is registered before the first value is written under it.
		/// </summary>
		public GDESEQSetData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These strings name the fields both in the dictionaries read by LoadFromDict and in every
		/// GDEDataManager call, so loading, saving and resetting a field must all use the same
		/// string.
		/// </summary>
		private static string idKey = "id";
		private static string nameKey = "name";
		private static string icon_indexKey = "icon_index";
		private static string initialKey = "initial";
		private static string default_ownKey = "default_own";
		private int _id;
		private string _name;
		private int _icon_index;
		private bool _initial;
		private bool _default_own;

		public int id
		{
			get { return _id; }
			// Writes through only when the value differs, so assigning the current value makes no
			// manager call.
			set { if(_id != value) { _id = value; GDEDataManager.SetInt( _key, idKey, _id ); } }
		}

		public string name
		{
			get { return _name; }
			set { if(_name != value) { _name = value; GDEDataManager.SetString( _key, nameKey, _name ); } }
		}

		public int icon_index
		{
			get { return _icon_index; }
			set { if(_icon_index != value) { _icon_index = value; GDEDataManager.SetInt( _key, icon_indexKey, _icon_index ); } }
		}

		public bool initial
		{
			get { return _initial; }
			set { if(_initial != value) { _initial = value; GDEDataManager.SetBool( _key, initialKey, _initial ); } }
		}

		public bool default_own
		{
			get { return _default_own; }
			set { if(_default_own != value) { _default_own = value; GDEDataManager.SetBool( _key, default_ownKey, _default_own ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "SEQSet");
			saveDict.Merge( true, id.ToGDEDict( idKey ) );
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			saveDict.Merge( true, icon_index.ToGDEDict( icon_indexKey ) );
			saveDict.Merge( true, initial.ToGDEDict( initialKey ) );
			saveDict.Merge( true, default_own.ToGDEDict( default_ownKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// Fields are first copied from dict, then LoadFromSavedData runs. A null dict skips the
		/// copy and leaves the fields as they were before that final step.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetInt( idKey, out _id );
			dict.TryGetString( nameKey, out _name );
			dict.TryGetInt( icon_indexKey, out _icon_index );
			dict.TryGetBool( initialKey, out _initial );
			dict.TryGetBool( default_ownKey, out _default_own );
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			// The current field value, possibly just taken from the dict, is passed as the third
			// argument, and whatever the manager returns replaces the field.
			_id = GDEDataManager.GetInt(_key, idKey, _id);
			_name = GDEDataManager.GetString(_key, nameKey, _name);
			_icon_index = GDEDataManager.GetInt(_key, icon_indexKey, _icon_index);
			_initial = GDEDataManager.GetBool(_key, initialKey, _initial);
			_default_own = GDEDataManager.GetBool(_key, default_ownKey, _default_own);
		}

		/// <summary>
		/// The new GUID key is registered by the constructor, and the initializer's setters then
		/// store each copied value under it. A value equal to its type's default, such as id 0 or a
		/// null name, matches the fresh field, so its setter writes nothing.
		/// </summary>
		public GDESEQSetData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			GDESEQSetData shallowClone = new GDESEQSetData(key){
				id = this.id, 
				name = this.name, 
				icon_index = this.icon_index, 
				initial = this.initial, 
				default_own = this.default_own 
			};
			return shallowClone;
		}

		/// <summary>
		/// Every field is an int, a bool or a string, so the shallow copy shares nothing mutable
		/// and is returned unchanged.
		/// </summary>
		public GDESEQSetData DeepClone()
		{
			GDESEQSetData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Restores this one field's stored default, rereads the item's dictionary from the manager
		/// and copies only this field out of it; the other fields keep their values.
		/// </summary>
		public void Reset_id()
		{
			GDEDataManager.ResetToDefault( _key, idKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( idKey, out _id );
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

		public void Reset_initial()
		{
			GDEDataManager.ResetToDefault( _key, initialKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( initialKey, out _initial );
		}

		public void Reset_default_own()
		{
			GDEDataManager.ResetToDefault( _key, default_ownKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( default_ownKey, out _default_own );
		}

		/// <summary>
		/// After every key is reset, LoadFromDict reloads all fields, and it ends by calling
		/// LoadFromSavedData, so each field finishes with the value the manager returns for it.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, idKey );
			GDEDataManager.ResetToDefault( _key, nameKey );
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			GDEDataManager.ResetToDefault( _key, initialKey );
			GDEDataManager.ResetToDefault( _key, default_ownKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
