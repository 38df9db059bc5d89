/*
 * Asset holding one sprite reference, creatable from the editor's UGUI/Sprites menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpriteDataLink", menuName = "UGUI/Sprites/SpriteLink", order = 1)]
public class SpriteDataLink : ScriptableObject
{
    #region Public data

    public Sprite sprite;

    #endregion
}
