using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upper-left battle menu on the player's turn: command, info, mission, option and tactics
/// buttons, and the player's tactics points. The command button (a SelectButton) shows or hides
/// the info, mission and option buttons.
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
    /// <summary>Tactics points of the side in control, as "points/max".</summary>
    public Text tpText;
    public Image tpBar;

    public BattleController bCtrl;

    public void ShowTP()
    {
        int tp = bCtrl.playerTP;
        int tpMax = bCtrl.playerTPMax;
        if (bCtrl.sideTurn[bCtrl.currentSide] == Sides.PlayerAid)
        {
            tp = bCtrl.playerAidTP;
            tpMax = bCtrl.playerAidTPMax;
        }
        tpText.text = tp + "/" + tpMax;
        tpBar.fillAmount = (float)tp / tpMax;
    }

    /// <summary>
    /// Shows or hides the info, mission and option buttons.
    /// </summary>
    public void ShowCommands(bool show)
    {
        infoButton.gameObject.SetActive(show);
        missionButton.gameObject.SetActive(show);
        optionButton.gameObject.SetActive(show);
    }

    public IEnumerator ICommandOff()
    {
        SelectButton select = commandButton.GetComponent<SelectButton>();
        if (select.selected)
        {
            select.Select();
        }
        ShowCommands(false);
        yield return new WaitForSeconds(0.1f);
    }
}
