/*
 * Plain data classes that describe world objects by prefab and transform. A general object model
 * has vehicle and trap variants that add a movable flag and a data key. A citizen model adds
 * walking settings, and a group model carries the same settings as CitizenGroupController fields
 * together with its list of citizens. Only the group model creates a collection, an empty citizen
 * list, in its constructor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
    namespace ObjectModel
    {
        public class WorldObjectModel
        {
            public string PrefabName
            {
                set;
                get;
            }

            public string PrefabPath
            {
                set;
                get;
            }

            public Vector3 Position
            {
                set;
                get;
            }

            public Quaternion Rotation
            {
                set;
                get;
            }

            public Vector3 Scale
            {
                set;
                get;
            }
        }

		/// <summary>
		/// Not derived from WorldObjectModel, so it has no prefab path; it only repeats the name
		/// and transform properties.
		/// </summary>
		public class CitizenModel
		{
			public bool CanWalk;
			public float WalkRadius;

			public string PrefabName
			{
				set;
				get;
			}
			
			public Vector3 Position
			{
				set;
				get;
			}
			
			public Quaternion Rotation
			{
				set;
				get;
			}

			public Vector3 Scale
			{
				set;
				get;
			}
		}

		public class VehicleModel : WorldObjectModel
		{
			public bool Movable
			{
				set;
				get;
			}
		}

		public class TrapModel : WorldObjectModel
		{
			public string DataKey
			{
				set;
				get;
			}
		}

		public class CitizenGroupModel
		{
			public string Name;
			public CitizenGroupController.ECitizenType CitizenType;
			public CitizenGroupController.AreaType CitizenAreaType;

			public float CitizenRadius;
			public float CitizenXSize;
			public float CitizenZSize;
			public float CitizenCapacity;

			public Vector3 Position
			{
				set;
				get;
			}

			public List<CitizenModel> Citizens;

			public CitizenGroupModel()
			{
				Citizens = new List<CitizenModel>();
			}
		}
    }
}
