using UnityEngine;
using System.Collections;
using Rewired;

/// <summary>
/// Entered when the fleet menu's map click lands on a cell that holds both a planet and a fleet:
/// the tile select buttons ask which of the two is meant. The planet opens its management panel,
/// the fleet its fleet menu, and cancel goes back to the remembered fleet (backFleet).
/// </summary>
public class StrategyChooseFleetPlaentState : StrategyState
{
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        inState = true;
        owner.isCamControll = false;
        owner.tileSelectBack.gameObject.SetActive(true);
    }

    protected override void AddListeners()
    {
        owner.tileSelectPlanetButton.onClick.AddListener(delegate { StartCoroutine(ISelectPlanet()); });
        owner.tileSelectFleetButton.onClick.AddListener(delegate { StartCoroutine(ISelectFleet()); });
        owner.tileSelectCancelButton.onClick.AddListener(delegate { StartCoroutine(ICancel()); });
    }

    protected override void RemoveListeners()
    {
        owner.tileSelectPlanetButton.onClick.RemoveAllListeners();
        owner.tileSelectFleetButton.onClick.RemoveAllListeners();
        owner.tileSelectCancelButton.onClick.RemoveAllListeners();
    }

    public override void Exit()
    {
        owner.tileSelectBack.gameObject.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.tileSelectCancelButton.GetComponent<CloseButton>().Click();
            StartCoroutine(ICancel());
        }
    }

    /// <summary>
    /// Opens the planet's management with the manage tab selected; backFleet stays set, so the
    /// panel's back returns to the fleet.
    /// </summary>
    private IEnumerator ISelectPlanet()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            owner.upUICtrl.manageButton.GetComponent<SelectButton>().Select();
            owner.ChangeState<StrategyPlanetManageState>();
        }
    }

    /// <summary>
    /// The fleet menu takes the fleet at the selected point.
    /// </summary>
    private IEnumerator ISelectFleet()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            owner.backFleet = null;
            owner.ChangeState<StrategyFleetMainState>();
        }
    }

    private IEnumerator ICancel()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.1f);
            owner.selectPoint = owner.backFleet.point;
            owner.backFleet = null;
            owner.ChangeState<StrategyFleetMainState>();
        }
    }
}
