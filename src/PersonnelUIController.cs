using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Personnel panel listing the player's commanders.
/// </summary>
public class PersonnelUIController : MonoBehaviour
{
}
