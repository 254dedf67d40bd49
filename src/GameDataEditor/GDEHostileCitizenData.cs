/*
 * Holds one 'HostileCitizen' record (health, reward and crime_score, all ints) and mirrors it in
 * GDEDataManager under the key registered by the constructor. Setters write changed values to the
 * manager. LoadFromDict reads a dictionary, then LoadFromSavedData re-reads each field from the
 * manager. SaveToDict builds a dictionary tagged "HostileCitizen".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

namespace GameDataEditor
{
	//
	// Class representation of 'HostileCitizen'
	//
	public class GDEHostileCitizenData : IGDEData
	{
		public GDEHostileCitizenData( string key ) : base(key) { 
			GDEDataManager.RegisterItem( this.SchemaName(), key );
		}

		#region INTERNAL

		private static string healthKey = "health";
		private static string rewardKey = "reward";
		private static string crime_scoreKey = "crime_score";
		private int _health;
		private int _reward;
		private int _crime_score;

		public int health
		{
			get { return _health; }
			// Only a changed value reaches SetInt, so assigning the current health again writes
			// nothing. reward and crime_score work the same way.
			set { if(_health != value) { _health = value; GDEDataManager.SetInt( _key, healthKey, _health ); } }
		}

		public int reward
		{
			get { return _reward; }
			set { if(_reward != value) { _reward = value; GDEDataManager.SetInt( _key, rewardKey, _reward ); } }
		}

		public int crime_score
		{
			get { return _crime_score; }
			set { if(_crime_score != value) { _crime_score = value; GDEDataManager.SetInt( _key, crime_scoreKey, _crime_score ); } }
		}

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "HostileCitizen");
			saveDict.Merge( true, health.ToGDEDict( healthKey ) );
			saveDict.Merge( true, reward.ToGDEDict( rewardKey ) );
			saveDict.Merge( true, crime_score.ToGDEDict( crime_scoreKey ) );
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			if(dict == null) {
				LoadFromSavedData( dataKey );
				return;
			}
			// The out arguments overwrite all three fields even when a key is missing from dict.
			// LoadFromSavedData then runs starting from these values.
			dict.TryGetInt( healthKey, out _health );
			dict.TryGetInt( rewardKey, out _reward );
			dict.TryGetInt( crime_scoreKey, out _crime_score );
			LoadFromSavedData( dataKey);
		}

		public override void LoadFromSavedData( string dataKey )
		{
			// Each field's current value is passed in with its key, and the returned value
			// replaces the field.
			_key = dataKey;
			_health = GDEDataManager.GetInt(_key, healthKey, _health);
			_reward = GDEDataManager.GetInt(_key, rewardKey, _reward);
			_crime_score = GDEDataManager.GetInt(_key, crime_scoreKey, _crime_score);
		}
		#endregion //INTERNAL
	}
}
