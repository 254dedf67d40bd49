// Stand-in for the Vectrosity line-drawing plugin: VectorObject2D and the VectorLine it draws, as data holders.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        Vector2[] _drawn = new Vector2[0];

        public List<Vector2> points2 = new List<Vector2>();

        // Nothing is drawn; the points are kept as they were at the last Draw.
        public void Draw() { _drawn = points2.ToArray(); }
    }

    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine { get; set; } = new VectorLine();
    }
}
