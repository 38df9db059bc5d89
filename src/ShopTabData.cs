using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ShopTabData
{
    public Button Button;                     // ссылка на кнопку вкладки
    public Text LabelText;                    // ссылка на надпись вкладки
    public EShopType ShopType;                  // тип вкладки
    public GameObject[] DisabledElements;     // выключаемые элементы при активации вкладки
    public UIBaseShopCell BaseCell;           // префаб типового блока
    public Transform redpointTransform;
    
    /// <summary>
    /// Unity serializes this field, so values set on the object in the editor override this default
    /// of 458 units.
    /// </summary>
    public float CellHeight = 458f;             // высота типового блока
    public Vector2 cellSize = new Vector2(458f, 458f);
    public Vector2 spacing;

    /// <summary>
    /// Being a property, Cells is not serialized by Unity, so it starts null until code fills it.
    /// </summary>
    public List<UIBaseShopCell> Cells { get; set; }   // патроны блоков данной вкладки
}
