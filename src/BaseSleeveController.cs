/*
 * Physics behaviour for a thrown sleeve object. Setup activates the object and throws it with a
 * randomised impulse and spin. The first collision after each Setup plays a fall sound once.
 */
using UnityEngine;


using SyvaNix.Common;

[RequireComponent(typeof(Rigidbody))]
public class BaseSleeveController : CachedMonoBehaviour 
{
    [SerializeField]
    protected AudioClip fallAudioClip;

    [SerializeField] 
    protected float speed = -1f;

    [SerializeField] 
    protected Vector3 rotationEulerAngles = Vector3.zero;

    [SerializeField]
    protected float sleeveLifeTime = 2f;

    private Rigidbody rigidbody_;
    
    /// <summary>
    /// Guards the fall sound so it plays only once per Setup.
    /// </summary>
    private bool isFallen; 

    /// <summary>
    /// Caches the Rigidbody on first access. It fetches the component again if the cached reference
    /// reads as destroyed.
    /// </summary>
    protected Rigidbody Rigidbody
    {
        get
        {
            rigidbody_ = rigidbody_ ? rigidbody_ : GetComponent<Rigidbody>();

            return rigidbody_;
        }
    }

    public float SleeveLifeTime
    {
        get { return sleeveLifeTime; }
    }

    public void Setup(Vector3 direction, Vector3 parentVelocity)
    {
        isFallen = false;

        gameObject.SetActive(true);

        if (Rigidbody)
        {
            // Zeroes velocity so that a reused object starts from rest before the new impulses are
            // applied.
            Rigidbody.velocity = Vector3.zero;

            Rigidbody.AddRelativeTorque(Random.Range(0.8f, 1.2f) * rotationEulerAngles, ForceMode.Impulse);
            // The force is the normalized direction times speed, scaled by 0.8 to 1.2, plus 5% of
            // the parent velocity. For example, direction (0,0,5), speed 2, scale 1 and parent
            // (10,0,0) give (0.5,0,2).
            Rigidbody.AddForce(Random.Range(0.8f, 1.2f) * direction.normalized * speed + parentVelocity * 0.05f, ForceMode.Impulse);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!isFallen && fallAudioClip)
        {
            isFallen = true;

            AudioManager.PlaySfxClip(fallAudioClip, -1, CachedTransform); 
        }
    }
}
