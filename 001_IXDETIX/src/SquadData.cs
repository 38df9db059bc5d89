/// <summary>
/// The party that the squad screen opens with, handed over as a screen parameter.
/// </summary>
[System.Serializable]
public class SquadData
{
}
