using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI of the close-up fight view.
/// </summary>
public class FightUIController : MonoBehaviour
{
}
