/// <summary>
/// An obstacle that shells break (the training round's targets): the game server keeps it as a
/// dynamic object of its snapshots, and destroys it at no health. Destroyed, shells pass it, and it
/// goes from the world.
/// </summary>
public class DestroyableObstacleController : GameWorldObjectController
{
	public bool IsDestroyed { get; private set; }

	public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		IsDestroyed = true;
		CachedCollider.enabled = false;
		base.PrepareForRemoveFromWorld(onFinished);
	}
}
