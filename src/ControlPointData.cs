/// <summary>
/// A control point of the map, from the server's control points list (cplu): the team capturing it
/// and how fast (percent a second), its capture so far (in percent), and the team that scores with it.
/// </summary>
public class ControlPointData
{
	public int index;
	public int capturingTeamId;
	public float capturingSpeed;
	public int scoringTeamId;

	public float CapturingProgress { get; set; }
}
