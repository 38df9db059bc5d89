using UnityEngine;

/// <summary>
/// The control points' widget of the game screen: the colours a point shows for the user's team,
/// the opponents and no one.
/// </summary>
public class ControlPointsUIWidget : CachedMonoBehaviour
{
	private static ControlPointsUIWidget instance;

	[SerializeField]
	protected Color userTeamColor = new Color(0.2f, 0.6f, 1f);

	[SerializeField]
	protected Color opponentTeamColor = new Color(1f, 0.25f, 0.2f);

	[SerializeField]
	protected Color neutralColor = Color.white;

	public static ControlPointsUIWidget Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType<ControlPointsUIWidget>();
			}
			return instance;
		}
	}

	public Color UserTeamColor
	{
		get { return userTeamColor; }
	}

	public Color OpponentTeamColor
	{
		get { return opponentTeamColor; }
	}

	public Color NeutralColor
	{
		get { return neutralColor; }
	}
}
