/// <summary>
/// Which way a snapshot's object faces, in degrees.
/// </summary>
public interface IAngle
{
	float DegreesAngle { get; }
}
