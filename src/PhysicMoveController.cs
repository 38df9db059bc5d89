/*
 * Moves a sphere through the world in small steps, pushing it horizontally out of overlapping
 * colliders after each step, and records whether any overlap happened for the gizmo color.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhysicMoveController : MonoBehaviour
{
    private Transform CachedTransform;
   
    [SerializeField]
    private LayerMask collisionMask;

    private bool contact;

    [SerializeField]
    private float radius = 0.5f;
    

    private void Awake()
    {
        CachedTransform = transform;
    }

    public Vector3 Move(Vector3 motion, Vector3 position)
    {
        float distance = motion.magnitude;
        Vector3 direction = motion.normalized;

        if (distance < 0.01f)
        {
            return position;
        }

        contact = false;
        float step = 0.2f;
        // Steps are 0.2 long with a shorter last one, so a motion of 0.5 advances by 0.2, 0.2 and
        // 0.1.
        for (float travelDist = 0f; travelDist < distance; travelDist += step)
        {
            Vector3 motionDelta = direction * Mathf.Min(step, distance - travelDist);
            position += motionDelta;

            Collider[] cols = Physics.OverlapSphere(position, radius, collisionMask.value);
            for (int i = 0; i < cols.Length; i++)
            {
                Vector3 closest = cols[i].ClosestPointOnBounds(position);
                closest.y = position.y;
                Vector3 correction = (position - closest);
                // Pushes out by the remaining gap up to the radius: with radius 0.5 and the
                // closest point 0.3 away, the push is 0.2. A position inside the bounds gets a
                // zero correction.
                position += Vector3.ClampMagnitude(correction, Mathf.Clamp(radius - correction.magnitude, 0, radius));
                contact = true;
            }
        }
        return position;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = contact ? Color.cyan : Color.yellow;
        Gizmos.DrawWireSphere(CachedTransform.position, radius);
    }
}
