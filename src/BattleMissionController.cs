using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle mission panel.
/// </summary>
public class BattleMissionController : MonoBehaviour
{
    public Button backButton;

    public void Show()
    {
        throw new System.NotImplementedException();
    }
}
