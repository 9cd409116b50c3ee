/*
 * Refreshes the turn banner. It rebuilds the flag icon from the player faction's colorStyle, names
 * the commander of the side whose turn it is, and shows the turn count read from BattleController.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnShowController : MonoBehaviour {


    public RectTransform flagBack;
    public Text fleetName;
    public Text turnNum;

    //BattleController的实例对象
    public BattleController bCtrl;

    public void Show()
    {
        // Old flag icons are removed before a new one is added, so repeated calls do not stack
        // flags.
        for (int j = flagBack.childCount - 1; j >= 0; j--)
        {
            Destroy(flagBack.GetChild(j).gameObject);
        }
        int colorStyle = Informations.Instance.GetFaction(Controller.playFaction).colorStyle;
        GameObject flagObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/FlagRound/flagRound" + colorStyle.ToString()));
        flagObject.transform.SetParent(flagBack, false);
        

        int commanderId = 0;
        // On a Player or PlayerAid turn, the name comes from that fleet's commander if the fleet
        // exists; every other case uses playFaction + 100 as the commander id.
        if (bCtrl.sideTurn[bCtrl.currentSide] == Sides.Player && bCtrl.playerFleet != null)
        {
            commanderId = bCtrl.playerFleet.commander;
        }
        else if (bCtrl.sideTurn[bCtrl.currentSide] == Sides.PlayerAid && bCtrl.playerAidFleet != null)
        {
            commanderId = bCtrl.playerAidFleet.commander;
        }
        else
        {
            commanderId = Controller.playFaction + 100;
        }
        fleetName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commanderId).name) + LanguageCollect.Instance.GetMenuName(2339);
        turnNum.text = LanguageCollect.Instance.GetMenuName(2338) + "    " + bCtrl.turnCount;
    }
}
