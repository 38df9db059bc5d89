using UnityEngine;

/// <summary>
/// Geometry of colliders.
/// </summary>
public static class ColliderExtensions
{
	// The box's eight corners in world space. An index's bits pick the positive side: 1 of x, 2 of y, 4 of z; so
	// 1, 0, 4, 5 go round the bottom face (the map export's ground footprint).
	public static Vector3[] GetWorldCorners(this BoxCollider collider)
	{
		Vector3 half = collider.size * 0.5f;
		Vector3[] corners = new Vector3[8];
		int index = 0;
		for (int z = -1; z <= 1; z += 2)
		{
			for (int y = -1; y <= 1; y += 2)
			{
				for (int x = -1; x <= 1; x += 2)
				{
					Vector3 local = collider.center + Vector3.Scale(half, new Vector3(x, y, z));
					corners[index++] = collider.transform.TransformPoint(local);
				}
			}
		}

		return corners;
	}
}
