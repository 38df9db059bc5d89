/*
 * Plays a flying-money particle effect toward the top bar's soft or hard money counter, and
 * animates a hole in a shadow image's material around that counter. ShowMoneyFlyAnimation starts
 * one coroutine through CoroutineExecuter and replaces any that is already running. That coroutine
 * may start a second one that opens the hole, and later closes the hole itself. Both share the
 * static coroutine handles, the prefab cache and the effect pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationUITools
{
    /// <summary>
    /// Set false when a fly animation is requested, and true again by HideMoneyFlyingIcons or 0.5
    /// seconds after the particles start.
    /// </summary>
    public static bool animationShown = true;
    /// <summary>
    /// Prefabs keyed by Resources path, so each path goes through Resources.Load once and is read
    /// from here afterward.
    /// </summary>
    private static Dictionary<string, GameObject> fxPrefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// Effect instances keyed by prefab path: popped for each animation and pushed back once the
    /// effect has had time to finish.
    /// </summary>
    private static AddressableGameObjectsPool<ParticlesTarget> fxPool = new AddressableGameObjectsPool<ParticlesTarget>();


    private static Coroutine showMoneyFlyAnimationCoroutine;
    /// <summary>
    /// Marks the animation as done and stops the fly coroutine if one is running; the hole-opening
    /// coroutine is not stopped here.
    /// </summary>
    public static void HideMoneyFlyingIcons()
    {
        animationShown = true;
        
        if (showMoneyFlyAnimationCoroutine != null)
        {
            CoroutineExecuter.Stop(ref showMoneyFlyAnimationCoroutine);
        }
    }
    
    /// <summary>
    /// The delay is waited inside the coroutine before any sound or effect. A null shadowImage
    /// means no hole animation runs.
    /// </summary>
    public static void ShowMoneyFlyAnimation(IEntityItem moneyEntityItem, RectTransform parentForMoneyFly, Camera mCamera, Image shadowImage = null, float delay = 0f)
    {
        animationShown = false;
        
        if (showMoneyFlyAnimationCoroutine != null)
        {
            CoroutineExecuter.Stop(ref showMoneyFlyAnimationCoroutine);
        }
        showMoneyFlyAnimationCoroutine = CoroutineExecuter.Execute(ShowMoneyFlyAnimationCoroutine(moneyEntityItem, parentForMoneyFly, mCamera, shadowImage, delay));
    }

    private static IEnumerator ShowMoneyFlyAnimationCoroutine(IEntityItem moneyEntityItem, RectTransform parentForMoneyFly, Camera mCamera, Image shadowImage, float delay)
    {
        // Only Money entities with a live camera animate; anything else ends the coroutine at
        // once.
        if (moneyEntityItem.GetEntityType() == EEntityType.Money && mCamera)
        {
            yield return new WaitForSeconds(delay);

            AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_CardWithMoney_Show);
            
            // The entity subtype is read as the money type. SoftMoney flies to the soft counter
            // and every other type flies to the hard counter.
            EMoneyType moneyType = (EMoneyType) moneyEntityItem.GetEntitySubtype();
            string prefabPath = ResourcesStrings.GetMoneyFlyFXPrefabPath(moneyType);
            GameObject prefabParticlesTarget;
            
            if (fxPrefabs.ContainsKey(prefabPath))
            {
                prefabParticlesTarget = fxPrefabs[prefabPath];
            }
            else
            {
                prefabParticlesTarget = Resources.Load<GameObject>(prefabPath);
                fxPrefabs[prefabPath] = prefabParticlesTarget;
            }
            
            // The pooled instance is placed at the origin under parentForMoneyFly and reset to the
            // prefab's scale and rotation each time it is popped.
            ParticlesTarget newParticlesTarget = fxPool.Pop(prefabPath, prefabParticlesTarget);
            newParticlesTarget.gameObject.SetActive(true);
            Transform newParticlesTargetTransform = newParticlesTarget.transform;
            newParticlesTargetTransform.SetParent(parentForMoneyFly);
            newParticlesTargetTransform.localPosition = VectorExtensions.vector3zero;
            newParticlesTargetTransform.localScale = prefabParticlesTarget.transform.localScale;
            newParticlesTargetTransform.localEulerAngles = prefabParticlesTarget.transform.localEulerAngles;
            
            Vector3 targetWorldPosition = moneyType == EMoneyType.SoftMoney ? TopBarUIManager.Instance.MoneyUIController.FlySoftMoneyTargetPosition : TopBarUIManager.Instance.MoneyUIController.FlyHardMoneyTargetPosition;
            newParticlesTarget.SetTarget(targetWorldPosition);
            Vector3 moneyTopBarScreenPosition = TopBarUIManager.Instance.mCamera.WorldToScreenPoint(targetWorldPosition);
            Vector3 targetLocalPosition = parentForMoneyFly.InverseTransformPoint(mCamera.ScreenToWorldPoint(moneyTopBarScreenPosition));
            targetLocalPosition.z = 0;

            if (showMoneyCounterCoroutine != null)
            {
                CoroutineExecuter.Stop(ref showMoneyCounterCoroutine);
            }
            
            if (shadowImage)
            {
                showMoneyCounterCoroutine = CoroutineExecuter.Execute(ShowMoneyCounterCoroutine(moneyType, mCamera, shadowImage));
            }
            
            // The entity count goes to the effect. The top bar total is refreshed 0.5 seconds
            // later, when animationShown turns true.
            newParticlesTarget.PlayFx(moneyEntityItem.GetEntityCount());
            
            yield return new WaitForSeconds(0.5f);
            
            TopBarUIManager.Instance.UpdateMoneyCount(true, EMoneyType.FreeMoney);
            animationShown = true;
            
            // Waits the effect's total duration plus 1.5 seconds. If the instance was destroyed
            // meanwhile, the Unity null check fails and the coroutine ends without pooling it or
            // closing the hole.
            yield return new WaitForSeconds(newParticlesTarget.FxSumDurationDelay + 1.5f);

            if (newParticlesTarget)
            {
                fxPool.Push(prefabPath, newParticlesTarget, true, true);
            }
            else
            {
                yield break;
            }
            
            // Closes the hole, the reverse of ShowMoneyCounterCoroutine: it starts at the
            // counter's full screen size and shrinks toward zero around the same center.
            if (shadowImage)
            {
                Bounds targetWorldBounds = moneyType == EMoneyType.SoftMoney ? TopBarUIManager.Instance.MoneyUIController.SoftMoneyCounter.CachedRectTransform.GetGlobalBounds() : TopBarUIManager.Instance.MoneyUIController.HardMoneyCounter.CachedRectTransform.GetGlobalBounds();
                // The world min and max corners are projected through mCamera. The Vector4 holds
                // center x, center y, width and height in screen space.
                Bounds targetScreenBounds = new Bounds();
                targetScreenBounds.min = mCamera.WorldToScreenPoint(targetWorldBounds.center - targetWorldBounds.extents);
                targetScreenBounds.max = mCamera.WorldToScreenPoint(targetWorldBounds.center + targetWorldBounds.extents);
                Vector2 targetBoundsSize = (Vector2) VectorExtensions.vector3zero;
                Vector4 targetBounds = new Vector4(targetScreenBounds.center.x, targetScreenBounds.center.y, targetBoundsSize.x, targetBoundsSize.y);

                Vector2 currentBoundsSize = (Vector2)targetScreenBounds.size;
                Vector4 currentBounds = new Vector4(targetBounds.x, targetBounds.y, currentBoundsSize.x, currentBoundsSize.y);

                float showCounterDuration = 0.5f;
                float elapsedShowCounterDuration = 0f;
                
                while (elapsedShowCounterDuration < showCounterDuration)
                {
                    shadowImage.material.SetVector("_HoleBounds", currentBounds);
                    yield return null;
                    // Each frame covers the fraction elapsed/0.5 of the remaining gap. For
                    // example, at elapsed 0.25 with 100 pixels left it moves 50, so the change
                    // speeds up toward the end.
                    currentBoundsSize = Vector2.Lerp(currentBoundsSize, targetBoundsSize, elapsedShowCounterDuration / showCounterDuration);
                    currentBounds.z = currentBoundsSize.x;
                    currentBounds.w = currentBoundsSize.y;
                    elapsedShowCounterDuration += Time.deltaTime;
                }
            }
        }
    }

    private static Coroutine showMoneyCounterCoroutine;

    /// <summary>
    /// First copies the material, so the _HoleBounds writes affect only this image. It then grows
    /// the hole from zero to the counter's screen size over about 0.5 seconds.
    /// </summary>
    private static IEnumerator ShowMoneyCounterCoroutine(EMoneyType moneyType, Camera mCamera, Image shadowImage)
    {
        shadowImage.material = UnityEngine.Object.Instantiate(shadowImage.material);
        
        Bounds targetWorldBounds = moneyType == EMoneyType.SoftMoney ? TopBarUIManager.Instance.MoneyUIController.SoftMoneyCounter.CachedRectTransform.GetGlobalBounds() : TopBarUIManager.Instance.MoneyUIController.HardMoneyCounter.CachedRectTransform.GetGlobalBounds();
        Bounds targetScreenBounds = new Bounds();
        targetScreenBounds.min = mCamera.WorldToScreenPoint(targetWorldBounds.center - targetWorldBounds.extents);
        targetScreenBounds.max = mCamera.WorldToScreenPoint(targetWorldBounds.center + targetWorldBounds.extents);
        Vector2 targetBoundsSize = (Vector2)targetScreenBounds.size;
        Vector4 targetBounds = new Vector4(targetScreenBounds.center.x, targetScreenBounds.center.y, targetBoundsSize.x, targetBoundsSize.y);
        Vector2 currentBoundsSize = (Vector2) VectorExtensions.vector3zero;
        Vector4 currentBounds = new Vector4(targetBounds.x, targetBounds.y, currentBoundsSize.x, currentBoundsSize.y);

        float showCounterDuration = 0.5f;
        float elapsedShowCounterDuration = 0f;
                
        while (elapsedShowCounterDuration < showCounterDuration)
        {
            shadowImage.material.SetVector("_HoleBounds", currentBounds);
            yield return null;
            currentBoundsSize = Vector2.Lerp(currentBoundsSize, targetBoundsSize, elapsedShowCounterDuration / showCounterDuration);
            currentBounds.z = currentBoundsSize.x;
            currentBounds.w = currentBoundsSize.y;
            elapsedShowCounterDuration += Time.deltaTime;
        }
    }
}
