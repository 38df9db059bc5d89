using UnityEngine;

/// <summary>
/// An evacuation point of the map.
/// </summary>
public class EvacpointController : MonoBehaviour
{
}
