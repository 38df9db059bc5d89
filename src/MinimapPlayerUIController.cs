/*
 * Shows one player as a point on the minimap. Setup picks the point sprite by comparing the player
 * with the local player and their teams. When given a non-zero velocity, the point keeps moving by
 * itself every frame until the next Setup call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinimapPlayerUIController : CachedMonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    protected Image bgImage = null;

    [SerializeField]
    protected Sprite playerPointSprite = null;

    [SerializeField]
    protected Sprite friendPointSprite = null;

    [SerializeField]
    protected Sprite enemyPointSprite = null;
    #endregion

    #region Private Vars
    private PlayerMinimapData playerMinimapData = null;

    private Coroutine movingCoroutine = null;
    #endregion

    #region State
    public PlayerMinimapData PlayerMinimapData
    {
        get { return playerMinimapData; }
    }
    #endregion

    #region Methods
    public void Setup(PlayerMinimapData playerMinimapData, Vector2 relativeVel)
    {
        this.playerMinimapData = playerMinimapData;

        int localTeamId = GameLogic.Instance.UsersManager.GetUserTeamId(GameLogic.Instance.LocalPlayer.UserId);
        int playerTeamId = GameLogic.Instance.UsersManager.GetUserTeamId(playerMinimapData.userId);

        // The local-player check comes first, so the player's own point never uses the friend
        // sprite even though it shares the local team.
        if (playerMinimapData.userId == GameLogic.Instance.LocalPlayer.UserId)
        {
            bgImage.sprite = playerPointSprite;
        }
        else
        {
            if (playerTeamId == localTeamId)
            {
                bgImage.sprite = friendPointSprite;
            }
            else
            {
                bgImage.sprite = enemyPointSprite;
            }
        }

        bgImage.SetNativeSize();

        // Any earlier drift is stopped, so repeated Setup calls never stack movement.
        if (movingCoroutine != null)
        {
            StopCoroutine(movingCoroutine);
        }

        // Unity cannot start a coroutine on an inactive object, hence the activeInHierarchy check;
        // a zero velocity leaves the point still.
        if (relativeVel.sqrMagnitude > 0f && CachedGameObject.activeInHierarchy)
        {
            movingCoroutine = StartCoroutine(MovingCoroutine(relativeVel));
        }
    }

    private IEnumerator MovingCoroutine(Vector2 relativeVel)
    {
        while (true)
        {
            yield return null;

            // Displacement scales with frame time: with relativeVel (50, 0) and a 0.02 s frame,
            // the point moves 1 unit right in local space.
            CachedTransform.localPosition += (Vector3)(relativeVel * Time.deltaTime);
        }
    }
    #endregion
}
