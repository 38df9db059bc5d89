/*
 * Sets a medal icon by sprite name and fills a value label, resizing the icon to its sprite while
 * keeping its scale.
 */
using UnityEngine;

public class MedalCellUIController : CachedMonoBehaviour
{
    #region Serializable Fields
    [SerializeField]
    protected UISprite iconUISprite = null;

    [SerializeField]
    protected UILabel valueUILabel = null;
    #endregion

    #region Methods

    public void Setup(string spriteName, string text, bool isLocalizedtext)
    {
        iconUISprite.spriteName = string.Format(spriteName);

        // MakePixelPerfect сбросил скэйл в единицу
        // Сохраним скэйл-оригинала и вернем его
        Vector3 localScale = iconUISprite.transform.localScale;
        iconUISprite.MakePixelPerfect();
        iconUISprite.transform.localScale = localScale;

        // isLocalizedtext is passed straight through to the label helper.
        valueUILabel.InitializeLabelWithTextSafely(text, isLocalizedtext);
    }
    #endregion
}
