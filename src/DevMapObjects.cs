/*
 * Draws immediate-mode GUI buttons that toggle scene visibility for a few object categories. The
 * caller's dictionary holds each category's on/off state. A click flips that entry, then applies
 * the new value to the scene. Terrain and obstacles are matched by their export tag and their
 * objects deactivated. Characters stay active while their mesh renderers are switched. UI either
 * disables the current screen's labels and sprites or deactivates the screen object itself.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DevMapObjects
{
    /// <summary>
    /// This nested enum is separate from global::EObjectType, which tags BaseExportData. Effects
    /// has no case in the switch, so toggling it flips the stored state with no scene change.
    /// </summary>
    public enum EObjectType
    {
        Terrain,
        Obstacles,
        Characters,
        Effects,
        UI,
        UI_transform,
    }

    /// <summary>
    /// The dictionary must already hold a key for type, or the indexer throws KeyNotFoundException.
    /// GUILayout.Button returns true only on the GUI pass that registers the click.
    /// </summary>
    static public void DrawButton(EObjectType type, ref Dictionary<EObjectType, bool> dictionary)
    {
        bool isEnabled = dictionary[type];

        if (GUILayout.Button(GetButtonName(type, isEnabled)))
        {
            // The stored flag and the scene change both use the new value !isEnabled.
            dictionary[type] = !isEnabled;
            SetMapObjectsVisibility(type, !isEnabled);
        }
    }

    /// <summary>
    /// For example, isEnabled true with Terrain gives "Disable Terrain", naming the action the
    /// click performs.
    /// </summary>
    private static string GetButtonName(EObjectType type, bool isEnabled)
    {
        string btnName = isEnabled ? "Disable" : "Enable";
        return btnName + " " + type.ToString();
    }

    private static void SetMapObjectsVisibility(EObjectType type, bool isEnable)
    {
        Transform mapObjectsGroup = GameLogic.Instance.worldController.mapObjectsGroupTransform;

        switch (type)
        {
            case EObjectType.Terrain:
                // Passing true includes inactive objects, so terrain deactivated by an earlier
                // toggle is found again when re-enabling.
                var terrain = mapObjectsGroup.GetComponentsInChildren<BaseExportData>(true);
                SetVisibility(terrain, global::EObjectType.Terrain, isEnable);
                break;
            case EObjectType.Obstacles:
                var obstacles = mapObjectsGroup.GetComponentsInChildren<BaseExportData>(true);
                SetVisibility(obstacles, global::EObjectType.Obstacles, isEnable);
                break;
            case EObjectType.Characters:
                // These searches skip inactive objects, which is enough here because characters
                // are never deactivated, only their renderers.
                var localChars = mapObjectsGroup.GetComponentsInChildren<LocalPlayerController>();
                var networkChars = mapObjectsGroup.GetComponentsInChildren<NetworkPlayerController>();

                foreach (var pc in localChars)
                {
                    SetMeshRendererVisibility(pc.transform, isEnable);
                }

                foreach (var pc in networkChars)
                {
                    SetMeshRendererVisibility(pc.transform, isEnable);
                }
                break;
            case EObjectType.UI:
                string screenName = ScreensManager.Instance.CurrentScreenName;
                // The screen is looked up by its name; if nothing is found, the click changes the
                // stored flag only.
                GameObject currentScreen = GameObject.Find(screenName);
                if (currentScreen)
                {
                    SetNGUIElementsVisibility(currentScreen.transform, isEnable);
                }
                break;
            case EObjectType.UI_transform:
                screenName = ScreensManager.Instance.CurrentScreenName;
                currentScreen = GameObject.Find(screenName);
                if (currentScreen)
                {
                    currentScreen.SetActive(isEnable);
                }
                break;
            default: break;
        }
    }

    private static void SetVisibility(BaseExportData[] objects, global::EObjectType type, bool isEnable)
    {
        foreach (var obj in objects)
        {
            if (obj.objectType == type)
                obj.gameObject.SetActive(isEnable);
        }
    }

    private static void SetMeshRendererVisibility(Transform parent, bool isEnable)
    {
        // GetComponentsInChildren also returns renderers on the parent itself.
        var children = parent.GetComponentsInChildren<MeshRenderer>();

        for (int i = 0; i < children.Length; ++i)
        {
            children[i].enabled = isEnable;
        }

        var skinMeshChildren = parent.GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < skinMeshChildren.Length; ++i)
        {
            skinMeshChildren[i].enabled = isEnable;
        }
    }

    /// <summary>
    /// Only the label and sprite components are toggled, so their GameObjects and scripts stay
    /// active.
    /// </summary>
    private static void SetNGUIElementsVisibility(Transform parent, bool isEnable)
    {
        var labels = parent.GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.enabled = isEnable;
        }

        var sprites = parent.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites)
        {
            sprite.enabled = isEnable;
        }
    }

    private static void SetNGUITransformsVisibility(Transform parent, bool isEnable)
    {
        var labels = parent.GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.gameObject.SetActive(isEnable);
        }

        var sprites = parent.GetComponentsInChildren<UISprite>();
        foreach (var sprite in sprites)
        {
            sprite.gameObject.SetActive(isEnable);
        }
    }
}
