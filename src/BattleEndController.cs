using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle result panel, with exit, refight and retreat buttons.
/// </summary>
public class BattleEndController : MonoBehaviour
{
    public Button exitButton;
    public Button refightButton;
    public Button retreatButton;

    public void Show(BattleReport report)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows the troops destroyed in the battle (coroutine).
    /// </summary>
    public IEnumerator TroopDestroyCheckShow()
    {
        throw new System.NotImplementedException();
    }
}
