using System.Collections.Generic;
using Sfs2X.Entities.Variables;

/// <summary>
/// An obstacle that shells break (the training round's targets): the server keeps it as an MMO
/// item whose variable h is its health. At 0 it is destroyed: shells pass it, and it goes from
/// sight.
/// </summary>
public class DestroyableObstacleController : GameWorldObjectController
{
	public bool IsDestroyed { get; private set; }

	public override void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
	{
		IMMOItemVariable health = dataVariables.Find(v => v.Name == "h");
		if (!IsDestroyed && health != null && health.GetIntValue() <= 0)
		{
			IsDestroyed = true;
			CachedCollider.enabled = false;
			DisappearFromWorld(0f, 0.5f);
		}
	}
}
