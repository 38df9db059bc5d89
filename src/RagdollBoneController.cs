/*
 * Component on a ragdoll bone's collider that exposes the RagdollController and PlayerController
 * assigned to it in the inspector.
 */
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class RagdollBoneController : CachedMonoBehaviour
{
    public RagdollController RagdollController { get { return ragdollController; } }
    public PlayerController PlayerController { get { return playerController; } }

    [SerializeField]
    protected RagdollController ragdollController;
    [SerializeField]
    protected PlayerController playerController;
}
