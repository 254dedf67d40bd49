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

		public override Dictionary<string, object> SaveToDict()
		{
			Dictionary<string, object> saveDict = new Dictionary<string, object> ();
			saveDict.Add("_gdeSchema", "HostileCitizen");
			return saveDict;
		}

		public override void UpdateCustomItems( bool rebuildKeyList ) {}

		public override void LoadFromDict( string dataKey, Dictionary<string, object> dict ) {
			_key = dataKey;
			LoadFromSavedData( dataKey );
		}

		public override void LoadFromSavedData( string dataKey )
		{
			_key = dataKey;
		}
	}
}
