/*
 * Makes the object trail its parent's motion with springy lag in both position and orientation.
 * Start records a rest position and two offset points in the parent's local space. Each LateUpdate
 * turns those back into world targets, so they follow the parent. It eases a velocity toward the
 * gap between target and current value, then advances the value by that velocity. The object needs
 * a parent.
 */
using UnityEngine;

public class AngularSpring : MonoBehaviour
{

    private Vector3 dt;
    private Vector3 dtOld;
    private Vector3 pos;
    private Vector3 localPos;

    private Vector3 df;
    private Vector3 dfOld;
    private Vector3 forward;
    private Vector3 localForward;

    private Vector3 du;
    private Vector3 duOld;
    private Vector3 up;
    private Vector3 localUp;

    private float amplitude = 1f;
    private float rigidity = 5.0f;
    private float damping = 40.0f;

    private void Start()
    {
        // Scaling by world height keeps the offset points proportional to the object's size.
        amplitude *= transform.lossyScale.y;
        localPos = transform.localPosition;
        pos = transform.position;

        //2D rotations
        localForward = transform.parent.InverseTransformPoint(transform.position - transform.up * amplitude);
        forward = transform.position - transform.up * amplitude;

        localUp = transform.parent.InverseTransformPoint(transform.position + transform.right * amplitude);
    }

    private void LateUpdate()
    {
        //Spring position
        dt = transform.parent.TransformPoint(localPos) - pos;
        // At 60 fps the factor is about 15 × 0.0167 ≈ 0.25, so the velocity closes a quarter of
        // its gap each frame.
        dtOld = dtOld + (dt - dtOld) * 15f * Time.deltaTime;
        pos = pos + dtOld * Time.deltaTime * 40f;
        
        // Beyond one world unit of lag the spring is skipped and the object snaps to its rest
        // point.
        if (Vector3.Magnitude(transform.parent.TransformPoint(localPos) - pos) < 1)
        {
            transform.position = pos;
        }
        else
        {
            transform.position = transform.parent.TransformPoint(localPos);
        }
        

        //Spring rotation
        var fwd = transform.parent.TransformPoint(localForward);
        df = fwd - forward;
        dfOld = dfOld + (df - dfOld) * rigidity * Time.deltaTime;
        forward = forward + dfOld * damping * Time.deltaTime;

        transform.LookAt(forward, transform.parent.TransformPoint(localUp) - transform.position);
        // LookAt aims the z axis at a point set up along -up, so a fixed local turn follows.
        transform.Rotate(new Vector3(0, -90, 90));
    }
}
