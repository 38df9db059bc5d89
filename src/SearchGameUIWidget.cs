/// <summary>
/// The window shown while a game is being searched for; cancelling ends the search and hides it.
/// </summary>
public class SearchGameUIWidget : GameObjectSingletone<SearchGameUIWidget>
{
	// Whether a search is running.
	public bool IsActive { get; private set; }

	public void Show()
	{
		IsActive = true;
		NGUITools.SetActive(gameObject, true);
	}

	public void OnCancelSearchBtnClicked()
	{
		IsActive = false;
		NGUITools.SetActive(gameObject, false);
	}
}
