/*
 * Switches a character between Animator-driven motion and a physics ragdoll, and applies impulses
 * to its bones. EnableRagdoll and DisableRagdoll toggle the Animator, the main collider and all
 * bone rigidbodies and colliders together. An impulse stored by SetPotentialImpulse stays usable
 * for its time period and is applied by CheckPotentialImpulse, with at most one non-forced impulse
 * per EnableRagdoll call.
 */
using UnityEngine;
using System.Linq;

public class RagdollController : CachedMonoBehaviour
{
	public Rigidbody forceApplyRigidBody;
	
	public bool HasPotencialImpulse
	{
		get
		{
			// Valid while nonzero and not older than the period: set at time 10 with period 0.5,
			// it holds until 10.5; reading it after expiry also clears the stored impulse.
			bool hasPotencialImpulse = ragdollImpulse != Vector3.zero && Time.time - ragdollImpulseCheckStartTime <= ragdollImpulseTimePeriod;

			if(!hasPotencialImpulse)
			{
				ragdollImpulse = Vector3.zero;
			}
			
			return hasPotencialImpulse;
		}
	}
		
	private Vector3 ragdollImpulse = Vector3.zero;
	
	private bool ragdollEnabled = false;
	
	private float ragdollImpulseTimePeriod = 0;
	private float ragdollImpulseCheckStartTime = 0;

	private bool wasImpulse = false;
	
	public Rigidbody[] rigidbodies;
	public Collider[] colliders;
	
	protected void Awake()
	{
		base.Awake();
		
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			rigidbodies[i].maxDepenetrationVelocity = 0;
		}
	}

    public void EnableRagdoll()
    {
		// Cleared on every call, even when the ragdoll is already on, so the next ApplyImpulse
		// goes through.
		wasImpulse = false;
		
        if (!ragdollEnabled)
        {
            CachedAnimator.enabled = false;

            for (int i = 0; i < rigidbodies.Length; i++)
            {
                rigidbodies[i].isKinematic = false;
            }

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = true;
            }

            // After either switch, the main collider and the bone colliders are never enabled
            // together.
            CachedCollider.enabled = false;

            ragdollEnabled = true;
        }
    }

    public void DisableRagdoll()
    {
        if (ragdollEnabled)
        {
            for (int i = 0; i < rigidbodies.Length; i++)
            {
                rigidbodies[i].isKinematic = true;
            }

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }

            CachedAnimator.enabled = true;

            CachedCollider.enabled = true;

            ragdollEnabled = false;
        }
    }
	
	public void ApplyImpulse(Vector3 impulse, Rigidbody rigidbody = null)
	{ 
		// Only the first impulse after EnableRagdoll is applied; ForceApplyImpulse skips the check
		// but still sets the flag.
		if(!wasImpulse)
		{	
			ForceApplyImpulse(impulse, rigidbody);
		}
	}
	
	public void ForceApplyImpulse(Vector3 impulse, Rigidbody rigidbody = null)
	{
		wasImpulse = true;
		
		// Without a given rigidbody the impulse goes to forceApplyRigidBody, and nothing happens
		// if that is unset too.
		if(rigidbody == null)
		{
			rigidbody = forceApplyRigidBody;
		}

		if (rigidbody != null)
		{
			rigidbody.AddForce (impulse, ForceMode.Impulse);
		}
	}
	
	public void SetPotentialImpulse(Vector3 impulse, float timePeriod = 0.5f)
	{
		ragdollImpulse = impulse;
		ragdollImpulseTimePeriod = timePeriod;
		ragdollImpulseCheckStartTime = Time.time;
	}
	
	public void CheckPotentialImpulse()
	{
		if (HasPotencialImpulse)
		{
			ApplyImpulse(ragdollImpulse, forceApplyRigidBody);
		}
	}

    [ContextMenu("Enable Ragdoll")]
    void ContextMenuEnableRagdoll()
    {
		// Disabling first makes the enable branch run even if the ragdoll was already on; the
		// other menu item does the reverse.
		DisableRagdoll ();
        EnableRagdoll();
    }

    [ContextMenu("Disable Ragdoll")]
    void ContextMenuDisableRagdoll()
    {		
		EnableRagdoll ();
        DisableRagdoll();
    }
    
    [ContextMenu("Setup RagdollController")]
    void ContextMenuSetupRagdollController()
    {
        var colliders = GetComponentsInChildren<Collider>(true).ToList();
        
        // The object's own collider is excluded, so the list holds only bone colliders.
        colliders.Remove(GetComponent<Collider>());
        
        this.colliders = colliders.ToArray();
        this.rigidbodies = GetComponentsInChildren<Rigidbody>(true);
    }
}
