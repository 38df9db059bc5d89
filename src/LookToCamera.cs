/*
 * On each enable, waits one frame and then turns the object once: toward the game camera if it
 * sits in the central 80% of the viewport, otherwise looking straight up.
 */
using System.Collections;
using UnityEngine;

public class LookToCamera : CachedMonoBehaviour
{
    private Coroutine lookCoroutine;

    private void OnEnable()
    {
        cachedTransform = transform;
        // Stops a previous run so only one look coroutine is active.
        if (lookCoroutine != null)
        {
            StopCoroutine(lookCoroutine);
        }
        lookCoroutine = StartCoroutine(LookCoroutine());
    }

    private IEnumerator LookCoroutine()
    {
        yield return null;
        var viewPos = GameLogic.Instance.GameCameraController.mCamera.WorldToViewportPoint(cachedTransform.position);
        if (viewPos.x >= 0.1f && viewPos.x < 0.9f && viewPos.y >= 0.1f && viewPos.y < 0.9f)
        {
            cachedTransform.LookAt(GameLogic.Instance.GameCameraController.transform);
        }
        else
        {
            cachedTransform.LookAt(cachedTransform.position + Vector3.up);
        }
    }
}
