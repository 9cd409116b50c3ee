using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the battle UI texts to the selected language.
/// </summary>
public class BattleUILangeuage : MonoBehaviour
{
    public void MainMenuShow()
    {
        throw new System.NotImplementedException();
    }
}
