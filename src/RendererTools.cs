/*
 * Pushes fake-shadow settings into each material whose shader name contains "FakeShadow" across a
 * set of renderers. Shader property IDs are looked up once in static fields, and HideFakeShadow
 * reuses the same walk with the floor at -1000 and a zero offset.
 */
using System;
using UnityEngine;

public static class RendererTools
{ 
    private static readonly int shadowFloorYIndex = Shader.PropertyToID("_ShadowFloorY");
    private static readonly int shadowDirXIndex = Shader.PropertyToID("_ShadowDirX");
    private static readonly int shadowDirZIndex = Shader.PropertyToID("_ShadowDirZ");

    public static void ShowFakeShadow(float shadowFloorY, Vector2 shadowOffset, Renderer[] renderers)
    {
        for (int i = 0, l = renderers.Length; i < l; i++)
        {
            if (renderers[i] && renderers[i].materials != null)
            {
                for (int j = 0, m = renderers[i].materials.Length; j < m; j++)
                {
                    if (renderers[i].materials[j] && renderers[i].materials[j].shader.name.Contains("FakeShadow"))
                    {
                        renderers[i].materials[j].SetFloat(shadowFloorYIndex, shadowFloorY);
                        // The 2D offset's x and y feed the shadow's X and Z directions.
                        renderers[i].materials[j].SetFloat(shadowDirXIndex, shadowOffset.x);
                        renderers[i].materials[j].SetFloat(shadowDirZIndex, shadowOffset.y);
                        // The "Always" pass is turned off on devices that OSInfo flags as weak and
                        // on elsewhere, including when hiding.
                        if (OSInfo.IsCurrentDeviceWeak)
                        {
                            renderers[i].materials[j].SetShaderPassEnabled("Always", false);
                        }else
                        {
                            renderers[i].materials[j].SetShaderPassEnabled("Always", true);
                        }
                    }
                }
            }
        }
    }

    public static void HideFakeShadow(Renderer[] renderers)
    {
        ShowFakeShadow(-1000, Vector2.zero, renderers);
    }
}
