using UnityEngine;


/// <summary>
/// Copies the text and Position / Size of a master UILabel to a slave UILabel.
/// </summary>
public class UILabelCopyTextPositionSize : CachedMonoBehaviour, ILateUpdated, IMonobehaviour
{
    [SerializeField]
    protected UILabel targetUILabel;
    [SerializeField]
    protected UILabel currentUILabel;
    [SerializeField]
    protected bool useSelfOffset = false;

    /// <summary>
    /// Unity's overloaded bool test makes this false once the component is destroyed.
    /// </summary>
    new public bool IsActive
    {
        get
        {
            return this;
        }
    }

    /// <summary>
    /// Copying runs through the manager's late update, so it happens only while enabled and a
    /// manager exists.
    /// </summary>
    private void OnEnable()
    {
        if( MonobehaviourManager.Instance )
            MonobehaviourManager.Instance.RegisterLateUpdateObject( this );
    }

    private void OnDisable()
    {
        if( MonobehaviourManager.Instance )
            MonobehaviourManager.Instance.UnregisterLateUpdateObject( this );
    }

    /// <summary>
    /// Runs every late frame, Copying Labels' text, position and deminsions.
    /// </summary>
    public void LateUpdateObject()
    {
        currentUILabel.text = targetUILabel.text;
        // Pivot is copied before the position so both labels place their text from the same anchor
        // point.
        currentUILabel.pivot = targetUILabel.pivot;
        currentUILabel.alignment = targetUILabel.alignment;
        if( !useSelfOffset )
        {
            // With useSelfOffset the slave keeps its own position and only text, pivot, alignment
            // and size follow.
            currentUILabel.cachedTransform.position = targetUILabel.cachedTransform.position;
        }
        currentUILabel.SetDimensions( targetUILabel.width, targetUILabel.height );
    }
}
