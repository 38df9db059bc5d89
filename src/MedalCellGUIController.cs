/*
 * Shows a medal sprite with its count and reports button clicks. SetupCell stores the medal type
 * and fills the image and label; while the cell is enabled, a click plays the button sound and
 * passes the cell to OnButtonClickAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MedalCellGUIController : CachedMonoBehaviour
{
    #region VARS
    [SerializeField]
    protected Image medalImage = null;

    [SerializeField]
    protected Text countText = null;

    [SerializeField]
    protected Button medalButton = null;

    protected EGameMedalsType medalType;

    public Action<MedalCellGUIController> OnButtonClickAction;
    #endregion VARS

    #region STATE
    public Image Medalmage { get { return medalImage; } }
    public EGameMedalsType MedalType { get { return medalType; } }
    #endregion STATE

    #region API

    #region UNITY CALLBACKS
    private void OnEnable()
    {
        // The listener is added here and removed in OnDisable, so re-enabling never registers it
        // twice; a missing button is skipped both times.
        if (medalButton)
        {
            medalButton.onClick.AddListener(OnButtonClick);
        }
    }

    private void OnDisable()
    {
        if (medalButton)
        {
            medalButton.onClick.RemoveListener(OnButtonClick);
        }
    }
    #endregion UNITY CALLBACKS

    public void SetupCell(EGameMedalsType type, Sprite sprite, int count)
    {
        medalType = type;

        medalImage.sprite = sprite;
        medalImage.SetNativeSize();
        // A count of 3 is shown as "x3".
        countText.InitializeLabelWithTextSafely(string.Format("x{0}", count), false);
    }

    private void OnButtonClick()
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
        OnButtonClickAction.SafeInvoke(this);
    }

    public void OnMedalShowAnimationFinished()
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_RoundResultMedal);
    }

    #endregion API
}
