using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle options panel.
/// </summary>
public class BattleOptionUI : MonoBehaviour
{
    public Button backButton;

    public void Show()
    {
        throw new System.NotImplementedException();
    }
}
