// Stand-in for UnityEngine.GUILayout, GUIStyle, GUIText, GUITexture, TextMesh, Gizmos and Light: keep the values set on them and draw nothing.
namespace UnityEngine
{
    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        Material _material;
        public Material material { get => _material ??= new Material((Shader)null) { name = "Font Material" }; set => _material = value; }
    }

    public class GUITexture : Behaviour { }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Light : Behaviour { }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        /// <summary>
        /// Every draw call here has an empty body and draws nothing, unlike Unity, which renders
        /// gizmos in the Scene view.
        /// </summary>
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
