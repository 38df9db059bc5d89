using System;
using System.Collections.Generic;

/// <summary>
/// Things of which a spawner picks one, and the chance (0 to 1) that the group is picked.
/// </summary>
[Serializable]
public class ProbabilityGroup<T>
{
	public float probability;
	public List<T> items = new List<T>();
}
