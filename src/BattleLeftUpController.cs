using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upper-left battle menu on the player's turn: command, info, mission, option and tactics
/// buttons, and the player's tactics points.
/// </summary>
public class BattleLeftUpController : MonoBehaviour
{
    public Button commandButton;
    public Button infoButton;
    public Button missionButton;
    public Button optionButton;
    /// <summary>Tactics button of the non-Chinese layout.</summary>
    public Button tacticsButton;
    /// <summary>Tactics button of the Chinese layout.</summary>
    public Button tacticsCNButton;
    public Animator tacticsButtonAnim;
    public Animator tacticsButtonCNAnim;
    /// <summary>Sprite of the disabled tactics button.</summary>
    public Sprite tacticsButtonBandImage;
    /// <summary>Sprite of the disabled Chinese tactics button.</summary>
    public Sprite tacticsButtonBandCNImage;

    /// <summary>
    /// Refreshes the tactics points display.
    /// </summary>
    public void ShowTP()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Turns the command menu off (coroutine).
    /// </summary>
    public IEnumerator ICommandOff()
    {
        throw new System.NotImplementedException();
    }
}
