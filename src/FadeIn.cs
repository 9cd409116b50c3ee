using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fade-in, played when its GameObject is activated.
/// </summary>
public class FadeIn : MonoBehaviour
{
}
