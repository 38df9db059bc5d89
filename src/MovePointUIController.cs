/*
 * Places and animates one marker of a movement path. Setup stores the marker's own position and
 * the user target it belongs to, resets the transform, and shows the finish group only for a
 * finish marker. It then restarts one of two endless pulse coroutines and can start scale-in
 * tweens. Both coroutines use one copy of the renderer's material made for this instance, so alpha
 * changes stay on this marker. The offset argument shifts where the pulse starts, so neighbouring
 * markers pulse out of step.
 */
using System.Collections;
using UnityEngine;

public class MovePointUIController : CachedMonoBehaviour
{
    #region Variables
    
    private Camera gameUICamera = null;
    
    private Vector3 targetLocalPosition = Vector3.up;
    private Vector3 targetUserLocalPosition = Vector3.up;
    
    [SerializeField] protected Transform pointSimpleGroupTransform = null;
    [SerializeField] protected MeshRenderer pointMeshRenderer = null;
    /// <summary>
    /// Per-instance material copy, created on the first coroutine run and reused by later Setup
    /// calls.
    /// </summary>
    private Material pointMeshMaterial = null;
    
    [SerializeField] protected Transform pointFinishGroupTransform = null;
    
    private Coroutine animateSimplePointCoroutine = null;
    private Coroutine animateFinishPointCoroutine = null;
    
    #endregion


    #region Properties
    
    /// <summary>
    /// MoveUIController reads both positions to decide which markers the player has passed or no
    /// longer needs.
    /// </summary>
    public Vector3 TargetLocalPosition { get { return targetLocalPosition; } }
    public Vector3 TargetUserLocalPosition { get { return targetUserLocalPosition; } }
    
    #endregion
    

    #region Public Methods
    
    public void Setup(Vector3 targetLocalPosition, Vector3 direction, Camera gameUICamera, Vector3 targetUserLocalPosition, bool isFinish, bool animate = true, float delay = 0f, float offset = 0f)
    {
        this.gameUICamera = gameUICamera;
        
        this.targetLocalPosition = targetLocalPosition;
        this.targetUserLocalPosition = targetUserLocalPosition;
        
        CachedTransform.localPosition = targetLocalPosition;
        CachedTransform.localScale = Vector3.one;
        
        pointMeshRenderer.transform.localEulerAngles = Vector3.zero;
        
        NGUITools.SetActive(pointFinishGroupTransform.gameObject, isFinish);

        // Any earlier pulse is stopped before a new one starts. Otherwise, on a marker set up
        // again, two loops would write alpha every frame.
        if (animateSimplePointCoroutine != null)
        {
            StopCoroutine(animateSimplePointCoroutine);
        }
        
        if (animateFinishPointCoroutine != null)
        {
            StopCoroutine(animateFinishPointCoroutine);
        }

        if (isFinish)
        {
            animateFinishPointCoroutine = StartCoroutine(AnimateFinishPointCoroutine(offset));
        }
        else 
        {
            animateSimplePointCoroutine = StartCoroutine(AnimateSimplePointCoroutine(offset));     
        }
        
        // The simple group grows from 0.1 to full size over 0.2 s after the delay, and a finish
        // marker's group bounces in over 0.3 s. Sample(0) applies the small start scale at once,
        // so the marker does not show at full size while the delay runs.
        if (animate)
        {
            var tweenScale = UITweener.Begin<TweenScale>(pointSimpleGroupTransform.gameObject, 0.2f);
            tweenScale.delay = delay;
            tweenScale.from = Vector3.one * 0.1f;
            tweenScale.to = Vector3.one;
            
            tweenScale.style = UITweener.Style.Once;
            tweenScale.method = UITweener.Method.EaseIn;
            
            tweenScale.Sample(0.0f, false);                        
            
            if (isFinish)
            {
                var tweenScaleFinish = UITweener.Begin<TweenScale>(pointFinishGroupTransform.gameObject, 0.3f);
                tweenScaleFinish.delay = delay;
                tweenScaleFinish.from = Vector3.one * 0.1f;
                tweenScaleFinish.to = Vector3.one;
                
                tweenScaleFinish.style = UITweener.Style.Once;
                tweenScaleFinish.method = UITweener.Method.BounceIn;
                
                tweenScaleFinish.Sample(0.0f, false);
            }
        }
    }
    
