// Stand-in for A* Pathfinding Project: a Seeker whose paths lead straight from start to target.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();

        /// <summary>The path is found at once, so there is nothing to wait for.</summary>
        public IEnumerator WaitForPath()
        {
            yield break;
        }
    }

    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            Path p = new Path();
            p.vectorPath.Add(start);
            p.vectorPath.Add(end);
            if (callback != null)
                callback(p);
            return p;
        }
    }
}
