/// <summary>
/// The content of one tab: Show turns it on, Hide turns it off; subclasses fill it in when shown.
/// </summary>
public class UITabContentController : CachedMonoBehaviour
{
	public virtual void Show()
	{
		CachedGameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		CachedGameObject.SetActive(false);
	}
}
