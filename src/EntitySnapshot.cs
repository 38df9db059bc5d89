/*
 * Base for the decoded entity records, with shared helpers for decoding angles and velocities.
 */
using UnityEngine;

public class EntitySnapshot
{
	public EntitySnapshot()
	{

	}

	#region Methods for serialize

	public static Vector2 VelocityFromScalarAndDirection(float scalar, float angleInDegrees)
	{
		Vector2 result;
		// An angle of 0 degrees points along +y and 90 degrees along +x.
		float angleInRadians = 0.017453292f * angleInDegrees;
		result.x = Mathf.Sin(angleInRadians) * scalar;
		result.y = Mathf.Cos(angleInRadians) * scalar;
		return result;
	}


    public static float ReadAngle(BitBufferReader reader, float previousValue)
    {
        if (reader.getBit())
        {
            // Ten bits map 0..1023 to 0..359.65 degrees in steps of 0.3515625; for example, 256
            // gives 90.
            return reader.get10Bits() * 360f / 1024f;
        }
        return previousValue;
    }

	#endregion
}
