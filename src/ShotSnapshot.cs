/*
 * Decoded shot event: server time, object id and target point, read in that order. The target is
 * exposed in 2D or on the 3D ground plane.
 */
using UnityEngine;

public class ShotSnapshot : EntitySnapshot
{
	public int goid;
	public long serverTime;
	public float tx;
	public float ty;

	public ShotSnapshot()
	{

	}

    public Vector2 targetV2
    {
        get { return new Vector2(tx, ty); }
    }

    public Vector3 targetV3
    {
        get { return new Vector3(tx, 0, ty); }
    }

    public void SetupWithReader(BitBufferReader reader)
    {
		serverTime = reader.getLong();
		goid = reader.getInt();
		tx = reader.getFloat();
		ty = reader.getFloat();
	}
}
