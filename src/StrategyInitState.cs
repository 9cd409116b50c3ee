/*
 * Builds the strategy map on entry and picks the next state. Init creates fog, lanes, fleets and
 * planets and centers the camera. It then goes to StrategyMainState, unless a battle report exists
 * whose attacking fleet belongs to another faction, in which case it goes to
 * StrategyEnemyMonthState.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;

public class StrategyInitState : StrategyState
{
    public override void Enter()
    {
        base.Enter();
        owner.fadeIn.SetActive(true);
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        owner.UILanguage.MainMenuShow();
        owner.CreateFog();
        owner.CreateLanes();
        owner.CreateFleets();
        owner.CreatePlanets();
        Point camPoint = new Point(0, 0);
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        int planetId = faction.GetGreatestPlanet();
        // A positive id from GetGreatestPlanet centers the camera on that planet. Otherwise it
        // uses the leader's fleet with lost equal to 0, and stays at (0, 0) if there is none.
        if (planetId > 0)
        {
            camPoint = Informations.Instance.GetPlanet(planetId).point;
        }
        else
        {
            // The loop runs from the end and overwrites camPoint on each match, so the matching
            // fleet with the lowest index wins.
            for (int j = faction.fleets.Count - 1; j >= 0; j--)
            {
                Fleet fleet = faction.fleets[j];
                if (fleet.commander == faction.leader && fleet.lost == 0)
                {
                    camPoint = fleet.point;
                }
            }
        }
        owner.SetCam(this.owner.PointtoPos(camPoint));
        yield return new WaitForSeconds(0.1f);
        owner.isCamControll = false;
        owner.selectPoint = new Point(-1, -1);
        if (Informations.Instance.battleReport != null)
        {
            if (Informations.Instance.battleReport.attackFleet.faction == Controller.playFaction)
            {
                this.owner.ChangeState<StrategyMainState>();
            }
            else
            {
                this.owner.ChangeState<StrategyEnemyMonthState>();
            }
        }
        else
        {
            this.owner.ChangeState<StrategyMainState>();
        }
        yield break;
    }
}
