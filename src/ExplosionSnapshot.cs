/*
 * Decoded explosion event: server time, type and ground position, read in that fixed order.
 * targetV3 lifts the point 0.02 above the ground plane.
 */
using UnityEngine;

public class ExplosionSnapshot : EntitySnapshot
{
	public long serverTime;
	public int eType;
	public float px;
	public float py;

	public ExplosionSnapshot()
	{
		
	}

	public Vector2 targetV2
	{
		get { return new Vector2(px, py); }
	}

	public Vector3 targetV3
	{
		get { return new Vector3(px, 0.02f, py); }
	}

	public void SetupWithReader(BitBufferReader reader)
	{
		serverTime = reader.getLong();
		eType = reader.getInt();
		px = reader.getFloat();
		py = reader.getFloat();
	}
}
