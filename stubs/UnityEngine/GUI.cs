// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout), used by debug panels: nothing is drawn, no
// control is ever clicked, and a toggle keeps the value it is given; GUI.color is kept.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Space(float pixels) { }
        public static void Label(string text) { }
        public static bool Button(string text) => false;
        public static bool Toggle(bool value, string text) => value;
    }
}
