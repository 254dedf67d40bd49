/*
 * Wraps one 'Achievement' record, named by a string key, as typed fields kept in step with
 * GDEDataManager. Setters write through to the manager only on change. LoadFromDict fills fields
 * from a raw dictionary, then LoadFromSavedData reads them again from the manager. SaveToDict
 * flattens the fields into a dictionary. Reset methods restore defaults in the manager and reread
 * fields, and the clones get a fresh GUID key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'Achievement'
	//
	public class GDEAchievementData : IGDEData
	{
		/// <summary>
		/// Registers the key under this object's schema name as soon as it is built, so clones are
		/// registered too.
		/// </summary>
		public GDEAchievementData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		/// <summary>
		/// These names key both the manager calls and the saved dictionary, so renaming one changes
		/// which stored value a property uses.
		/// </summary>
		private static string incrementalKey = "incremental";
		private static string complete_countKey = "complete_count";
		private static string id_googleKey = "id_google";
		private static string id_appleKey = "id_apple";
		private bool _incremental;
		private int _complete_count;
		private string _id_google;
		private string _id_apple;

		public bool incremental
		{
			get { return _incremental; }
			// The comparison means setting false when the field is already false makes no SetBool
			// call.
			set { if(_incremental != value) { _incremental = value; GDEDataManager.SetBool( _key, incrementalKey, _incremental ); } }
		}

		public int complete_count
		{
			get { return _complete_count; }
			set { if(_complete_count != value) { _complete_count = value; GDEDataManager.SetInt( _key, complete_countKey, _complete_count ); } }
		}

		public string id_google
		{
			get { return _id_google; }
			set { if(_id_google != value) { _id_google = value; GDEDataManager.SetString( _key, id_googleKey, _id_google ); } }
		}

		public string id_apple
		{
			get { return _id_apple; }
			set { if(_id_apple != value) { _id_apple = value; GDEDataManager.SetString( _key, id_appleKey, _id_apple ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			// Tags the dictionary with its schema before one entry per field is merged in.
			saveDict.Add("_gdeSchema", "Achievement");
			saveDict.Merge( true, incremental.ToGDEDict( incrementalKey ) );
			saveDict.Merge( true, complete_count.ToGDEDict( complete_countKey ) );
			saveDict.Merge( true, id_google.ToGDEDict( id_googleKey ) );
			saveDict.Merge( true, id_apple.ToGDEDict( id_appleKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		/// <summary>
		/// A null dictionary goes straight to the manager's values. Otherwise dictionary values are
		/// read first and then passed as the third argument of each Get call in LoadFromSavedData.
		/// </summary>
		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			dict.TryGetBool( incrementalKey, out _incremental );
			dict.TryGetInt( complete_countKey, out _complete_count );
			dict.TryGetString( id_googleKey, out _id_google );
			dict.TryGetString( id_appleKey, out _id_apple );
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
			_incremental = GDEDataManager.GetBool(_key, incrementalKey, _incremental);
			_complete_count = GDEDataManager.GetInt(_key, complete_countKey, _complete_count);
			_id_google = GDEDataManager.GetString(_key, id_googleKey, _id_google);
			_id_apple = GDEDataManager.GetString(_key, id_appleKey, _id_apple);
		}

		/// <summary>
		/// Fields are copied through the setters after the constructor registers the new key. Only
		/// values differing from a fresh object's false, 0 and null reach the manager; a
		/// complete_count of 0 is not written.
		/// </summary>
		public GDEAchievementData ShallowClone()
		{
			string key = Guid.NewGuid().ToString();
			GDEAchievementData shallowClone = new GDEAchievementData(key){
				incremental = this.incremental, 
				complete_count = this.complete_count, 
				id_google = this.id_google, 
				id_apple = this.id_apple 
			};
			return shallowClone;
		}

		/// <summary>
		/// Gives the same result as ShallowClone, since bool, int and string fields hold nothing
		/// nested.
		/// </summary>
		public GDEAchievementData DeepClone()
		{
			GDEAchievementData deepClone = ShallowClone();
			return deepClone;
		}

		public void Reset_incremental()
		{
			// The default must be restored before the dictionary is fetched. The field is set
			// directly, so no SetBool follows.
			GDEDataManager.ResetToDefault( _key, incrementalKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetBool( incrementalKey, out _incremental );
		}

		public void Reset_complete_count()
		{
			GDEDataManager.ResetToDefault( _key, complete_countKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetInt( complete_countKey, out _complete_count );
		}

		public void Reset_id_google()
		{
			GDEDataManager.ResetToDefault( _key, id_googleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( id_googleKey, out _id_google );
		}

		public void Reset_id_apple()
		{
			GDEDataManager.ResetToDefault( _key, id_appleKey );
			Dictionary<string, object> defaultDict;
			GDEDataManager.Get( _key, out defaultDict );
			defaultDict.TryGetString( id_appleKey, out _id_apple );
		}

		/// <summary>
		/// After all four keys are reset, LoadFromDict rereads every field; if Get yields null, it
		/// falls back to LoadFromSavedData.
		/// </summary>
		public void ResetAll()
		{
			GDEDataManager.ResetToDefault( _key, id_googleKey );
			GDEDataManager.ResetToDefault( _key, id_appleKey );
			GDEDataManager.ResetToDefault( _key, incrementalKey );
			GDEDataManager.ResetToDefault( _key, complete_countKey );
			Dictionary<string, object> original;
			GDEDataManager.Get ( _key, out original );
			LoadFromDict(_key,  original);
		}
		#endregion //INTERNAL
	}
}
