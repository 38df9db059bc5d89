/*
 * Holds a shot count, speed, shot time and four per-ability maps from attribute id to value,
 * decoded as a delta. SetupWithReader starts from the baseline snapshot's copy when one is given,
 * then applies the message's fields on top. Clear empties only the maps; the three scalars keep
 * their last values and serve as prior values when there is no baseline.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributesChangedSnapshot
{
	public byte shootCount;
	public float speed;
	public float shotTime;
	/// <summary>
	/// The slot index is a 2-bit value from the stream, so four slots cover indexes 0 to 3.
	/// </summary>
	public Dictionary<int, float>[] abilityAttributes = new Dictionary<int, float>[4]
	{
		new Dictionary<int, float>(),
		new Dictionary<int, float>(),
		new Dictionary<int, float>(),
		new Dictionary<int, float>(),
	};

	public AttributesChangedSnapshot()
	{
	}

	public void SetupWithReader(BitBufferReader reader, Snapshot ackSnapshot = null)
	{
		if (ackSnapshot != null)
		{
			shootCount = ackSnapshot.attributesSnapshot.shootCount;
			speed = ackSnapshot.attributesSnapshot.speed;
			shotTime = ackSnapshot.attributesSnapshot.shotTime;
			for (int i = 0; i < 4; i++)
			{
				if (ackSnapshot.attributesSnapshot.abilityAttributes[i].Count > 0)
				{
					foreach (var keyValuePair in ackSnapshot.attributesSnapshot.abilityAttributes[i])
					{
						// Add throws on a duplicate key, so these maps must be empty here;
						// Snapshot's ResetCollections calls Clear before each decode.
						abilityAttributes[i].Add(keyValuePair.Key, keyValuePair.Value);
					}
				}
			}
		}

		speed = reader.getOptionalFloat(speed);
		shootCount = reader.getOptionalByte(shootCount);
		shotTime = reader.getOptionalFloat(shotTime);
		// Each entry is preceded by a 1 bit, and a 0 bit ends the list; an id that is already
		// present is overwritten.
		while (reader.getBit())
		{
			byte abilityIndex = reader.getBits(2);
			int attributeId = reader.getInt();
			float attributeValue = reader.getFloat();
			if (abilityAttributes[abilityIndex].ContainsKey(attributeId))
			{
				abilityAttributes[abilityIndex][attributeId] = attributeValue;
			}
			else
			{
				abilityAttributes[abilityIndex].Add(attributeId, attributeValue);
			}
		}
	}

	public void Clear()
	{
		for (int i = 0; i < 4; i++)
		{
			abilityAttributes[i].Clear();
		}
	}
}
