/*
 * Holds one Vehicle record of the game data as typed fields, which are kept in step with
 * GDEDataManager under the record's data key. LoadFromDict fills the fields from a schema
 * dictionary and then hands off to LoadFromSavedData. That step lets any value the manager has
 * saved for the key win, and keeps the dictionary value when nothing is saved. The property
 * setters do the reverse: they write a changed value back to the manager. SaveToDict rebuilds a
 * dictionary from the current values, and the Reset methods restore the manager's defaults before
 * rereading them into the fields. Setters and resets address the manager through _key, which both
 * load methods assign.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'Vehicle'
	//
	public class GDEVehicleData : IGDEData
	{
		/// <summary>
		/// Registers the item with the manager under its schema name and key. It loads no field
		/// values, so every field keeps its type default until one of the load methods runs.
		/// </summary>
		public GDEVehicleData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These field-name strings are the keys used in the schema dictionary and in every
		/// GDEDataManager call. SaveToDict, both load methods and the resets must all use the same
		/// string for a field. Changing one alters where that field is read and written.
		/// </summary>
		private static string initialKey = "initial";
		private static string typeKey = "type";
		private static string brandKey = "brand";
		private static string nameKey = "name";
		private static string icon_indexKey = "icon_index";
		private static string rarityKey = "rarity";
		private static string priceKey = "price";
		private static string retal_priceKey = "retal_price";
		private static string can_pickKey = "can_pick";
		private static string ability_1_keyKey = "ability_1_key";
		private static string ability_1_valueKey = "ability_1_value";
		private static string skill_icon_indexKey = "skill_icon_index";
		private static string max_speedKey = "max_speed";
		private static string low_speed_steer_angleKey = "low_speed_steer_angle";
		private static string high_speed_steer_angleKey = "high_speed_steer_angle";
		private static string angular_dragKey = "angular_drag";
		private static string skid_markKey = "skid_mark";
		private static string engine_soundKey = "engine_sound";
		/// <summary>
		/// The loads and resets write these backing fields directly rather than through the
		/// properties. That way, loading or resetting a value does not write it straight back to
		/// the manager.
		/// </summary>
		private bool _initial;
		private int _type;
		private string _brand;
		private string _name;
		private int _icon_index;
		private int _rarity;
		private int _price;
		private int _retal_price;
		private bool _can_pick;
		private int _ability_1_key;
		private float _ability_1_value;
		private int _skill_icon_index;
		private float _max_speed;
		private float _low_speed_steer_angle;
		private float _high_speed_steer_angle;
		private float _angular_drag;
		private int _skid_mark;
		private string _engine_sound;

		public bool initial
		{
			get { return _initial; }
			// Every setter follows this pattern: it stores and writes to the manager only when the
			// value differs. For example, setting price to 500 when it is already 500 sends
			// nothing.
			set { if(_initial != value) { _initial = value; GDEDataManager.SetBool( _key, initialKey, _initial ); } }
		}

		public int type
		{
			get { return _type; }
			set { if(_type != value) { _type = value; GDEDataManager.SetInt( _key, typeKey, _type ); } }
		}

		public string brand
		{
			get { return _brand; }
			// For strings, the != check compares contents, so assigning an equal but separate
			// string sends nothing.
			set { if(_brand != value) { _brand = value; GDEDataManager.SetString( _key, brandKey, _brand ); } }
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

		public int rarity
		{
			get { return _rarity; }
			set { if(_rarity != value) { _rarity = value; GDEDataManager.SetInt( _key, rarityKey, _rarity ); } }
		}

		public int price
		{
			get { return _price; }
			set { if(_price != value) { _price = value; GDEDataManager.SetInt( _key, priceKey, _price ); } }
		}

		public int retal_price
		{
			get { return _retal_price; }
			set { if(_retal_price != value) { _retal_price = value; GDEDataManager.SetInt( _key, retal_priceKey, _retal_price ); } }
		}

		public bool can_pick
		{
			get { return _can_pick; }
			set { if(_can_pick != value) { _can_pick = value; GDEDataManager.SetBool( _key, can_pickKey, _can_pick ); } }
		}

		public int ability_1_key
		{
			get { return _ability_1_key; }
			set { if(_ability_1_key != value) { _ability_1_key = value; GDEDataManager.SetInt( _key, ability_1_keyKey, _ability_1_key ); } }
		}

		public float ability_1_value
		{
			get { return _ability_1_value; }
			// The float check is exact, so even a tiny difference such as 1.0 against 1.0000001
			// causes a write.
			set { if(_ability_1_value != value) { _ability_1_value = value; GDEDataManager.SetFloat( _key, ability_1_valueKey, _ability_1_value ); } }
		}

		public int skill_icon_index
		{
			get { return _skill_icon_index; }
			set { if(_skill_icon_index != value) { _skill_icon_index = value; GDEDataManager.SetInt( _key, skill_icon_indexKey, _skill_icon_index ); } }
		}

		public float max_speed
		{
			get { return _max_speed; }
			set { if(_max_speed != value) { _max_speed = value; GDEDataManager.SetFloat( _key, max_speedKey, _max_speed ); } }
		}

		public float low_speed_steer_angle
		{
			get { return _low_speed_steer_angle; }
			set { if(_low_speed_steer_angle != value) { _low_speed_steer_angle = value; GDEDataManager.SetFloat( _key, low_speed_steer_angleKey, _low_speed_steer_angle ); } }
		}

		public float high_speed_steer_angle
		{
			get { return _high_speed_steer_angle; }
			set { if(_high_speed_steer_angle != value) { _high_speed_steer_angle = value; GDEDataManager.SetFloat( _key, high_speed_steer_angleKey, _high_speed_steer_angle ); } }
		}

		public float angular_drag
		{
			get { return _angular_drag; }
			set { if(_angular_drag != value) { _angular_drag = value; GDEDataManager.SetFloat( _key, angular_dragKey, _angular_drag ); } }
		}

		public int skid_mark
		{
			get { return _skid_mark; }
			set { if(_skid_mark != value) { _skid_mark = value; GDEDataManager.SetInt( _key, skid_markKey, _skid_mark ); } }
		}

		public string engine_sound
		{
			get { return _engine_sound; }
			set { if(_engine_sound != value) { _engine_sound = value; GDEDataManager.SetString( _key, engine_soundKey, _engine_sound ); } }
		}

		/// <summary>
		/// Starts with the "_gdeSchema" entry naming the Vehicle schema. It then merges in each
		/// field's entry under its key string, reading through the properties, so the current
		/// in-memory values are the ones saved.
		/// </summary>
		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "Vehicle");
			saveDict.Merge( true, initial.ToGDEDict( initialKey ) );
			saveDict.Merge( true, type.ToGDEDict( typeKey ) );
			saveDict.Merge( true, brand.ToGDEDict( brandKey ) );
			saveDict.Merge( true, name.ToGDEDict( nameKey ) );
			saveDict.Merge( true, icon_index.ToGDEDict( icon_indexKey ) );
			saveDict.Merge( true, rarity.ToGDEDict( rarityKey ) );
			saveDict.Merge( true, price.ToGDEDict( priceKey ) );
			saveDict.Merge( true, retal_price.ToGDEDict( retal_priceKey ) );
			saveDict.Merge( true, can_pick.ToGDEDict( can_pickKey ) );
			saveDict.Merge( true, ability_1_key.ToGDEDict( ability_1_keyKey ) );
			saveDict.Merge( true, ability_1_value.ToGDEDict( ability_1_valueKey ) );
			saveDict.Merge( true, skill_icon_index.ToGDEDict( skill_icon_indexKey ) );
			saveDict.Merge( true, max_speed.ToGDEDict( max_speedKey ) );
			saveDict.Merge( true, low_speed_steer_angle.ToGDEDict( low_speed_steer_angleKey ) );
			saveDict.Merge( true, high_speed_steer_angle.ToGDEDict( high_speed_steer_angleKey ) );
			saveDict.Merge( true, angular_drag.ToGDEDict( angular_dragKey ) );
			saveDict.Merge( true, skid_mark.ToGDEDict( skid_markKey ) );
			saveDict.Merge( true, engine_sound.ToGDEDict( engine_soundKey ) );
			return saveDict;
		}

		/// <summary>
		/// Vehicle has no custom-item fields to rebuild, so there is nothing to do.
		/// </summary>
		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// _key is set first because the fallback path and the later saved-data pass both read it.
		/// A null dictionary skips straight to the saved values, so the fields then keep whatever
		/// they held before as defaults.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// Out parameters are always assigned, so each call overwrites its field even when the
			// key is absent. In that case the field gets whatever the helper assigns.
			dict.TryGetBool( initialKey, out _initial );
			dict.TryGetInt( typeKey, out _type );
			dict.TryGetString( brandKey, out _brand );
			dict.TryGetString( nameKey, out _name );
			dict.TryGetInt( icon_indexKey, out _icon_index );
			dict.TryGetInt( rarityKey, out _rarity );
			dict.TryGetInt( priceKey, out _price );
			dict.TryGetInt( retal_priceKey, out _retal_price );
			dict.TryGetBool( can_pickKey, out _can_pick );
			dict.TryGetInt( ability_1_keyKey, out _ability_1_key );
			dict.TryGetFloat( ability_1_valueKey, out _ability_1_value );
			dict.TryGetInt( skill_icon_indexKey, out _skill_icon_index );
			dict.TryGetFloat( max_speedKey, out _max_speed );
			dict.TryGetFloat( low_speed_steer_angleKey, out _low_speed_steer_angle );
			dict.TryGetFloat( high_speed_steer_angleKey, out _high_speed_steer_angle );
			dict.TryGetFloat( angular_dragKey, out _angular_drag );
			dict.TryGetInt( skid_markKey, out _skid_mark );
			dict.TryGetString( engine_soundKey, out _engine_sound );
			// Running last gives saved values priority. The dictionary values just read serve only
			// as fallbacks for keys that have nothing saved.
			LoadFromSavedData( dataKey);
		}

		/// <summary>
		/// Each getter receives the field's current value as its default. A key with no saved value
		/// therefore keeps what the dictionary or an earlier load put there.
		/// </summary>
		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_initial = GDEDataManager.GetBool(_key, initialKey, _initial);
			_type = GDEDataManager.GetInt(_key, typeKey, _type);
			_brand = GDEDataManager.GetString(_key, brandKey, _brand);
			_name = GDEDataManager.GetString(_key, nameKey, _name);
			_icon_index = GDEDataManager.GetInt(_key, icon_indexKey, _icon_index);
			_rarity = GDEDataManager.GetInt(_key, rarityKey, _rarity);
			_price = GDEDataManager.GetInt(_key, priceKey, _price);
			_retal_price = GDEDataManager.GetInt(_key, retal_priceKey, _retal_price);
			_can_pick = GDEDataManager.GetBool(_key, can_pickKey, _can_pick);
			_ability_1_key = GDEDataManager.GetInt(_key, ability_1_keyKey, _ability_1_key);
			_ability_1_value = GDEDataManager.GetFloat(_key, ability_1_valueKey, _ability_1_value);
			_skill_icon_index = GDEDataManager.GetInt(_key, skill_icon_indexKey, _skill_icon_index);
			_max_speed = GDEDataManager.GetFloat(_key, max_speedKey, _max_speed);
			_low_speed_steer_angle = GDEDataManager.GetFloat(_key, low_speed_steer_angleKey, _low_speed_steer_angle);
			_high_speed_steer_angle = GDEDataManager.GetFloat(_key, high_speed_steer_angleKey, _high_speed_steer_angle);
			_angular_drag = GDEDataManager.GetFloat(_key, angular_dragKey, _angular_drag);
			_skid_mark = GDEDataManager.GetInt(_key, skid_markKey, _skid_mark);
			_engine_sound = GDEDataManager.GetString(_key, engine_soundKey, _engine_sound);
		}

		/// <summary>
		/// A fresh GUID key makes the copy a separately registered item. The initializer runs after
		/// the constructor and goes through the setters. Each setter writes to the manager under
		/// the new key only when the source value differs from the new field's default. For
		/// example, a source price of 0 is never written, while a price of 500 is.
		/// </summary>
		public GDEVehicleData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			GDEVehicleData shallowClone = new GDEVehicleData(key){
				initial = this.initial, 
				type = this.type, 
				brand = this.brand, 
				name = this.name, 
				icon_index = this.icon_index, 
				rarity = this.rarity, 
				price = this.price, 
				retal_price = this.retal_price, 
				can_pick = this.can_pick, 
				ability_1_key = this.ability_1_key, 
				ability_1_value = this.ability_1_value, 
				skill_icon_index = this.skill_icon_index, 
				max_speed = this.max_speed, 
				low_speed_steer_angle = this.low_speed_steer_angle, 
				high_speed_steer_angle = this.high_speed_steer_angle, 
				angular_drag = this.angular_drag, 
				skid_mark = this.skid_mark, 
				engine_sound = this.engine_sound 
			};
			return shallowClone;
		}

		/// <summary>
		/// Every field is a value type or an immutable string, so a shallow copy already shares no
		/// mutable state with the source.
		/// </summary>
		public GDEVehicleData DeepClone()
		{
			GDEVehicleData deepClone = ShallowClone();
			return deepClone;
		}

		/// <summary>
		/// Each Reset method restores one key to its default in the manager, then fetches the
		/// item's dictionary and rereads that single field from it. The reset has to come first, or
		/// the reread would return the old value. The field is assigned directly, so no setter
		/// writes the value back.
		/// </summary>
		public void Reset_initial()
		{
			GDEDataManager.ResetToDefault( _key, initialKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( initialKey, out _initial );
		}

		/// <summary>
		/// This and the following resets repeat that pattern, each with its own key and with the
		/// TryGet call matching the field's type.
		/// </summary>
		public void Reset_type()
		{
			GDEDataManager.ResetToDefault( _key, typeKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( typeKey, out _type );
		}

		public void Reset_brand()
		{
			GDEDataManager.ResetToDefault( _key, brandKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( brandKey, out _brand );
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

		public void Reset_rarity()
		{
			GDEDataManager.ResetToDefault( _key, rarityKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( rarityKey, out _rarity );
		}

		public void Reset_price()
		{
			GDEDataManager.ResetToDefault( _key, priceKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( priceKey, out _price );
		}

		public void Reset_retal_price()
		{
			GDEDataManager.ResetToDefault( _key, retal_priceKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( retal_priceKey, out _retal_price );
		}

		public void Reset_can_pick()
		{
			GDEDataManager.ResetToDefault( _key, can_pickKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( can_pickKey, out _can_pick );
		}

		/// <summary>
		/// This reset covers the integer key. The float value beside it has its own reset.
		/// </summary>
		public void Reset_ability_1_key()
		{
			GDEDataManager.ResetToDefault( _key, ability_1_keyKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( ability_1_keyKey, out _ability_1_key );
		}

		public void Reset_ability_1_value()
		{
			GDEDataManager.ResetToDefault( _key, ability_1_valueKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( ability_1_valueKey, out _ability_1_value );
		}

		public void Reset_skill_icon_index()
		{
			GDEDataManager.ResetToDefault( _key, skill_icon_indexKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( skill_icon_indexKey, out _skill_icon_index );
		}

		public void Reset_max_speed()
		{
			GDEDataManager.ResetToDefault( _key, max_speedKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( max_speedKey, out _max_speed );
		}

		/// <summary>
		/// The low-speed and high-speed steer angles are separate keys, each with its own reset.
		/// </summary>
		public void Reset_low_speed_steer_angle()
		{
			GDEDataManager.ResetToDefault( _key, low_speed_steer_angleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( low_speed_steer_angleKey, out _low_speed_steer_angle );
		}

		public void Reset_high_speed_steer_angle()
		{
			GDEDataManager.ResetToDefault( _key, high_speed_steer_angleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( high_speed_steer_angleKey, out _high_speed_steer_angle );
		}

		public void Reset_angular_drag()
		{
			GDEDataManager.ResetToDefault( _key, angular_dragKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetFloat( angular_dragKey, out _angular_drag );
		}

		public void Reset_skid_mark()
		{
			GDEDataManager.ResetToDefault( _key, skid_markKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( skid_markKey, out _skid_mark );
		}

		/// <summary>
		/// This is the last single-field reset. ResetAll below covers every key at once.
		/// </summary>
		public void Reset_engine_sound()
		{
			GDEDataManager.ResetToDefault( _key, engine_soundKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( engine_soundKey, out _engine_sound );
		}

		/// <summary>
		/// Restores every key to its default in the manager, then reloads the whole record.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, initialKey );
			GDEDataManager.ResetToDefault( _key, typeKey );
			GDEDataManager.ResetToDefault( _key, brandKey );
			GDEDataManager.ResetToDefault( _key, nameKey );
			GDEDataManager.ResetToDefault( _key, icon_indexKey );
			GDEDataManager.ResetToDefault( _key, rarityKey );
			GDEDataManager.ResetToDefault( _key, priceKey );
			GDEDataManager.ResetToDefault( _key, retal_priceKey );
			GDEDataManager.ResetToDefault( _key, can_pickKey );
			GDEDataManager.ResetToDefault( _key, ability_1_keyKey );
			GDEDataManager.ResetToDefault( _key, ability_1_valueKey );
			GDEDataManager.ResetToDefault( _key, skill_icon_indexKey );
			GDEDataManager.ResetToDefault( _key, max_speedKey );
			GDEDataManager.ResetToDefault( _key, low_speed_steer_angleKey );
			GDEDataManager.ResetToDefault( _key, high_speed_steer_angleKey );
			GDEDataManager.ResetToDefault( _key, angular_dragKey );
			GDEDataManager.ResetToDefault( _key, skid_markKey );
			GDEDataManager.ResetToDefault( _key, engine_soundKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			// The reload goes through LoadFromDict, so saved values are reread after the
			// dictionary. If Get yields null, it takes the saved-data-only path instead.
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
