using UnityEngine;

/// <summary>
/// A world entity that the server keeps.
/// </summary>
public class NetworkEntityController : MonoBehaviour
{
}
