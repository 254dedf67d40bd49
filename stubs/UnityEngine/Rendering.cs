// Stand-in for UnityEngine's rendering data: sprites, materials, meshes, renderers, canvases, quality, gizmos, projection.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum LightProbeUsage { Off, BlendProbes }
}

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }

    public class Mesh : Object
    {
        Vector3[] _normals = new Vector3[0];

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];

        // Each vertex's normal: the sum of its triangles' face normals, normalized.
        public void RecalculateNormals()
        {
            _normals = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 n = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                _normals[a] += n; _normals[b] += n; _normals[c] += n;
            }
            for (int i = 0; i < _normals.Length; i++) _normals[i] = _normals[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        Material[] _materials = { new Material() };

        // Like Unity's, the array handed out is a copy: changes show only once it is assigned back.
        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Rendering.LightProbeUsage lightProbeUsage = Rendering.LightProbeUsage.BlendProbes;
        public bool receiveShadows = true;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    // The game's three levels: 0 low, 1 mid, 2 high.
    public static class QualitySettings
    {
        static int _level = 2;

        public static int GetQualityLevel() { return _level; }
        public static void SetQualityLevel(int index) { _level = Mathf.Clamp(index, 0, 2); }
    }

    // Editor drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Screen-space conversions for a 1280x720 screen; a null camera maps world x, y to the screen as they are.
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 v = cam.WorldToViewportPoint(worldPoint);
            return new Vector2(v.x * Camera.ScreenWidth, v.y * Camera.ScreenHeight);
        }

        // With no camera (an overlay canvas) the rectangle lies in screen space, so the point maps straight in.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
    }
}
