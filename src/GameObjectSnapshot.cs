/*
 * Decodes one networked game object's state as a delta against the entry with the same goId in a
 * baseline snapshot. SetupWithReader clears a few fields, copies the baseline's stored values when
 * an active match exists, then reads mapId, position, angle and a flag byte. It then reads each
 * optional section only if that section's flag bit is set. The sections are read in the order
 * radius, velocity, team, health, hpState, and the sender's order must match. The getters expose
 * the results as 2D values or as 3D values on the ground plane.
 */
using UnityEngine;

public class GameObjectSnapshot : EntitySnapshot, IPosition, IAngle, IVelocityData, IHealthData,IHpStateData, ITeamIdData
{
	public int goId;
	public int mapId;

	/// <summary>
	/// Bits of dataFlags: 0x1 velocity, 0x2 team id, 0x4 health, 0x8 hpState, 0x10 radius. A
	/// cleared bit means that section is not read at all.
	/// </summary>
	private static Extensions.BitMaskPacker velocityDataFlag = new Extensions.BitMaskPacker(0x1);
	private static Extensions.BitMaskPacker teamIdDataFlag = new Extensions.BitMaskPacker(0x2);
	private static Extensions.BitMaskPacker healthDataFlag = new Extensions.BitMaskPacker(0x4);
	private static Extensions.BitMaskPacker hpStateDataFlag = new Extensions.BitMaskPacker(0x8);
	private static Extensions.BitMaskPacker radiusDataFlag = new Extensions.BitMaskPacker(0x10);

	protected Vector3 position3;
	protected float angle;

	protected Vector3 velocity3;
	protected float health;
	protected byte healthPercent;
	protected float maxHealth;
	protected byte teamId;
	protected float radius;
	protected byte hpState;

	protected byte dataFlags;
	protected Vector2 position;

	protected Vector2 velocity;
	protected short velocityLength;
	protected float velocityAngle;

	public GameObjectSnapshot()
	{
	}

	// IPosition

	public Vector2 V2Position { get { return position; } }
	/// <summary>
	/// Maps 2D y onto 3D z at height 0 and reuses one field instead of building a new vector; the
	/// caller gets a struct copy.
	/// </summary>
	public Vector3 V3Position
	{ 
		get 
		{
			position3.Set(position.x, 0, position.y);
			return position3;
		}
	}

	// IAngle

	public float DegreesAngle { get { return angle; } }

	// IVelocityData
	#region IVelocityData implementation

	public bool HasVelocityData { get { return velocityDataFlag.UnpackVariable(dataFlags) == 1; } }

	public Vector2 V2Velocity { get { return velocity; } }
	public Vector3 V3Velocity
	{
		get
		{
			velocity3.Set(velocity.x, 0, velocity.y);
			return velocity3;
		}
	}

	#endregion


	public bool HasHealthData { get { return healthDataFlag.UnpackVariable(dataFlags) == 1; } }
	public float Health { get { return health; } }
	public float MaxHealth { get { return maxHealth; } }

	public bool HasTeamIdData { get { return teamIdDataFlag.UnpackVariable(dataFlags) == 1; } }
	public byte TeamId { get { return teamId; } }

	public bool HasRadiusData { get { return radiusDataFlag.UnpackVariable(dataFlags) == 1; } }
	public float Radius { get { return radius; } }

	public bool HasHpStateData { get { return hpStateDataFlag.UnpackVariable(dataFlags) == 1; } }
	public byte HpState { get { return hpState; } }

	public void SetupWithReader(BitBufferReader reader, Snapshot ackSnapshot = null)
	{
        Clear();

        // One leading bit is consumed and not used, which leaves the reader at goId.
        reader.getBit();

		goId = reader.getInt();

		GameObjectSnapshot ackData = null;
		if (ackSnapshot != null)
		{
			// There is no break, so if several active entries share a goId the last one wins.
			// Inactive pooled entries are skipped and never act as a baseline.
			for (int i = 0, count = ackSnapshot.DynamicObjects.Count; i < count; i++)
			{
				if (ackSnapshot.DynamicObjects[i].Active && ackSnapshot.DynamicObjects[i].Data.goId == goId)
				{
					ackData = ackSnapshot.DynamicObjects[i].Data;
				}
			}
		}
		if (ackData != null)
		{
			teamId = ackData.teamId;

			position = ackData.position;
			velocityLength = ackData.velocityLength;
			velocityAngle = ackData.velocityAngle;
			angle = ackData.angle;

			healthPercent = ackData.healthPercent;
			maxHealth = ackData.maxHealth;
			mapId = ackData.mapId;

			// dataFlags is copied as well, so it serves as the prior value for the flag read
			// below. Health itself is not copied: it is recomputed only when health data is
			// present.
			dataFlags = ackData.dataFlags;
			radius = ackData.radius;

			hpState = ackData.hpState;
		}

		mapId = reader.getOptionalInt(mapId);
		position.Set(reader.getOptionalFloat(position.x), reader.getOptionalFloat(position.y));
		angle = ReadAngle(reader, angle);
		dataFlags = reader.getOptionalByte(dataFlags);

		if(HasRadiusData)
		{
			radius = reader.getOptionalFloat(radius);
		}

        if (HasVelocityData)
        {
            velocityLength = reader.getOptional10Bits(velocityLength);
            velocityAngle = ReadAngle(reader, velocityAngle);
            // velocityLength is in tenths, and its 10 bits give at most 102.3. For example, 50 at
            // angle 90 gives a velocity of roughly (5, 0).
            velocity = VelocityFromScalarAndDirection(velocityLength / 10f, velocityAngle);
        }

        if (HasTeamIdData)
        {
            teamId = reader.getOptionalByte(teamId);
        }

        if (HasHealthData)
        {
            // Health arrives as a 7-bit percent of maxHealth: 40 percent of 250 gives 100.
            healthPercent = reader.getOptional7Bits(healthPercent);
            maxHealth = reader.getOptionalFloat(maxHealth);
            health = (maxHealth * healthPercent) / 100;
        }

		if (HasHpStateData)
		{
			hpState = reader.getOptionalByte(hpState);
		}
	}

	/// <summary>
	/// After this, velocity stays zero unless the velocity flag is set, and health stays zero
	/// unless the health flag is set. Position, angle, mapId, radius and dataFlags are not reset,
	/// so without a baseline this pooled record's previous values are passed as the prior values.
	/// </summary>
	private void Clear()
	{
		velocity.Set(0, 0);
		teamId = 0;
		health = 0;
		maxHealth = 0;
		hpState = 0;
	}

	public override string ToString()
	{
		return string.Format("[GameObjectSnapshot: V2Position={0}, V3Position={1}, V2Velocity={2}, V3Velocity={3}, DegreesAngle={4}, mapid={5}, goid={6}]", V2Position, V3Position, V2Velocity, V3Velocity, DegreesAngle, mapId, goId);
	}
}