    #endregion
    

    #region Private Methods
    
    private IEnumerator AnimateSimplePointCoroutine(float offset)
    {
        // Without a shared material the coroutine ends at once and the marker does not pulse.
        if (pointMeshRenderer.sharedMaterial != null)
        {
            if (pointMeshMaterial == null)
            {
                pointMeshMaterial = Instantiate(pointMeshRenderer.sharedMaterial);
                pointMeshRenderer.sharedMaterial = pointMeshMaterial;
            }
            
            var duration = 0.5f;
            var minAlpha = 0.3f;
            var maxAlpha = 1.0f;
            var currentAlpha = maxAlpha;

            // Starts the cycle part-way in, e.g. an offset of 0.5 with a duration of 0.5 moves the
            // start time back 0.25 s. An offset of 1 or more begins on the rising half.
            var timeOffset = Mathf.Lerp(0.0f, duration, offset);
            var time = Time.time - timeOffset;
            var downDirection = offset < 1.0f;

            while (true)
            {
                // Mathf.Lerp clamps its factor to 0..1, so after a full duration alpha lands
                // exactly on minAlpha or maxAlpha. That exact value is what the equality checks
                // below depend on.
                currentAlpha = downDirection ? Mathf.Lerp(maxAlpha, minAlpha, (Time.time - time) / duration) : Mathf.Lerp(minAlpha, maxAlpha, (Time.time - time) / duration);
                // Only the alpha of _Color changes; its RGB is kept.
                pointMeshMaterial.SetColor("_Color", new Color(pointMeshMaterial.color.r, pointMeshMaterial.color.g, pointMeshMaterial.color.b, currentAlpha));
                
                // At either end the direction flips and the timer restarts, giving a ping-pong
                // between 0.3 and 1, 0.5 s each way.
                if (currentAlpha == minAlpha)
                {
                    downDirection = false;
                    time = Time.time;
                }
                
                if (currentAlpha == maxAlpha)
                {
                    downDirection = true;
                    time = Time.time;
                }

                yield return null;
            }
        }
    }
    
    private IEnumerator AnimateFinishPointCoroutine(float offset)
    {
        if (pointMeshRenderer.sharedMaterial != null)
        {
            if (pointMeshMaterial == null)
            {
                pointMeshMaterial = Instantiate(pointMeshRenderer.sharedMaterial);
                pointMeshRenderer.sharedMaterial = pointMeshMaterial;
            }
            
            var duration = 0.8f;
            var minAlpha = 0.3f;
            var maxAlpha = 1.0f;
            var currentAlpha = maxAlpha;

            var timeOffset = Mathf.Lerp(0.0f, duration, offset);
            var time = Time.time - timeOffset;
            
            while (true)
            {
                // A one-way fade from 1 to 0.3 over 0.8 s that restarts from 1, unlike the two-way
                // simple pulse.
                currentAlpha = Mathf.Lerp(maxAlpha, minAlpha, (Time.time - time) / duration);
                pointMeshMaterial.SetColor("_Color", new Color(pointMeshMaterial.color.r, pointMeshMaterial.color.g, pointMeshMaterial.color.b, currentAlpha));
                // The simple group grows as alpha falls: alpha 1 gives scale 0, and alpha 0.3
                // gives 4 × 0.7 = 2.8.
                pointSimpleGroupTransform.localScale = Vector3.one * 4 * (1.0f - currentAlpha);

                if (currentAlpha == minAlpha)
                {
                    // Restarting the timer is what starts the next cycle; the next pass recomputes
                    // alpha from it.
                    currentAlpha = maxAlpha;
                    time = Time.time;
                }

                yield return null;
            }
        }
    }
    
    #endregion
}
