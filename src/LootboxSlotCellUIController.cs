/*
 * Drives one lootbox slot cell. Setup reads a LootboxSlotItem and switches the icons, labels, lock
 * image and animator trigger to show an empty, counting-down, ready or closed slot. While enabled,
 * the cell registers with MonobehaviourManager, and its UpdateObject calls refresh the countdown
 * label. Once the timer runs out, the label is hidden and onTimerFinished is raised with this
 * cell. Button clicks are forwarded through onClicked, also with the cell itself as argument.
 * SetupNewLootboxAnimation must run before Setup for the entrance animation to be chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class LootboxSlotCellUIController : CachedMonoBehaviour,
    IUpdated
{
    #region Delegates
    public delegate void OnClickedDelegate(LootboxSlotCellUIController lootboxSlotCellUIController);
    public delegate void OnTimerFinishedDelegate(LootboxSlotCellUIController lootboxSlotCellUIController);
    #endregion

    #region Serializable Fields
    [SerializeField]
    protected Button cellButton = null;

    [SerializeField]
    protected Text timerUILabel = null;

    [SerializeField]
    protected Text openWithTouchUILabel = null;

    [SerializeField]
    protected Text readyUILabel = null;

    [SerializeField]
    protected Image lootboxIconUIImage = null;

    [SerializeField]
    protected Image lootboxOpenIconUIImage = null;

    [SerializeField]
    protected Transform lockImageTransform = null;
    #endregion

    #region Protected Fields
    /// <summary>
    /// Read only inside Setup, where it picks the showOpen or showClosed trigger over idle; it
    /// stays false until SetupNewLootboxAnimation sets it.
    /// </summary>
    protected bool isNewLootbox = false;
    [SerializeField]
    protected Animator animator = null;
    #endregion

    #region Public Fields
    public OnClickedDelegate onClicked;
    public OnTimerFinishedDelegate onTimerFinished;
    #endregion

    #region Private Fields
    private LootboxSlotItem lootboxSlotItem = null;
    #endregion

    #region State
    public LootboxSlotItem LootboxSlotItem
    {
        get { return lootboxSlotItem; }
    }

    public bool IsActive
    {
        // Uses Unity's object-to-bool conversion, so this is false once the component has been
        // destroyed.
        get { return this; }
    }

    public Timer CountdownTimer
    {
        get
        {
            if (LootboxSlotItem != null)
            {
                return LootboxSlotItem.OpenCountDownTimer;
            }

            return null;
        }
    }

    public int TimeSecondsLeft
    {
        // -1 stands for both "no timer" and "timer ended", and UpdateTimer treats any negative
        // value as finished.
        get { return (CountdownTimer == null || CountdownTimer.IsTimeEnd()) ? (-1) : CountdownTimer.GetLeftSecond(); }
    }
    #endregion

    #region Monobehaviour
    private void OnEnable()
    {
        // Registration is skipped when no manager instance exists; the matching unregister in
        // OnDisable is guarded the same way.
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.RegisterUpdateObject(this);
        }

        // Added here and removed in OnDisable, so enabling the cell again never stacks a second
        // listener.
        cellButton.onClick.AddListener(OnClicked);
    }

    private void OnDisable()
    {
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.UnregisterUpdateObject(this);
        }

        cellButton.onClick.RemoveListener(OnClicked);
    }
    #endregion

    public void Setup(LootboxSlotItem lootboxSlotItem)
    {
        this.lootboxSlotItem = lootboxSlotItem;

        // An id of zero or below is treated as an empty slot: everything is hidden and the
        // previous sprites are left assigned.
        if (LootboxSlotItem.currentLootBoxId <= 0)
        {
            HideUnstableElements();
            return;
        }

        LootboxItem lootboxItem = LootboxesData.Instance.GetLootboxItem(LootboxSlotItem.currentLootBoxId);
        // An id that LootboxesData does not know also falls back to the empty look.
        if (lootboxItem == null)
        {
            HideUnstableElements();
            HideTimer();
            return;
        }

        lootboxIconUIImage.gameObject.SetActive(true);
        lootboxOpenIconUIImage.gameObject.SetActive(false);

        string spriteName = ResourcesStrings.GetLootboxSpriteName((int)lootboxItem.BoxId);
        lootboxIconUIImage.sprite = SpritesData.Instance.GetLootboxSprite(spriteName);
        spriteName = ResourcesStrings.GetLootboxOpenSpriteName((int)lootboxItem.BoxId);
        lootboxOpenIconUIImage.sprite = SpritesData.Instance.GetLootboxSprite(spriteName);

        // secondsToPrepare selects the state. Above zero the box is counting down; exactly zero
        // shows the open icon with the ready label; below zero shows the closed icon with the
        // open-with-touch label.
        if (LootboxSlotItem.secondsToPrepare > 0)
        {
            ShowTimer();

            readyUILabel.gameObject.SetActive(false);
            openWithTouchUILabel.gameObject.SetActive(false);
            lockImageTransform.gameObject.SetActive(false);

            // A box that is still counting down always plays idle, even when isNewLootbox is set.
            animator.SetTriggerSafe("idle");
        }
        else
        {
            HideTimer();

            if (LootboxSlotItem.secondsToPrepare == 0)
            {
                HideUnstableElements();

                lootboxIconUIImage.gameObject.SetActive(false);
                lootboxOpenIconUIImage.gameObject.SetActive(true);

                readyUILabel.gameObject.SetActive(true);
                readyUILabel.InitializeLabelWithTextSafely(GameStrings.LootboxSlot_Ready);

                if (isNewLootbox)
                {
                    animator.SetTriggerSafe("showOpen");
                }
                else
                {
                    animator.SetTriggerSafe("idle");
                }
            }
            else
            {
                lootboxIconUIImage.gameObject.SetActive(true);
                lootboxOpenIconUIImage.gameObject.SetActive(false);
                readyUILabel.gameObject.SetActive(false);

                if (isNewLootbox)
                {
                    animator.SetTriggerSafe("showClosed");
                }
                else
                {
                    animator.SetTriggerSafe("idle");
                }

                lootboxIconUIImage.gameObject.SetActive(true);
                lootboxOpenIconUIImage.gameObject.SetActive(false);
                openWithTouchUILabel.gameObject.SetActive(true);
                openWithTouchUILabel.InitializeLabelWithTextSafely(GameStrings.LootboxSlot_ReadyToOpen);
                
                // The lock is visible only while LootboxesData.Instance.OpenedLootboxSlotItem is
                // non-null.
                lockImageTransform.gameObject.SetActive(LootboxesData.Instance.OpenedLootboxSlotItem != null);
            }
        }
    }

    /// <summary>
    /// Hides every optional element, the timer included; each caller then turns back on only what
    /// its state needs.
    /// </summary>
    private void HideUnstableElements()
    {
        readyUILabel.gameObject.SetActive(false);
        HideTimer();
        lockImageTransform.gameObject.SetActive(false);
        lootboxIconUIImage.gameObject.SetActive(false);
        lootboxOpenIconUIImage.gameObject.SetActive(false);
        openWithTouchUILabel.gameObject.SetActive(false);
    }

    public void OnClicked()
    {
        if (onClicked != null)
        {
            onClicked(this);
        }
    }

    protected void ShowTimer()
    {
        if (timerUILabel)
        {
            timerUILabel.gameObject.SetActive(true);

            timerUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(TimeSecondsLeft), false);
        }
    }

    protected void UpdateTimer()
    {
        // Only a visible timer is refreshed, so after HideTimer the finished callback fires once
        // and stays silent until Setup shows the timer again.
        if (timerUILabel && timerUILabel.gameObject.activeSelf)
        {
            if (TimeSecondsLeft >= 0)
            {
                timerUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(TimeSecondsLeft), false);
            }
            else
            {
                // Hiding happens before the callback, so a handler that calls Setup and shows the
                // timer again is not undone afterwards.
                HideTimer();

                if (onTimerFinished != null)
                {
                    onTimerFinished(this);
                }
            }
        }
    }

    protected void HideTimer()
    {
        if (timerUILabel != null)
        {
            timerUILabel.gameObject.SetActive(false);
        }
    }

    #region IUpdated 
    public void UpdateObject()
    {
        UpdateTimer();
    }
    #endregion

    /// <summary>
    /// Has no visible effect by itself; Setup reads the stored flag, so call this first.
    /// </summary>
    public void SetupNewLootboxAnimation(bool isNewLootbox)
    {
        this.isNewLootbox = isNewLootbox;
    }
    private void OnLootboxPlayAudioClip()
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LootboxDropSlot);
    }
}
