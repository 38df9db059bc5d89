/*
 * Moves a grenade object along a flat path from a start point to an end point and takes its height
 * from a curve. SetupWithManualMode sets up the flight: it puts both points at y = 0, stores a
 * lag-adjusted flight time and enables the collider. Each UpdateObject call moves the object only
 * while the collider is enabled. When the lag-padded time runs out, the call disables the collider
 * and asks the world controller to remove the object. OnEnable looks up the grenade's visual data
 * and ability parameters and adds the object to the client world list. OnDisable takes it off that
 * list.
 */
using System.Linq;
using UnityEngine;
public class GrenadeAbilityObjectController : GameWorldObjectController
{
    public bool isCDO = true;
    private float currentReachedLocomotionDistance;
    private float maxLocomotionDistance;
    private float timeTillTarget;
    private float movementTimer;
    private float detonationTime;
    private GrenadeVisualDataScriptableObject visualData;
    private AbilityParams abilityParams;

    private Vector3 lastPosition = Vector3.zero;
    protected Vector3 currentVelocity = Vector3.zero;

    protected Vector3 endPosition;
    protected Vector3 desiredPosition = Vector3.zero;
    protected Vector3 positionDampVelocity = Vector3.zero;
    protected float dampTime = .01f;

    protected float desiredAngle;
    protected float angleDampVelocity;

    private static Extensions.BitMaskPacker distanceBitMask = new Extensions.BitMaskPacker(1047552u);
    private static Extensions.BitMaskPacker speedBitMask = new Extensions.BitMaskPacker(1072693248u);

    protected override void OnEnable()
    {
        base.OnEnable();
        visualData = (GrenadeVisualDataScriptableObject)GameObjectSingletone<AbilitiesData>.Instance.visualDatas.Values.FirstOrDefault(item => item is GrenadeVisualDataScriptableObject);
        abilityParams = GameObjectSingletone<AbilitiesData>.Instance.abilities.FirstOrDefault(t => t.id == visualData.id).abilityParams;

        GameLogic.Instance.worldController.ClientGameWorldObjects.Add(this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        GameLogic.Instance.worldController.ClientGameWorldObjects.Remove(this);
    }

    public override void UpdateObject()
    {
        if (CachedCollider.enabled)
        {
            if (movementTimer < timeTillTarget + SmartFoxConnection.LagValue * 0.0005f)
            {
                // The speed is the remaining distance divided by the remaining time, so the object
                // arrives when the time runs out. For example, 2 units left with 0.5 s left gives
                // 4 units per second.
                currentVelocity = (endPosition - CachedTransform.localPosition) / (timeTillTarget + SmartFoxConnection.LagValue * 0.0005f - movementTimer);
                desiredPosition = desiredPosition + currentVelocity * Time.deltaTime;

                var t = movementTimer / abilityParams.DetonationDelaySeconds;
                // The curve value replaces the flat y, so height depends only on elapsed time over
                // DetonationDelaySeconds.
                desiredPosition.y = visualData.trajectoryCurve.Evaluate(t) * visualData.heightFactor;
                CachedTransform.localPosition = desiredPosition;

                CachedTransform.localEulerAngles = new Vector3(0, Mathf.SmoothDampAngle(CachedTransform.localEulerAngles.y, desiredAngle, ref angleDampVelocity, dampTime));
            }
            else
            {
                CachedCollider.enabled = false;

                GameLogic.Instance.worldController.RemoveObject(this);
            }
        }

        // The timer still advances after the collider is disabled.
        movementTimer += Time.deltaTime;
    }
    public void SetupWithManualMode(IShootable2 player, Vector3 startPosition, Vector3 endPosition, float timeTillTarget)
    {
        isCDO = false;

        startPosition.y = 0f;
        endPosition.y = startPosition.y;

        this.endPosition = endPosition;
        currentReachedLocomotionDistance = 0;
        maxLocomotionDistance = (endPosition - startPosition).magnitude;
        movementTimer = 0;
        // The stored time is clamped to 0–5 seconds after the lag padding is added.
        this.timeTillTarget = Mathf.Clamp(timeTillTarget + SmartFoxConnection.LagValue * 0.001f, 0, 5);

        desiredPosition = startPosition;
        CachedTransform.localPosition = desiredPosition;

        currentVelocity = (endPosition - startPosition) / timeTillTarget;
        CachedCollider.enabled = true;

        lastPosition = CachedTransform.TransformPoint(CachedCollider.center);
    }
}
