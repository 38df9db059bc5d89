/*
 * Base for an on-screen game control that holds a state, a position and activation flags, while
 * leaving the actual input handling to subclasses through DoStart, DoLateUpdate, UpdateControll
 * and the activate, unpress and deactivate hooks. Enabling the component fires
 * onActiveStateChanged(true) and registers it with MonobehaviourManager for late updates, and
 * LateUpdateObject simply forwards to DoLateUpdate. Disabling first resets the control, then fires
 * onActiveStateChanged(false) and unregisters. The parent camera, canvas and canvas RectTransform
 * are looked up lazily on first read and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameInputControll : CachedMonoBehaviour, ILateUpdated, IMonobehaviour {
    public delegate void OnActiveStateChanged(bool active);

    protected UIGameControllState state;
    protected bool unpressedGameControll = false;
    public bool isTutorial = false;

    /// <summary>
    /// The sensitivity of the joystick
    /// </summary>
    public float Sensitivity = 30;

    [SerializeField]
    protected Vector3 position = Vector3.zero;

    [SerializeField]
    protected Image colliderImage;

    protected bool isActive = true;
    protected bool isControllActivate = false;
    protected bool highLightColor = false;
    /// <summary>
    /// Put back to moved each time the component is enabled.
    /// </summary>
    protected UIGameControllState lastGameInputControllState = UIGameControllState.moved;

    private Camera parentCamera;
    private Canvas parentCanvas;
    private RectTransform parentCanvasRectTransform;

    public OnActiveStateChanged onActiveStateChanged;

    public UIGameControllState State {
        get {
            return this.state;
        }
        set {
            this.state = value;
        }
    }

    public Vector3 Position {
        get {
            return this.position;
        }
        set {
            this.position = value;
        }
    }

    public virtual bool IsActive {
        set {
            if (value != this.isActive) {
                this.isActive = value;
            }
        }
        get {
            return this.isActive;
        }
    }

    public bool IsControllActivate {
        get {
            return this.isControllActivate;
        }
    }

    public Camera ParentCamera {
        get {
            // Unity's bool conversion makes an unassigned or destroyed camera trigger a fresh
            // GetComponentInParent search, while a camera that was found is reused on later reads.
            this.parentCamera = !this.parentCamera ? this.GetComponentInParent<Camera>() : this.parentCamera;
            return this.parentCamera;
        }
    }

    public Canvas ParentCanvas {
        get {
            this.parentCanvas = !this.parentCanvas ? this.GetComponentInParent<Canvas>() : this.parentCanvas;
            return this.parentCanvas;
        }
    }

    public RectTransform ParentCanvasRectTransform {
        get {
            // Taken from the canvas that ParentCanvas finds, so it needs a Canvas among this
            // object's parents.
            this.parentCanvasRectTransform = !this.parentCanvasRectTransform ? this.ParentCanvas.GetComponent<RectTransform>() : this.parentCanvasRectTransform;
            return this.parentCanvasRectTransform;
        }
    }

    #region Unity messages

    private void OnEnable() {
        this.lastGameInputControllState = UIGameControllState.moved;

        if (onActiveStateChanged != null) {
            onActiveStateChanged(true);
        }

        // When no manager instance exists yet, registration is skipped and this enable does not
        // retry it.
        if (MonobehaviourManager.Instance) {
            MonobehaviourManager.Instance.RegisterLateUpdateObject(this);
        }
    }

    private void Start() {
        this.DoStart();
    }

    protected virtual void DoStart() {
    }

    public void LateUpdateObject() {
        this.DoLateUpdate();
    }

    protected virtual void DoLateUpdate() {
    }

    #endregion

    #region Abstract methods

    public virtual void ActivateControll() {
        this.isControllActivate = true;
    }

    public virtual void UnpressControll()
    {
        unpressedGameControll = true;
    }


    public virtual void DeactivateControll() {
        this.isControllActivate = false;
    }

    public virtual void ResetControll() {
        // Only a control that has left undefined is reset, so repeated resets, such as the one
        // from OnDisable, change nothing.
        if (this.State != UIGameControllState.undefined) {
            this.SetState(UIGameControllState.undefined);

            // Vector2.zero converts implicitly to a Vector3 of (0, 0, 0).
            this.position = Vector2.zero;
        }
    }

    public void SetState(UIGameControllState state) {
        this.State = state;
    }

    #endregion


    protected void Disable() {
        this.CachedGameObject.SetActive(false);
    }

    private void OnDisable() {
        // With the base reset, the control is already back at undefined and zero position when
        // listeners hear false.
        this.ResetControll();

        if (onActiveStateChanged != null) {
            onActiveStateChanged(false);
        }

        if (MonobehaviourManager.Instance) {
            MonobehaviourManager.Instance.UnregisterLateUpdateObject(this);
        }
    }

    protected virtual void DoOnDrawGizmos() {
    }

    /// <summary>
    /// Empty here; subclasses receive each touch's phase, its screen position, a sensitivity and a
    /// bounds value.
    /// </summary>
    public virtual void UpdateControll(TouchPhase touchPhase, Vector2 touchScreenPosition, float Sensitivity, Bounds touchBorderBounds) {
    }
}
