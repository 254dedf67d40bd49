/*
 * Keeps one stored 'StudioEquipment' item as twelve typed fields mirrored in GDEDataManager under
 * this item's key, following the same pattern as the other generated data classes. The constructor
 * registers the key, and LoadFromDict takes values from a dictionary and then lets
 * LoadFromSavedData replace each one with the manager's answer. Property setters write a changed
 * value back at once, SaveToDict produces a schema-tagged dictionary, ShallowClone and DeepClone
 * copy the values into a new GUID-keyed item, and the Reset methods restore manager defaults and
 * reread the affected fields. Every method that touches the manager uses the key last stored in
 * _key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'StudioEquipment'
	//
	public class GDEStudioEquipmentData : IGDEData
	{
		/// <summary>
		/// The base constructor receives the key before registration, and the body runs before any
		/// initializer setters, so ShallowClone's writes go to a key that is already registered.
		/// </summary>
		public GDEStudioEquipmentData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// Each key string is used for one field across dictionary reads, SaveToDict, manager
		/// get/set and reset calls. Renaming one changes where that field is read and written
		/// everywhere at once.
		/// </summary>
		private static string set_idKey = "set_id";
		private static string categoryKey = "category";
		private static string nameKey = "name";
		private static string icon_indexKey = "icon_index";
		private static string initialKey = "initial";
		private static string rarityKey = "rarity";
		private static string purchasableKey = "purchasable";
		private static string priceKey = "price";
		private static string ability_1_keyKey = "ability_1_key";
		private static string ability_1_valueKey = "ability_1_value";
		private static string ability_2_keyKey = "ability_2_key";
		private static string ability_2_valueKey = "ability_2_value";
		/// <summary>
		/// Backing fields are assigned directly by the load and reset methods, which bypasses the
		/// setters and so makes no write to the manager.
		/// </summary>
		private int _set_id;
		private int _category;
		private string _name;
		private int _icon_index;
		private bool _initial;
		private int _rarity;
		private bool _purchasable;
		private int _price;
		/// <summary>
		/// The two ability slots each pair an int with a float; every member is handled separately,
		/// so the slots are read, written and reset independently.
		/// </summary>
		private int _ability_1_key;
		private float _ability_1_value;
		private int _ability_2_key;
		private float _ability_2_value;

		public int set_id
		{
			get { return _set_id; }
			// Compares first and calls SetInt only on a real change, so setting 5 when _set_id is
			// already 5 sends nothing to the manager.
			set { if(_set_id != value) { _set_id = value; GDEDataManager.SetInt( _key, set_idKey, _set_id ); } }
		}

		public int category
		{
			get { return _category; }
			set { if(_category != value) { _category = value; GDEDataManager.SetInt( _key, categoryKey, _category ); } }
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

		public int rarity
		{
			get { return _rarity; }
			set { if(_rarity != value) { _rarity = value; GDEDataManager.SetInt( _key, rarityKey, _rarity ); } }
		}

		public bool purchasable
		{
			get { return _purchasable; }
			set { if(_purchasable != value) { _purchasable = value; GDEDataManager.SetBool( _key, purchasableKey, _purchasable ); } }
		}

		public int price
		{
			get { return _price; }
			set { if(_price != value) { _price = value; GDEDataManager.SetInt( _key, priceKey, _price ); } }
		}

		public int ability_1_key
		{
			get { return _ability_1_key; }
			set { if(_ability_1_key != value) { _ability_1_key = value; GDEDataManager.SetInt( _key, ability_1_keyKey, _ability_1_key ); } }
		}

		public float ability_1_value
		{
			get { return _ability_1_value; }
			// Uses exact float comparison, so 0.1f assigned over 0.1f writes nothing, while any
			// different float value, however close, goes through SetFloat.
			set { if(_ability_1_value != value) { _ability_1_value = value; GDEDataManager.SetFloat( _key, ability_1_valueKey, _ability_1_value ); } }
		}

		public int ability_2_key
		{
			get { return _ability_2_key; }
			set { if(_ability_2_key != value) { _ability_2_key = value; GDEDataManager.SetInt( _key, ability_2_keyKey, _ability_2_key ); } }
		}

		public float ability_2_value
		{
			get { return _ability_2_value; }
			set { if(_ability_2_value != value) { _ability_2_value = value; GDEDataManager.SetFloat( _key, ability_2_valueKey, _ability_2_value ); } }
		}

		/// <summary>
		/// Starts with a "_gdeSchema" entry naming the schema, then merges in one ToGDEDict result
		/// per field, in the same order as the fields are declared.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "StudioEquipment");
			saveDict.Merge( true, set_id.ToGDEDict( set_idKey ) );
			saveDict.Merge( true, category.ToGDEDict( categoryKey ) );
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			saveDict.Merge( true, icon_index.ToGDEDict( icon_indexKey ) );
			saveDict.Merge( true, initial.ToGDEDict( initialKey ) );
			saveDict.Merge( true, rarity.ToGDEDict( rarityKey ) );
			saveDict.Merge( true, purchasable.ToGDEDict( purchasableKey ) );
			saveDict.Merge( true, price.ToGDEDict( priceKey ) );
			saveDict.Merge( true, ability_1_key.ToGDEDict( ability_1_keyKey ) );
			saveDict.Merge( true, ability_1_value.ToGDEDict( ability_1_valueKey ) );
			saveDict.Merge( true, ability_2_key.ToGDEDict( ability_2_keyKey ) );
			saveDict.Merge( true, ability_2_value.ToGDEDict( ability_2_valueKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// A non-null dict supplies the first values for all twelve fields, which are then passed
		/// to LoadFromSavedData. When dict is null only that final step runs, starting from
		/// whatever the fields held.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetInt( set_idKey, out _set_id );
			dict.TryGetInt( categoryKey, out _category );
			dict.TryGetString( nameKey, out _name );
			dict.TryGetInt( icon_indexKey, out _icon_index );
			dict.TryGetBool( initialKey, out _initial );
			dict.TryGetInt( rarityKey, out _rarity );
			dict.TryGetBool( purchasableKey, out _purchasable );
			dict.TryGetInt( priceKey, out _price );
			dict.TryGetInt( ability_1_keyKey, out _ability_1_key );
			dict.TryGetFloat( ability_1_valueKey, out _ability_1_value );
			dict.TryGetInt( ability_2_keyKey, out _ability_2_key );
			dict.TryGetFloat( ability_2_valueKey, out _ability_2_value );
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			// Each Get receives the field's current value as its third argument and its return
			// value overwrites the field; the float fields use GetFloat and GetFloat's result.
			_set_id = GDEDataManager.GetInt(_key, set_idKey, _set_id);
			_category = GDEDataManager.GetInt(_key, categoryKey, _category);
			_name = GDEDataManager.GetString(_key, nameKey, _name);
			_icon_index = GDEDataManager.GetInt(_key, icon_indexKey, _icon_index);
			_initial = GDEDataManager.GetBool(_key, initialKey, _initial);
			_rarity = GDEDataManager.GetInt(_key, rarityKey, _rarity);
			_purchasable = GDEDataManager.GetBool(_key, purchasableKey, _purchasable);
			_price = GDEDataManager.GetInt(_key, priceKey, _price);
			_ability_1_key = GDEDataManager.GetInt(_key, ability_1_keyKey, _ability_1_key);
			_ability_1_value = GDEDataManager.GetFloat(_key, ability_1_valueKey, _ability_1_value);
			_ability_2_key = GDEDataManager.GetInt(_key, ability_2_keyKey, _ability_2_key);
			_ability_2_value = GDEDataManager.GetFloat(_key, ability_2_valueKey, _ability_2_value);
		}

		/// <summary>
		/// A new GUID string becomes the clone's key, and each initializer entry goes through its
		/// setter. For example, copying price 250 onto a fresh clone whose _price is 0 calls SetInt
		/// under the new key, while purchasable false equals the fresh field and makes no call.
		/// </summary>
		public GDEStudioEquipmentData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			GDEStudioEquipmentData shallowClone = new GDEStudioEquipmentData(key){
				set_id = this.set_id, 
				category = this.category, 
				name = this.name, 
				icon_index = this.icon_index, 
				initial = this.initial, 
				rarity = this.rarity, 
				purchasable = this.purchasable, 
				price = this.price, 
				ability_1_key = this.ability_1_key, 
				ability_1_value = this.ability_1_value, 
				ability_2_key = this.ability_2_key, 
				ability_2_value = this.ability_2_value 
			};
			return shallowClone;
		}

		/// <summary>
		/// All twelve fields are ints, floats, bools or a string, so the shallow copy already
		/// shares no mutable state and is returned as the deep copy.
		/// </summary>
		public GDEStudioEquipmentData DeepClone()
		{
			GDEStudioEquipmentData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Each Reset_ method asks the manager to restore one key's default, fetches the item's
		/// dictionary again and copies just that field out of it, leaving the other eleven fields
		/// unchanged.
		/// </summary>
		public void Reset_set_id()
		{
			GDEDataManager.ResetToDefault( _key, set_idKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( set_idKey, out _set_id );
		}

		public void Reset_category()
		{
			GDEDataManager.ResetToDefault( _key, categoryKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( categoryKey, out _category );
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

		public void Reset_rarity()
		{
			GDEDataManager.ResetToDefault( _key, rarityKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( rarityKey, out _rarity );
		}

		public void Reset_purchasable()
		{
			GDEDataManager.ResetToDefault( _key, purchasableKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( purchasableKey, out _purchasable );
		}

		public void Reset_price()
		{
			GDEDataManager.ResetToDefault( _key, priceKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( priceKey, out _price );
		}

		public void Reset_ability_1_key()
		{
			GDEDataManager.ResetToDefault( _key, ability_1_keyKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( ability_1_keyKey, out _ability_1_key );
		}

		/// <summary>
		/// Reads the restored value with TryGetFloat, matching the float type used when this field
		/// was written.
		/// </summary>
		public void Reset_ability_1_value()
		{
			GDEDataManager.ResetToDefault( _key, ability_1_valueKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( ability_1_valueKey, out _ability_1_value );
		}

		public void Reset_ability_2_key()
		{
			GDEDataManager.ResetToDefault( _key, ability_2_keyKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( ability_2_keyKey, out _ability_2_key );
		}

		public void Reset_ability_2_value()
		{
			GDEDataManager.ResetToDefault( _key, ability_2_valueKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( ability_2_valueKey, out _ability_2_value );
		}

		/// <summary>
		/// All twelve keys are reset before the single reload, so the dictionary fetched afterwards
		/// reflects every reset at once rather than one field at a time.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, set_idKey );
			GDEDataManager.ResetToDefault( _key, categoryKey );
			GDEDataManager.ResetToDefault( _key, nameKey );
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			GDEDataManager.ResetToDefault( _key, initialKey );
			GDEDataManager.ResetToDefault( _key, rarityKey );
			GDEDataManager.ResetToDefault( _key, purchasableKey );
			GDEDataManager.ResetToDefault( _key, priceKey );
			GDEDataManager.ResetToDefault( _key, ability_1_keyKey );
			GDEDataManager.ResetToDefault( _key, ability_1_valueKey );
			GDEDataManager.ResetToDefault( _key, ability_2_keyKey );
			GDEDataManager.ResetToDefault( _key, ability_2_valueKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			// Reloading through LoadFromDict sets _key again and ends in LoadFromSavedData, so
			// every field ends up holding what the manager returns after the resets.
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
