using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle state that opens the player's turn: the turn banner, fleet arrivals in the first turns,
/// the side's tactics points and lasting effects, and the player's menu, then hands over to
/// BattlePlayerTurnState.
/// </summary>
public class BattlePlayerTurnBeginState : BattleState
{
    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = true;
        StartCoroutine(Begin());
    }

    private IEnumerator Begin()
    {
        owner.PlayBackgroundMusic();
        Sides side = owner.sideTurn[owner.currentSide];

        // The computer side's panel gives way to the player's.
        if (owner.leftUpCOMCtrl.gameObject.activeSelf)
        {
            owner.leftUpCOMCtrl.GetComponent<RectTransform>().AnchorTo(owner.upmenuTransformLeft, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.leftUpCOMCtrl.gameObject.SetActive(false);
        }

        owner.turnShowCtrl.gameObject.SetActive(true);
        owner.turnShowCtrl.Show();
        yield return new WaitForSeconds(1f);
        owner.turnShowCtrl.gameObject.SetActive(false);

        // Fleet arrivals and the AI check run only during the first four turns, as for the others.
        if (owner.turnCount < 5)
        {
            yield return StartCoroutine(owner.FleetEnter());
            owner.CheckAI();
        }

        // The side gains tacticsAutoAdd points while one of its troops is on the field and its
        // commander is a real one (1 to 99).
        List<Troop> ours = owner.GetOurSide(side);
        Fleet fleet = side == Sides.Player ? owner.playerFleet : owner.playerAidFleet;
        if (ours.Count > 0 && fleet != null && fleet.commander > 0 && fleet.commander < 100)
        {
            owner.AddTp(side, Informations.tacticsAutoAdd);
        }

        // Lasting effects and tile recovery, which also make the troops ready again; in the first
        // turn only the flagship's lead talent 50 works.
        for (int i = ours.Count - 1; i >= 0; i--)
        {
            if (owner.turnCount > 1)
            {
                yield return StartCoroutine(ours[i].BuffPass(true));
                if (!ours[i].isDestory && !ours[i].isRetreat)
                {
                    yield return StartCoroutine(ours[i].TurnCheck());
                }
            }
            else if (owner.InLeadRange(ours[i]) && ours[i].unit.Commander != null && ours[i].unit.Commander.talent == 50)
            {
                ours[i].AddEffect(new TroopEffect(66, 1));
                yield return StartCoroutine(ours[i].TextAnim(145));
            }
        }

        if (!owner.leftUpCtrl.gameObject.activeSelf)
        {
            owner.leftUpCtrl.GetComponent<RectTransform>().anchoredPosition = owner.upmenuTransformLeft;
            owner.leftUpCtrl.gameObject.SetActive(true);
            owner.leftUpCtrl.GetComponent<RectTransform>().AnchorTo(owner.upmenuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.2f);
        }
        owner.leftUpCtrl.ShowCommands(false);
        owner.leftUpCtrl.ShowTP();
        owner.TurnEndBack.SetActive(true);
        owner.ChangeState<BattlePlayerTurnState>();
    }
}
