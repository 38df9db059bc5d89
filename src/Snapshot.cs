/*
 * Decodes one server state message into fixed pools of reusable entity records. SetupWithSFSData
 * reads a header and looks for a buffered snapshot whose ServerSeq equals the header's ServerAck
 * to use as a delta baseline. It then clears every Active flag and fills each section that is
 * present from that section's own byte array. Consumers should read only Active entries, because
 * inactive Data objects still hold values from earlier decodes. Snapshots order and compare by
 * TimeMillis.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using SFSAPI;
using UnityEngine;

public class Snapshot : IEquatable<Snapshot>, IComparable<Snapshot>
{
	/// <summary>
	/// Shared reader that ResetReader points at each section's bytes in turn, so sections are read
	/// one after another and never interleaved.
	/// </summary>
	private BitBufferReader bufferReader = new BitBufferReader();

	public Sfs2X.Entities.Data.SFSObject data;

	public AttributesChangedSnapshot attributesSnapshot = new AttributesChangedSnapshot();

	/// <summary>
	/// The local player's abilities' states: the first part of the abilities' section, before their
	/// uses.
	/// </summary>
	public AbilityStatesSnapshot abilitiesStateSnapshot = new AbilityStatesSnapshot();

	/// <summary>
	/// The local user's record, which is not marked Active in Players. It keeps its previous
	/// reference when the local user is absent from a message.
	/// </summary>
	public PlayerSnapshot LocalPlayer;
	public List<ActiveDataDecorator<PlayerSnapshot>> Players;
	public List<ActiveDataDecorator<GameObjectSnapshot>> DynamicObjects;
	/// <summary>
	/// Map from goId to record, rebuilt on each decode. A dynamic object with the same goId as a
	/// player replaces the player's entry, because objects are filled later.
	/// </summary>
	public Dictionary<int, EntitySnapshot> Entities;
	public List<ActiveDataDecorator<ShotSnapshot>> Shots;
	public List<ActiveDataDecorator<ExplosionSnapshot>> Explosions;
    public List<ActiveDataDecorator<AbilitySnapshot>> Abilities;
	public List<ActiveDataDecorator<DestroyedObjectSnapshot>> DestroyedObjecs;

	public List<ActiveDataDecorator<GODamageSnapshot>> GODamageObjecs;
	/// <summary>
	/// Pool sizes cap how many entries one message can fill: 8 players, 30 shots, 10 explosions, 30
	/// dynamic objects, 10 ability uses, 10 destroyed objects and 50 damage events.
	/// </summary>
	public Snapshot()
	{

		Entities = new Dictionary<int, EntitySnapshot>(40);

		Players = new List<ActiveDataDecorator<PlayerSnapshot>>(8);
		for (int i = 0; i < 8; i++)
		{
			Players.Add(new ActiveDataDecorator<PlayerSnapshot>(new PlayerSnapshot()));
		}

		Shots = new List<ActiveDataDecorator<ShotSnapshot>>(30);
		for (int i = 0; i < 30; i++)
		{
			Shots.Add(new ActiveDataDecorator<ShotSnapshot>(new ShotSnapshot()));
		}

		Explosions = new List<ActiveDataDecorator<ExplosionSnapshot>>(10);
		for (int i = 0; i < 10; i++)
		{
			Explosions.Add(new ActiveDataDecorator<ExplosionSnapshot>(new ExplosionSnapshot()));
		}

		DynamicObjects = new List<ActiveDataDecorator<GameObjectSnapshot>>(30);
		for (int i = 0; i < 30; i++)
		{
			DynamicObjects.Add(new ActiveDataDecorator<GameObjectSnapshot>(new GameObjectSnapshot()));
		}

        Abilities = new List<ActiveDataDecorator<AbilitySnapshot>>(10);
        for (int i = 0; i < 10; i++)
        {
            Abilities.Add(new ActiveDataDecorator<AbilitySnapshot>(new AbilitySnapshot()));
        }

		DestroyedObjecs = new List<ActiveDataDecorator<DestroyedObjectSnapshot>>(10);
		for (int i = 0; i < 10; i++)
		{
			DestroyedObjecs.Add(new ActiveDataDecorator<DestroyedObjectSnapshot>(new DestroyedObjectSnapshot()));
		}

		GODamageObjecs = new List<ActiveDataDecorator<GODamageSnapshot>>(50);
	    for (int i = 0; i < 50; i++)
	    {
            GODamageObjecs.Add(new ActiveDataDecorator<GODamageSnapshot>(new GODamageSnapshot()));

		}
    }

	public long TimeMillis { get; private set; }

	public int ServerSeq { get; private set; }

	public int ServerAck { get; private set; }

	public int ClientAck { get; private set; }

	public override string ToString()
	{
		return string.Format("t:{0} serAck:{2} serSeq:{3}", TimeMillis, (data != null) ? data.GetDump() : "null",ServerAck,ServerSeq);
	}

	public void SetupWithSFSData(Sfs2X.Entities.Data.SFSObject data, List<Snapshot> snapshotBuffer)
	{
		this.data = data;

		// The header holds four fields in fixed order: a long time, then ServerSeq, ClientAck and
		// ServerAck as ints.
		BitBufferReader snapshotReader = new BitBufferReader(data.GetByteArray(GetSnapshotResponseVariables.header).Bytes);

		TimeMillis = snapshotReader.getLong();
		ServerSeq = snapshotReader.getInt();
		ClientAck = snapshotReader.getInt();
		ServerAck = snapshotReader.getInt();
		Snapshot ackSnapshot = null;
		// Takes the first buffered snapshot whose ServerSeq equals ServerAck; for example, a
		// ServerAck of 57 selects ServerSeq 57. If nothing matches, or ServerAck is 0, sections
		// decode without a baseline.
		for (int i = 0, count = snapshotBuffer.Count; i < count && ServerAck != 0; i++)
		{
			if (snapshotBuffer[i].ServerSeq == ServerAck)
			{
				ackSnapshot = snapshotBuffer[i];
				break;
			}
		}
		// Must run after the baseline search and before any section is read. Attribute maps left
		// from the last decode would make AttributesChangedSnapshot's Add throw on duplicate keys.
		ResetCollections();

		if(data.ContainsKey(GetSnapshotResponseVariables.players))
		{
			byte[] playersData = data.GetByteArray(GetSnapshotResponseVariables.players).Bytes;
			if(playersData != null)
			{
				bufferReader.ResetReader(playersData);

				int index = 0;
				// Each section starts with a one-byte count, so it holds at most 255 entries.
				// Entries past the pool size stay unread, and other sections are not shifted
				// because each has its own array.
				byte playersCount = bufferReader.getByte();

				for (int count = Players.Count; index < playersCount && index < count; index++)
				{
					Players[index].Data.SetupWithReader(bufferReader, ackSnapshot);
					Entities[Players[index].Data.goId] = Players[index].Data;
					// The local user's record goes to LocalPlayer and stays inactive, so the
					// active entries in Players are only other players.
					if (Players[index].Data.userId == GameLogic.Instance.LocalPlayerUserId)
					{
						LocalPlayer = Players[index].Data;
					}
					else
					{
						Players[index].ActivateData();
					}
				}
			}
		}


		if(data.ContainsKey(GetSnapshotResponseVariables.shot))
		{
			var shotData = data.GetByteArray(GetSnapshotResponseVariables.shot).Bytes;
			if (shotData != null)
			{
				bufferReader.ResetReader(shotData);
				int i = 0;
				byte count = bufferReader.getByte();
				for (int size = Shots.Count; i < count && i < size; i++)
				{
					Shots[i].Data.SetupWithReader(bufferReader);
					Shots[i].ActivateData();
				}
			}
		}

		if(data.ContainsKey(GetSnapshotResponseVariables.explosions))
		{
			var explosionData = data.GetByteArray(GetSnapshotResponseVariables.explosions).Bytes;
			if (explosionData != null)
			{
				BitBufferReader explosionReader = new BitBufferReader(explosionData);
				int i = 0;
				byte count = explosionReader.getByte();
				for (int size = Explosions.Count; i < count && i < size; i++)
				{
					Explosions[i].Data.SetupWithReader(explosionReader);
					Explosions[i].ActivateData();
				}
			}
		}

		if(data.ContainsKey(GetSnapshotResponseVariables.gameObjects))
		{

			var dynamicObjects = data.GetByteArray(GetSnapshotResponseVariables.gameObjects).Bytes;
			if (dynamicObjects != null)
			{
				bufferReader.ResetReader(dynamicObjects);
				int i = 0;
				byte count = bufferReader.getByte();
				// Only this section logs an overflow, and the loop still stops at the pool size: a
				// count of 35 fills 30 records.
				if(count > DynamicObjects.Count)
				{
					Debug.LogError("Data count more than DynamicObject count");
				}
				for (int size = DynamicObjects.Count; i < count && i < size; i++)
				{
					DynamicObjects[i].Data.SetupWithReader(bufferReader, ackSnapshot);
					DynamicObjects[i].ActivateData();
					Entities[DynamicObjects[i].Data.goId] = DynamicObjects[i].Data;
				}
			}
		}

		if(data.ContainsKey(GetSnapshotResponseVariables.destroyedGameObjects)) //destroyed objects
		{
			var destroyedObjectsData = data.GetByteArray(GetSnapshotResponseVariables.destroyedGameObjects).Bytes;
			if (destroyedObjectsData != null)
			{
				bufferReader.ResetReader(destroyedObjectsData);
				int i = 0;
				byte count = bufferReader.getByte();
				for (int size = DestroyedObjecs.Count; i < count && i < size; i++)
				{
					DestroyedObjecs[i].Data.SetupWithReader(bufferReader);
					DestroyedObjecs[i].ActivateData();
				}
			}
		}

        if (data.ContainsKey(GetSnapshotResponseVariables.gameObjectAbilities)) //abilities
        {
            var abilities = data.GetByteArray(GetSnapshotResponseVariables.gameObjectAbilities).Bytes;
            if (abilities != null)
            {
                bufferReader.ResetReader(abilities);
                // This byte array holds the ability states first, then a count byte and the
                // ability uses, so this call must come before getByte.
                abilitiesStateSnapshot.SetupWithReader(bufferReader, ackSnapshot);
                int i = 0;
                byte count = bufferReader.getByte();
                for (int size = Abilities.Count; i < count && i < size; i++)
                {
                    Abilities[i].Data.SetupWithReader(bufferReader);
                    Abilities[i].ActivateData();
                }
            }
        }

	    if (data.ContainsKey(GetSnapshotResponseVariables.gameObjectDamage)) //GODamage
	    {
	        var damageData = data.GetByteArray(GetSnapshotResponseVariables.gameObjectDamage).Bytes;
	        if (damageData != null)
	        {
	            bufferReader.ResetReader(damageData);
	            int i = 0;
	            byte count = bufferReader.getByte();
	            for (int size = GODamageObjecs.Count; i < count && i < size; i++)
	            {
                    GODamageObjecs[i].Data.SetupWithReader(bufferReader);
	                GODamageObjecs[i].ActivateData();
	            }
	        }
	    }

		if(data.ContainsKey(GetSnapshotResponseVariables.attributesChanged))
		{
			byte[] attributes = data.GetByteArray(GetSnapshotResponseVariables.attributesChanged).Bytes;
			if(attributes != null)
			{
				bufferReader.ResetReader(attributes);
				// The attributes are a single record rather than a pooled list: the baseline
				// values are copied into it and this message's entries are merged on top.
				attributesSnapshot.SetupWithReader(bufferReader, ackSnapshot); // по дефолту значения из самого класса, если null
			}
		}
	}

	private void ResetCollections()
	{
		for (int i = 0; i < Players.Count; i++)
		{
			Players[i].Active = false;
		}
		for (int i = 0; i < Shots.Count; i++)
		{
			Shots[i].Active = false;
		}
		for (int i = 0; i < Explosions.Count; i++)
		{
			Explosions[i].Active = false;
		}
		for (int i = 0; i < DynamicObjects.Count; i++)
		{
			DynamicObjects[i].Active = false;
		}
        for (int i = 0; i < Abilities.Count; i++)
        {
            Abilities[i].Active = false;
        }
		for (int i = 0; i < DestroyedObjecs.Count; i++)
		{
			DestroyedObjecs[i].Active = false;
		}
		
		for (int i = 0; i < GODamageObjecs.Count; i++)
		{
			GODamageObjecs[i].Active = false;
		}
		// The pools keep their Data objects to overwrite later, while Entities and the attribute
		// maps are emptied outright.
		Entities.Clear();
		attributesSnapshot.Clear();
    }

	/// <summary>
	/// Ordering and equality use only TimeMillis, so two snapshots with the same server time
	/// compare as equal.
	/// </summary>
	public int CompareTo(Snapshot other)
	{
		return TimeMillis.CompareTo(other.TimeMillis);
	}

	public bool Equals(Snapshot other)
	{
		return TimeMillis.Equals(other.TimeMillis);
	}

    /// <summary>
    /// With ServerSeq at 0 this instance can't be chosen as a baseline, because the lookup skips a
    /// ServerAck of 0.
    /// </summary>
    public void Reset()
    {
		ServerSeq = 0;
    }
}
