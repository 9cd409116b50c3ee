using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner with the battle's name.
/// </summary>
public class BattleName : MonoBehaviour
{
}
