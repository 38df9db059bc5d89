/*
 * Holds a fake shadow offset set in the inspector and exposes it read-only through
 * FakeShadowOffset.
 */
using UnityEngine;

public class TerrainController : GameWorldObjectController, IMmo, IUpdated, IMonobehaviour
{
    #region Inspector

    [SerializeField]
    protected Vector2 fakeShadowOffset;

    #endregion

    public Vector2 FakeShadowOffset
    {
        get
        {
            return fakeShadowOffset;
        }
    }
}
