using System;

/// <summary>
/// Map objects of which a spawner picks one group, each with how many of it to spawn; the concrete class lets the
/// editor serialize the generic group.
/// </summary>
[Serializable]
public class SpawnProbabilityGroup : ProbabilityGroup<SpawnGroupItem>
{
}
