/// <summary>
/// Base of the modal windows shown over a screen: Show and Hide switch the window's object.
/// </summary>
public class ModalWindowUIManager : UIManager
{
	public bool IsShown
	{
		get { return NGUITools.GetActive(gameObject); }
	}

	public virtual void Show()
	{
		NGUITools.SetActive(gameObject, true);
	}

	public virtual void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
