using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for disbanding one of the player's fleets.
/// </summary>
public class FleetDisbandController : MonoBehaviour
{
}
