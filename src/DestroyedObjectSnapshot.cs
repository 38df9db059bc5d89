/*
 * Decoded destruction event: server time, then object id, read in that order.
 */
using UnityEngine;

public class DestroyedObjectSnapshot : EntitySnapshot
{
	public int goid;
	public long serverTime;

	public DestroyedObjectSnapshot()
	{
	}

	public void SetupWithReader(BitBufferReader reader)
	{
		serverTime = reader.getLong();
		goid = reader.getInt();
	}
}
