/*
 * Immediate-mode GUI helpers for indented labels and toggles and for flat-colour textures. The
 * layout calls only work inside OnGUI.
 */
using UnityEngine;

/// <summary>
/// GUI-based helper methods.
/// </summary>
public static class GUIExt
{
    /// <summary>
    /// Creates a text label with an indent.
    /// </summary>
    public static void IndentLabel(string label, int indentWidth = 20)
    {
        GUILayout.BeginHorizontal();
        // Indent
        GUILayout.Space(indentWidth);

        GUILayout.Label(label);
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Creates a toggle with an indent.
    /// </summary>
    public static bool IndentToggle(bool value, string label, int indentWidth = 20) 
    {
        bool newValue = false;
        
        GUILayout.BeginHorizontal();
        // Indent
        GUILayout.Space(indentWidth);

        // The toggle's current state is returned; callers must store it, or the click is lost next
        // frame.
        newValue = GUILayout.Toggle(value, label);
        GUILayout.EndHorizontal();

        return newValue;
    }

    public static Texture2D CreateTexture(Color color, int width, int height)
    {
        // Fills every pixel one by one. Apply then uploads the result, without which the GPU copy
        // would not show the new colour.
        Texture2D texture = new Texture2D(width, height);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                texture.SetPixel(x, y, color);
            }
        }

        texture.Apply();

        return texture;
    }

    public static Texture2D CreateSmallTexture(Color color)
    {
        // Sizes the texture to match Unity's built-in white texture.
        return CreateTexture(color, Texture2D.whiteTexture.width, Texture2D.whiteTexture.height);
    }

    public static void DrawColoredTexture(Rect rect, Color color) 
    {
        // GUI.color is restored afterwards so later GUI calls are not tinted.
        Color oldColor = GUI.color;
        GUI.color = color;
        GUI.DrawTexture(rect, Texture2D.whiteTexture);
        GUI.color = oldColor;
    }
}
