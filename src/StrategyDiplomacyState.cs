/*
 * Runs the strategy layer's diplomacy screen as a state. On entry it slides the diplomacy panel
 * in, wires one listener per faction flag, and fills the option buttons according to how the
 * player's faction stands with the selected target: suzerain, vassal, ally, another faction's
 * vassal, enemy or neutral. Each option works in two steps. A preview coroutine writes a predicted
 * verdict into the detail text and arms the act button. An act coroutine then slides the panel
 * out, marks the target in diplomacyOver, repeats the same Check call, applies the outcome to the
 * Faction objects, rebuilds the map and plays dialogue before UIIn brings the panel back. Some
 * options open a picker in which inChoosePlaent routes right-click and the picker cancel to
 * IOptionAskPlanetCancel. After an annexation, the prisonerDeal flag hands control back and forth
 * between PrisonerDeal and the prisoner panel, one prisoner at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rewired;
using UnityEngine.EventSystems;

/// <summary>
/// State object driven through owner, which supplies the UI controllers (diplomacyCtrl,
/// dialogueCtrl, upUICtrl, prisonerCtrl), the map rebuild calls and the state switch. All faction
/// data is read and written through Informations.Instance, with Controller.playFaction as the
/// player's id.
/// </summary>
public class StrategyDiplomacyState : StrategyState
{
    /// <summary>
    /// True only while the panel is fully shown and wired. UIIn sets it last, after its slide and
    /// option setup; UIOut and IBackButton clear it. Because of this, right-click in Update is
    /// ignored during slides and while dialogue covers the screen.
    /// </summary>
    bool inState;
    /// <summary>
    /// True while a sub-picker (planets to ask for or give, enemies, proposal targets) covers the
    /// option list. It makes right-click act as the picker cancel, stops ISelectTargetFaction from
    /// switching targets, and in SetActGivePlanet also serves as a guard against re-entry.
    /// </summary>
    bool inChoosePlaent;
    /// <summary>
    /// Handshake between PrisonerDeal and the prisoner panel. PrisonerDeal sets it true after
    /// showing a prisoner and waits each frame until IPrisonerRecruit or IIPrisonerRelease sets it
    /// back to false.
    /// </summary>
    bool prisonerDeal;

    /// <summary>
    /// Holds indices into player.planets, not planet ids, for the planets ticked in the give-planet
    /// picker. IOptionGivePlanet clears it when the picker opens, and IActGivePlanet turns the
    /// indices into ids only when the gift is carried out.
    /// </summary>
    List<int> offerPlanetsList;

    /// <summary>
    /// Turns on the dialogue mask and turns off camera control for the time the state is active;
    /// Exit turns the mask off again. A fresh list is created so that no planet picks survive from
    /// an earlier visit.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        owner.dialogueCtrl.mask.SetActive(true);
        owner.isCamControll = false;
        prisonerDeal = false;
        offerPlanetsList = new List<int>();
        // UIIn is a coroutine, so Enter returns before the panel has finished sliding in and
        // before inState becomes true.
        StartCoroutine(UIIn());
    }
    /// <summary>
    /// Only the picker cancel and back buttons are wired here. Flag, option, act and picker buttons
    /// are wired later by UIIn, OptionsAddLister and the IOption coroutines, because their handlers
    /// depend on the selected target.
    /// </summary>
    protected override void AddListeners()
    {
        owner.diplomacyCtrl.choosePlanetCancelButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionAskPlanetCancel());
        });
        owner.diplomacyCtrl.backButton.onClick.AddListener(delegate
        {
            StartCoroutine(IBackButton());
        });
    }
    /// <summary>
    /// Also clears the act button and the picker up/down buttons, so handlers armed by a preview or
    /// a picker do not outlive the state. IBackButton calls this before the panel slides out.
    /// </summary>
    protected override void RemoveListeners()
    {
        owner.diplomacyCtrl.choosePlanetCancelButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.backButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// inChoosePlaent is reset so that a later Enter does not start with right-click routed to the
    /// picker cancel.
    /// </summary>
    public override void Exit()
    {
        inChoosePlaent = false;
        owner.dialogueCtrl.mask.SetActive(false);
        base.Exit();
    }
    /// <summary>
    /// Right mouse on Rewired player 0 works as a shortcut for the on-screen button that fits the
    /// moment: the picker cancel while a picker is open, otherwise the back button.
    /// </summary>
    void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            if (inChoosePlaent)
            {
                // Click() is called on the button's own component, and the same coroutine its
                // onClick listener would start is started directly here, because calling Click()
                // does not go through onClick.
                owner.diplomacyCtrl.choosePlanetCancelButton.GetComponent<TalkUIButton>().Click();
                StartCoroutine(IOptionAskPlanetCancel());
            }
            else
            {
                owner.diplomacyCtrl.backButton.GetComponent<RightUIButton>().Click();
                StartCoroutine(IBackButton());
            }
        }
    }
    /// <summary>
    /// Places the panel at the right-hand anchor, activates it and slides it to the centre over 0.2
    /// s. It hides the picker backdrop and clears inChoosePlaent, so the panel always returns
    /// showing the option list. Every act coroutine ends by starting this again, whether through a
    /// dialogue callback or directly.
    /// </summary>
    IEnumerator UIIn()
    {
        inChoosePlaent = false;
        owner.diplomacyCtrl.GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
        owner.diplomacyCtrl.gameObject.SetActive(true);
        owner.diplomacyCtrl.choosePlanetBack.SetActive(false);
        owner.diplomacyCtrl.Show();
        owner.diplomacyCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
        // The flags, options and inState are set up only after the slide, so no click or
        // right-click is handled while the panel is still moving.
        yield return new WaitForSeconds(0.2f);
        // The faction id of each flag is read into a local inside the loop, so every delegate
        // captures its own id. The listener passes that id, not the loop index, to
        // ISelectTargetFaction.
        for (int i = owner.diplomacyCtrl.flagButtons.Count - 1; i >= 0; i--)
        {
            int factionId = owner.diplomacyCtrl.flagButtons[i].GetComponent<FactionIcon>().id;
            owner.diplomacyCtrl.flagButtons[i].onClick.AddListener(delegate
            {
                StartCoroutine(ISelectTargetFaction(factionId));
            });
        }
        // Rebuilds the option handlers for whatever target diplomacyCtrl currently holds. After an
        // action the same target's options are rebuilt against the new relations and the
        // diplomacyOver flag.
        OptionsAddLister();
        inState = true;
    }
    /// <summary>
    /// Does nothing when the panel is already inactive, so act coroutines can call it without
    /// checking first. inState is cleared before the 0.2 s slide, so input is dropped while the
    /// panel moves.
    /// </summary>
    IEnumerator UIOut()
    {
        if (owner.diplomacyCtrl.gameObject.activeSelf)
        {
            inState = false;
            owner.diplomacyCtrl.GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.diplomacyCtrl.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// inState is cleared and all listeners are removed first. This stops a second back press or
    /// right-click during the 0.1 s sound delay or the slide from starting another exit.
    /// </summary>
    IEnumerator IBackButton()
    {
        inState = false;
        RemoveListeners();

        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.1f);

        // If the top bar's diplomacy button still reports selected, Select() is called on it once
        // more before the screen closes.
        if (owner.upUICtrl.diplomacyButton.GetComponent<SelectButton>().selected)
        {
            owner.upUICtrl.diplomacyButton.GetComponent<SelectButton>().Select();
        }

        yield return StartCoroutine(UIOut());

        // When the screen was opened from a fleet (owner.backFleet set), the fleet's point becomes
        // the map selection. The reference is cleared before the switch, so a later visit opened
        // without a fleet returns to StrategyMainState.
        if (owner.backFleet != null)
        {
            owner.selectPoint = owner.backFleet.point;
            owner.backFleet = null;
            owner.ChangeState<StrategyFleetMainState>();
        }
        else
        {
            owner.ChangeState<StrategyMainState>();
        }
    }
    /// <summary>
    /// Ignores a click on the flag that is already selected, and any flag click while a picker is
    /// open. Otherwise it selects the new target and rebuilds the options after a 0.1 s sound
    /// delay.
    /// </summary>
    IEnumerator ISelectTargetFaction(int factionId)
    {
        if (owner.diplomacyCtrl.target != factionId && !inChoosePlaent)
        {
            owner.diplomacyCtrl.SelectTarget(factionId);
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.1f);
            OptionsAddLister();
        }
    }
    /// <summary>
    /// Decides which diplomacy options exist for diplomacyCtrl.target from the player's relation to
    /// it, enables or disables them, and attaches one listener per option. Every branch disables
    /// the act button; only a preview coroutine enables it. The branches are checked in this order:
    /// invalid target, target already marked done, player is a vassal, target is the player's
    /// vassal, target is an ally, target serves another suzerain, target is at war with the player,
    /// otherwise neutral. Options a branch does not name get no listener and no Enable call from
    /// it.
    /// </summary>
    void OptionsAddLister()
    {
        int target = owner.diplomacyCtrl.target;
        // When CheckTarget rejects the target, no options are wired; only the act button is
        // disabled, in the final else.
        if (owner.diplomacyCtrl.CheckTarget(target))
        {
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Faction faction = Informations.Instance.GetFaction(target);

            // Once any act coroutine has run against this target, diplomacyOver[target] is true.
            // The target then gets only a disabled act button and no option handlers; nothing in
            // this state resets the flag.
            if (player.diplomacyOver[target])
            {
                owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                return;
            }

            // A positive suzerain means the player is itself a vassal. In that case only the
            // suzerain can be dealt with, and any other target gets just a disabled act button.
            if (player.suzerain > 0)
            {
                // Vassal-to-suzerain options: gifts (0, 1), demands (2, 3), proposing a war target
                // (4), giving planets (5) and seeking independence (6).
                if (player.suzerain == target)
                {
                    owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                    // A gift needs at least 1000 of the resource: with 999 gold, option 0 is
                    // disabled, and with exactly 1000 it is enabled.
                    owner.diplomacyCtrl.options[0].GetComponent<SelectOption>().Enable(player.gold >= 1000);
                    owner.diplomacyCtrl.options[1].GetComponent<SelectOption>().Enable(player.supply >= 1000);
                    owner.diplomacyCtrl.options[5].GetComponent<SelectOption>().Enable(player.planets.Count > 0);
                    // A proposal needs at least one faction that is active, is not the player's
                    // suzerain and has no suzerain of its own. The player has a suzerain in this
                    // branch, so the last test also leaves the player out. IOptionProposal and
                    // SetActProposal build the same list again.
                    List<int> freeFactions = new List<int>();
                    for (int i = 0; i < Informations.factionNum; i++)
                    {
                        Faction f = Informations.Instance.GetFaction(i);
                        if (f.active == 1 && f.id != player.suzerain && f.suzerain <= 0)
                        {
                            freeFactions.Add(f.id);
                        }
                    }
                    owner.diplomacyCtrl.options[4].GetComponent<SelectOption>().Enable(freeFactions.Count > 0);
                    // Every option listener follows one pattern. It marks only the clicked option
                    // as selected by calling Select(i == index) on all options, then starts the
                    // option's preview coroutine, which arms the act button.
                    owner.diplomacyCtrl.options[0].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 0);
                        }
                        StartCoroutine(IOptionOfferGold());
                    });
                    owner.diplomacyCtrl.options[1].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 1);
                        }
                        StartCoroutine(IOptionOfferSupply());
                    });
                    owner.diplomacyCtrl.options[2].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 2);
                        }
                        StartCoroutine(IOptionAskGold());
                    });
                    owner.diplomacyCtrl.options[3].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 3);
                        }
                        StartCoroutine(IOptionAskSupply());
                    });
                    owner.diplomacyCtrl.options[4].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 4);
                        }
                        StartCoroutine(IOptionProposal());
                    });
                    owner.diplomacyCtrl.options[5].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 5);
                        }
                        StartCoroutine(IOptionGivePlanet());
                    });
                    owner.diplomacyCtrl.options[6].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 6);
                        }
                        StartCoroutine(IOptionIndependence());
                    });
                }
                else
                {
                    // A vassal player facing any faction other than its suzerain cannot negotiate
                    // at all.
                    owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                }
            }
            else if (player.vassals.Contains(target))
            {
                // Target is the player's vassal. The offer is gifts, demands, asking for a planet,
                // annexing and releasing.
                owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                owner.diplomacyCtrl.options[0].GetComponent<SelectOption>().Enable(player.gold >= 1000);
                owner.diplomacyCtrl.options[1].GetComponent<SelectOption>().Enable(player.supply >= 1000);
                // Asking for a planet needs the vassal to hold more than one, so that it keeps at
                // least one: with 1 planet option 4 is disabled, with 2 it is enabled.
                owner.diplomacyCtrl.options[4].GetComponent<SelectOption>().Enable(faction.planets.Count > 1);
                owner.diplomacyCtrl.options[0].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 0);
                    }
                    StartCoroutine(IOptionOfferGold());
                });
                owner.diplomacyCtrl.options[1].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 1);
                    }
                    StartCoroutine(IOptionOfferSupply());
                });
                owner.diplomacyCtrl.options[2].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 2);
                    }
                    StartCoroutine(IOptionAskGold());
                });
                owner.diplomacyCtrl.options[3].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 3);
                    }
                    StartCoroutine(IOptionAskSupply());
                });
                owner.diplomacyCtrl.options[4].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 4);
                    }
                    StartCoroutine(IOptionAskPlanet());
                });
                owner.diplomacyCtrl.options[5].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 5);
                    }
                    StartCoroutine(IOptionAnnex());
                });
                owner.diplomacyCtrl.options[6].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 6);
                    }
                    StartCoroutine(IOptionRelease());
                });
            } 
            else if (player.allies.Contains(target))
            {
                // Target is an ally. The offer is gifts, demands, asking it to join a war, asking
                // it to submit, bowing down and breaking the alliance.
                owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                owner.diplomacyCtrl.options[0].GetComponent<SelectOption>().Enable(player.gold >= 1000);
                owner.diplomacyCtrl.options[1].GetComponent<SelectOption>().Enable(player.supply >= 1000);
                // Asking an ally to join a war is enabled only when player.Enemies is not empty.
                owner.diplomacyCtrl.options[4].GetComponent<SelectOption>().Enable(player.Enemies.Count > 0);
                owner.diplomacyCtrl.options[0].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 0);
                    }
                    StartCoroutine(IOptionOfferGold());
                });
                owner.diplomacyCtrl.options[1].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 1);
                    }
                    StartCoroutine(IOptionOfferSupply());
                });
                owner.diplomacyCtrl.options[2].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 2);
                    }
                    StartCoroutine(IOptionAskGold());
                });
                owner.diplomacyCtrl.options[3].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 3);
                    }
                    StartCoroutine(IOptionAskSupply());
                });
                owner.diplomacyCtrl.options[4].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 4);
                    }
                    StartCoroutine(IOptionAskForWar());
                });
                owner.diplomacyCtrl.options[5].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 5);
                    }
                    StartCoroutine(IOptionAskSubmitPeace());
                });
                owner.diplomacyCtrl.options[6].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 6);
                    }
                    StartCoroutine(IOptionBowDownPeace());
                });
                owner.diplomacyCtrl.options[7].onClick.AddListener(delegate
                {
                    for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                    {
                        owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 7);
                    }
                    StartCoroutine(IOptionBreakUp());
                });

                // Hiring for war is offered only when the target's factionSide is 4. For any other
                // side, option 8 gets neither a listener nor an Enable call here.
                if (faction.factionSide == 4)
                {
                    owner.diplomacyCtrl.options[8].GetComponent<SelectOption>().Enable(player.Enemies.Count > 0);
                    owner.diplomacyCtrl.options[8].onClick.AddListener(delegate
                    {
                        for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                        {
                            owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 8);
                        }
                        StartCoroutine(IOptionHireForWar());
                    });
                }
            } 
            else
            {
                // A faction that already serves a different suzerain cannot be negotiated with;
                // the result is only a disabled act button.
                if (faction.suzerain > 0 && faction.suzerain != Controller.playFaction)
                {
                    owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                }
                else
                {
                    // At war with the target: only making peace, demanding submission and bowing
                    // down are offered. None of the three is gated on resources here.
                    if (player.enemies.Contains(target))
                    {
                        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                        owner.diplomacyCtrl.options[0].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 0);
                            }
                            StartCoroutine(IOptionMakePeace());
                        });
                        owner.diplomacyCtrl.options[1].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 1);
                            }
                            StartCoroutine(IOptionAskSubmitWar());
                        });
                        owner.diplomacyCtrl.options[2].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 2);
                            }
                            StartCoroutine(IOptionBowDownWar());
                        });
                    }
                    else
                    {
                        // Neutral target: gifts, alliance, asking submission, bowing down,
                        // declaring war, and hiring when factionSide is 4. Hiring sits at option 6
                        // here, unlike option 8 in the ally branch.
                        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
                        owner.diplomacyCtrl.options[0].GetComponent<SelectOption>().Enable(player.gold >= 1000);
                        owner.diplomacyCtrl.options[1].GetComponent<SelectOption>().Enable(player.supply >= 1000);
                        owner.diplomacyCtrl.options[0].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 0);
                            }
                            StartCoroutine(IOptionOfferGold());
                        });
                        owner.diplomacyCtrl.options[1].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 1);
                            }
                            StartCoroutine(IOptionOfferSupply());
                        });

                        owner.diplomacyCtrl.options[2].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 2);
                            }
                            StartCoroutine(IOptionAlliance());
                        });
                        owner.diplomacyCtrl.options[3].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 3);
                            }
                            StartCoroutine(IOptionAskSubmitPeace());
                        });
                        owner.diplomacyCtrl.options[4].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 4);
                            }
                            StartCoroutine(IOptionBowDownPeace());
                        });
                        owner.diplomacyCtrl.options[5].onClick.AddListener(delegate
                        {
                            for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                            {
                                owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 5);
                            }
                            StartCoroutine(IOptionDeclareWar());
                        });

                        // Same factionSide test as in the ally branch. Hiring again needs
                        // player.Enemies to be non-empty.
                        if (faction.factionSide == 4)
                        {
                            owner.diplomacyCtrl.options[6].GetComponent<SelectOption>().Enable(player.Enemies.Count > 0);
                            owner.diplomacyCtrl.options[6].onClick.AddListener(delegate
                            {
                                for (int i = owner.diplomacyCtrl.options.Count - 1; i >= 0; i--)
                                {
                                    owner.diplomacyCtrl.options[i].GetComponent<SelectOption>().Select(i == 6);
                                }
                                StartCoroutine(IOptionHireForWar());
                            });
                        }
                    }
                }
            }
        }
        else
        {
            // Reached when CheckTarget rejects the current target.
            owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        }
    }
    /// <summary>
    /// Preview of a gold gift. Like every IOption coroutine, it first clears the act button so that
    /// a previously previewed action cannot fire. It then plays the click sound and waits 0.1 s,
    /// writes the text, adds the act listener and enables the button last.
    /// </summary>
    IEnumerator IOptionOfferGold()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // The amount shown comes from player.GetOfferGold(). Leader title and target name are
        // looked up as menu-name ids before they are inserted into the text.
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2010, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), player.GetOfferGold().ToString());
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActOfferGold());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Carries out a gold gift. The panel slides out before any data changes, and diplomacyOver is
    /// set, so OptionsAddLister locks this target when the panel returns.
    /// </summary>
    IEnumerator IActOfferGold()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");

        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // Setting the flag here, before any dialogue, means the target stays locked even if the
        // player leaves during the talk.
        player.diplomacyOver[faction.id] = true;

        string speak1 = LanguageCollect.Instance.GetMenuName(2023, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
        // OfferGoldModifyRelation runs here, while the message is built and before the dialogue
        // starts. Its return value is the figure shown in the event text.
        string speak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(faction.name), player.OfferGoldModifyRelation(faction.id).ToString());
        // Dialogue chain used by most act coroutines. The delegate given to TalkShort starts
        // EventShort, and EventShort's delegate starts UIIn, so the panel returns only at the end
        // of that chain, not when this coroutine finishes.
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
            StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                StartCoroutine(UIIn());
            }, false));
        }, false));
        // Refreshes the top bar's resource display after the gift.
        owner.upUICtrl.ShowResource();
    }
    /// <summary>
    /// Same preview as the gold gift, with the amount taken from player.GetOfferSupply().
    /// </summary>
    IEnumerator IOptionOfferSupply()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2077, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), player.GetOfferSupply().ToString());
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActOfferSupply());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Same flow as IActOfferGold. Here both strings, and with them OfferSupplyModifyRelation, are
    /// evaluated before diplomacyOver is set.
    /// </summary>
    IEnumerator IActOfferSupply()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak1 = LanguageCollect.Instance.GetMenuName(2024, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
        // The relation change is applied by this call, while the message is built; its return
        // value is the figure shown.
        string speak2 = LanguageCollect.Instance.GetMenuName(2051, LanguageCollect.Instance.GetMenuName(faction.name), player.OfferSupplyModifyRelation(faction.id).ToString());
        player.diplomacyOver[faction.id] = true;
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
            StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                StartCoroutine(UIIn());
            }, false));
        }, false));
        owner.upUICtrl.ShowResource();
    }
    /// <summary>
    /// Preview of a gold demand. CheckAskGold returns 0, 1 or 2 and picks the verdict appended to
    /// the request sentence; any other value appends nothing.
    /// </summary>
    IEnumerator IOptionAskGold()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2011, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        // Only English puts a space between the request sentence and the verdict; other languages
        // join the two strings directly. Every preview and picker below uses the same rule.
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        // Result 0 appends the shared success verdict (2913), which other previews use for their
        // result 0 as well.
        switch (player.CheckAskGold(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2914);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2915);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAskGold());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Calls CheckAskGold again after the panel has slid out instead of reusing the preview's
    /// value, then branches on it. Result 0 applies AskGoldModifyRelation while building the
    /// message; results 1 and 2 only show refusal dialogue.
    /// </summary>
    IEnumerator IActAskGold()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // The check runs before diplomacyOver is set, so the flag cannot influence the result.
        int result = player.CheckAskGold(faction.id);
        player.diplomacyOver[faction.id] = true;
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2025, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    // The literal "10" is passed into the text as a second figure, alongside the
                    // AskGoldModifyRelation result.
                    string speak2 = LanguageCollect.Instance.GetMenuName(2052, LanguageCollect.Instance.GetMenuName(faction.name), player.AskGoldModifyRelation(faction.id).ToString(), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                    owner.upUICtrl.ShowResource();
                }
                break;
            // A refusal changes no faction data here; only the lines differ between results 1 and
            // 2.
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2042);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2066, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2043);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2066, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
        // ShowResource runs after every outcome, and twice in case 0.
        owner.upUICtrl.ShowResource();
    }
    /// <summary>
    /// Same as the gold demand preview but uses CheckAskSupply, with its own verdict text for
    /// result 1 (2916).
    /// </summary>
    IEnumerator IOptionAskSupply()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2012, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        switch (player.CheckAskSupply(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2916);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2915);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAskSupply());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Supply counterpart of IActAskGold. Case 0 applies AskSupplModifyRelation while building the
    /// text; cases 1 and 2 only talk.
    /// </summary>
    IEnumerator IActAskSupply()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        int result = player.CheckAskSupply(faction.id);
        player.diplomacyOver[faction.id] = true;
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2025, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    // Same layout as the gold success text: relation figure from the call, then
                    // the literal "10".
                    string speak2 = LanguageCollect.Instance.GetMenuName(2053, LanguageCollect.Instance.GetMenuName(faction.name), player.AskSupplModifyRelation(faction.id).ToString(), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                    owner.upUICtrl.ShowResource();
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2043);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2067, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2044);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2067, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
        owner.upUICtrl.ShowResource();
    }
    /// <summary>
    /// Preview of a vassal breaking away from its suzerain. CheckIndependence chooses between two
    /// verdicts, which correspond to the peace and war branches of IActIndependence.
    /// </summary>
    IEnumerator IOptionIndependence()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2013, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        if (player.CheckIndependence())
        {
            speak += LanguageCollect.Instance.GetMenuName(2917);
        }
        else
        {
            speak += LanguageCollect.Instance.GetMenuName(2918);
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActIndependence());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Has three outcomes: a one-time scripted event, a peaceful break (IndependencePeace) or a
    /// break that leads to war (IndependenceWar). In the last two, faction data and the map are
    /// updated before the dialogue, so the chain ends by reopening a panel built from the new
    /// relations.
    /// </summary>
    IEnumerator IActIndependence()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        player.diplomacyOver[faction.id] = true;
        // The scripted event fires only while history event 3 is unset, the player is faction 4
        // and the target is faction 1. It replaces the CheckIndependence outcome entirely.
        if (!Controller.historyEvents[3] && Controller.playFaction == 4 && faction.id == 1)
        {
            int leader = player.leader;
            int counsellor = player.GetCounsellor();
            int chiefStaff = player.GetChiefStaff();
            // The event picture starts at the top anchor and slides to the centre. The 0.5 s wait
            // lets that 0.2 s slide finish before the talk lines begin.
            owner.dialogueCtrl.eventShowUI.anchoredPosition = owner.dialogueCtrl.menuTransformUp;
            owner.dialogueCtrl.eventShowUI.gameObject.SetActive(true);
            owner.dialogueCtrl.eventShow.Show(4, leader, counsellor, chiefStaff, 0);
            owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.5f);
            // Seven room-talk lines alternate between the leader, chief of staff and counsellor.
            // Each is awaited, so they play strictly in order before the closing event text.
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3245), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(chiefStaff, LanguageCollect.Instance.GetMenuName(3246), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3247), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3248), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3249), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3250), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3251), null, false));
            yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3252), null, false));
            // The picture slides back up and is deactivated after its 0.2 s slide, before any map
            // change.
            owner.dialogueCtrl.eventShowUI.AnchorTo(owner.dialogueCtrl.menuTransformUp, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.eventShowUI.gameObject.SetActive(false);

            // The event ends in a declaration of war on faction 1. Fleets of factions 1 and 4 are
            // refreshed, then planets and fleets on the map are rebuilt.
            player.DeclareWar(1);
            owner.FactionFleetOut(1);
            owner.FactionFleetOut(4);
            owner.CreatePlanets();
            owner.CreateFleets();
            // Setting history event 3 stops this branch from running again. The event collection
            // entry is granted only if it is not already held.
            Controller.historyEvents[3] = true;
            if (!Controller.eventCollections[14])
            {
                RecordController.GainEventCollection(14);
            }
            // This branch uses no dialogue callback chain, so UIIn is started directly.
            StartCoroutine(UIIn());
        }
        else if (player.CheckIndependence())
        {
            // Peaceful break: the player's own name and title go into the suzerain's reply.
            string speak1 = LanguageCollect.Instance.GetMenuName(2026, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(player.name));
            string speak2 = LanguageCollect.Instance.GetMenuName(2054, LanguageCollect.Instance.GetMenuName(faction.name), "20", "50");
            // The figures "20" and "50" in the text are literals; they are not computed from the
            // calls that follow.
            player.IndependencePeace();
            // Fleets of both former partners are refreshed and planets and fleets rebuilt, all
            // before any dialogue, so the map already shows the new state while the talk plays.
            owner.FactionFleetOut(Controller.playFaction);
            owner.FactionFleetOut(faction.id);
            owner.CreatePlanets();
            owner.CreateFleets();
            owner.upUICtrl.ShowResource();
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
        else
        {
            string speak1 = LanguageCollect.Instance.GetMenuName(2027, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
            string speak2 = LanguageCollect.Instance.GetMenuName(2055, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "50", "100");
            // Same refresh sequence as the peaceful break. Again the text figures ("50", "100")
            // are literals.
            player.IndependenceWar();
            owner.FactionFleetOut(Controller.playFaction);
            owner.FactionFleetOut(faction.id);
            owner.CreatePlanets();
            owner.CreateFleets();
            owner.upUICtrl.ShowResource();
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
    }
    /// <summary>
    /// Preview of annexing a vassal. The result of CheckAnnex (0, 1 or 2) picks the verdict text.
    /// </summary>
    IEnumerator IOptionAnnex()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2014, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        switch (player.CheckAnnex(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2919);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2920);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAnnex());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// On success (0) the talk and event text are awaited one after the other, then IAnnexResult
    /// handles the fallen faction and its prisoners. On 1 or 2, relations drop by 10 and the usual
    /// dialogue chain reopens the panel.
    /// </summary>
    IEnumerator IActAnnex()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // The check is repeated here and all names are looked up before diplomacyOver is set and
        // any data changes.
        int result = player.CheckAnnex(faction.id);
        string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerName = LanguageCollect.Instance.GetMenuName(player.name);
        player.diplomacyOver[faction.id] =true;
        switch (result)
        {
            case 0:
                {
                    string speak = LanguageCollect.Instance.GetMenuName(2028, playerTitle, factionName, playerName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2061, factionName, "50");
                    // The success path uses null callbacks and awaits each step instead of
                    // chaining delegates, because IAnnexResult must run after both lines have
                    // finished.
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    // IAnnexResult starts UIIn without waiting for it. UIIn wires options only
                    // after its 0.2 s slide, so the fleet refresh and map rebuild below run while
                    // the panel is still sliding in.
                    yield return StartCoroutine(IAnnexResult(faction.id));
                    owner.FactionFleetOut(Controller.playFaction);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                    // Refreshes the whole top bar, not only the resource display.
                    owner.upUICtrl.Show();
                }
                break;
            case 1:
                {
                    string speak = LanguageCollect.Instance.GetMenuName(2029, playerTitle, playerName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2068, factionName, factionName, "10");
                    // A refused annexation costs 10 relation with the vassal, which is the "10"
                    // shown in the event text.
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak = LanguageCollect.Instance.GetMenuName(2030, playerTitle, playerName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2068, factionName, factionName, "10");
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
    }
    /// <summary>
    /// Runs the owner's faction-fall handling for the annexed faction, passing true as the third
    /// argument, and awaits it. The player then deals with each prisoner, and only after that does
    /// UIIn start.
    /// </summary>
    IEnumerator IAnnexResult(int factionId)
    {
        yield return StartCoroutine(owner.IFactionFallResult(Controller.playFaction, factionId, true));
        yield return StartCoroutine(PrisonerDeal());
        StartCoroutine(UIIn());
    }
    /// <summary>
    /// Releasing a vassal has no check, so the preview only states the proposal.
    /// </summary>
    IEnumerator IOptionRelease()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2015, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActRelease());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Release always goes ahead. Both factions' fleets are refreshed and the map is rebuilt before
    /// the dialogue.
    /// </summary>
    IEnumerator IActRelease()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2031, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(player.name));
        string speak2 = LanguageCollect.Instance.GetMenuName(2056, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "50", "10");
        // Release is applied before diplomacyOver is set; both happen before UIIn can run.
        player.Release(faction.id);
        owner.FactionFleetOut(Controller.playFaction);
        owner.FactionFleetOut(faction.id);
        owner.CreatePlanets();
        owner.CreateFleets();
        owner.upUICtrl.ShowResource();
        player.diplomacyOver[faction.id] = true;
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, delegate {
            StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                StartCoroutine(UIIn());
            }, false));
        }, false));
    }
    /// <summary>
    /// Preview of asking a non-hostile faction to become a vassal. It uses the same request
    /// sentence (2016) as the wartime version, and CheckAskSubmitPeace picks the verdict.
    /// </summary>
    IEnumerator IOptionAskSubmitPeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2016, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }

        switch (player.CheckAskSubmitPeace(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2919);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2920);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAskSubmitPeace());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// On success AskSubmitPeace changes the relationship and the map is rebuilt. No
    /// FactionFleetOut call is made on this path. Refusals cost 10 relation.
    /// </summary>
    IEnumerator IActAskSubmitPeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // The check runs again after the slide-out rather than reusing the preview result.
        int result = player.CheckAskSubmitPeace(faction.id);
        player.diplomacyOver[faction.id] = true;
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2032, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2057, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "50", "20");
                    // The relationship changes before the talk, so the panel reopened at the end
                    // of the chain reflects the new vassal.
                    player.AskSubmitPeace(faction.id);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                    owner.upUICtrl.ShowResource();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2033, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2070, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    // Results 1 and 2 share the same penalty and event text; only the reply line
                    // differs.
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2034, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2070, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
    }
    /// <summary>
    /// Wartime demand for submission, offered in the enemy branch. Result 2 appends a different
    /// verdict (2921) from the peacetime version.
    /// </summary>
    IEnumerator IOptionAskSubmitWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2016, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        switch (player.CheckAskSubmitWar(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2919);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2921);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAskSubmitWar());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Result 0 makes the enemy submit; results 1 and 2 cost 10 relation and show the same event
    /// text.
    /// </summary>
    IEnumerator IActAskSubmitWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        int result = player.CheckAskSubmitWar(faction.id);
        player.diplomacyOver[faction.id] = true;
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2035, LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2069, LanguageCollect.Instance.GetMenuName(faction.name));
                    // On success only the target's fleets are refreshed, then planets and fleets
                    // are rebuilt.
                    player.AskSubmitWar(faction.id);
                    owner.FactionFleetOut(faction.id);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2047, LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2070, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2047, LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2070, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    player.ModifyRelation(faction.id, -10);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
    }
    /// <summary>
    /// Preview of the player submitting to the target. CheckBowDown is a yes/no check. The wartime
    /// version uses the same preview text.
    /// </summary>
    IEnumerator IOptionBowDownPeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2017, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        // True appends the acceptance verdict (2922), false the refusal (2921).
        if (player.CheckBowDown(faction.id))
        {
            speak += LanguageCollect.Instance.GetMenuName(2922);
        }
        else
        {
            speak += LanguageCollect.Instance.GetMenuName(2921);
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActBowDownPeace());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// If accepted, BowDown is applied, both factions' fleets are refreshed and the map is rebuilt
    /// before the dialogue. If rejected, only dialogue plays, and no data changes beyond
    /// diplomacyOver.
    /// </summary>
    IEnumerator IActBowDownPeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // The check is repeated here instead of reusing the preview result.
        bool result = player.CheckBowDown(faction.id);
        player.diplomacyOver[faction.id] = true;
        if (result)
        {
            string speak1 = LanguageCollect.Instance.GetMenuName(2036, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(player.name));
            string speak2 = LanguageCollect.Instance.GetMenuName(2064, LanguageCollect.Instance.GetMenuName(faction.name), "50");
            player.BowDown(faction.id);
            owner.FactionFleetOut(Controller.playFaction);
            owner.FactionFleetOut(faction.id);
            owner.CreatePlanets();
            owner.CreateFleets();
            owner.upUICtrl.ShowResource();
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
        else
        {
            // The refusal line receives the target name, the player's name and the player's leader
            // title, in that order.
            string speak1 = LanguageCollect.Instance.GetMenuName(2038, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(player.name), LanguageCollect.Instance.GetMenuName(player.leaderTitle));
            string speak2 = LanguageCollect.Instance.GetMenuName(2076, LanguageCollect.Instance.GetMenuName(faction.name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
    }
    /// <summary>
    /// Identical to IOptionBowDownPeace except for the act coroutine it arms.
    /// </summary>
    IEnumerator IOptionBowDownWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2017, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        if (player.CheckBowDown(faction.id))
        {
            speak += LanguageCollect.Instance.GetMenuName(2922);
        }
        else
        {
            speak += LanguageCollect.Instance.GetMenuName(2921);
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActBowDownWar());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Differs from IActBowDownPeace only in the success lines (2037 and 2065).
    /// </summary>
    IEnumerator IActBowDownWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        bool result = player.CheckBowDown(faction.id);
        player.diplomacyOver[faction.id] = true;
        if (result)
        {
            string speak1 = LanguageCollect.Instance.GetMenuName(2037, LanguageCollect.Instance.GetMenuName(player.name));
            string speak2 = LanguageCollect.Instance.GetMenuName(2065, LanguageCollect.Instance.GetMenuName(faction.name), "50");
            player.BowDown(faction.id);
            owner.FactionFleetOut(Controller.playFaction);
            owner.FactionFleetOut(faction.id);
            owner.CreatePlanets();
            owner.CreateFleets();
            owner.upUICtrl.ShowResource();
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
        else
        {
            string speak1 = LanguageCollect.Instance.GetMenuName(2038, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(player.name), LanguageCollect.Instance.GetMenuName(player.leaderTitle));
            string speak2 = LanguageCollect.Instance.GetMenuName(2076, LanguageCollect.Instance.GetMenuName(faction.name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                    StartCoroutine(UIIn());
                }, false));
            }, false));
        }
    }
    /// <summary>
    /// Breaking an alliance has no check, so the preview only states the proposal.
    /// </summary>
    IEnumerator IOptionBreakUp()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2018, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActBreakUp());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Always succeeds. Faction data and the map change before the dialogue.
    /// </summary>
    IEnumerator IActBreakUp()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2040, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
        string speak2 = LanguageCollect.Instance.GetMenuName(2058, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "30", "20");
        // The figures "30" and "20" in the text are literals; they are not returned by BreakUp.
        player.BreakUp(faction.id);
        owner.FactionFleetOut(Controller.playFaction);
        owner.FactionFleetOut(faction.id);
        owner.CreatePlanets();
        owner.CreateFleets();
        owner.upUICtrl.ShowResource();
        player.diplomacyOver[faction.id] = true;
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak, delegate {
            StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                StartCoroutine(UIIn());
            }, false));
        }, false));
    }
    /// <summary>
    /// CheckMakePeace returns a value from 0 to 6. 0 means unconditional peace. 1 to 3 mean peace
    /// for a price (gold, supply or a planet) and share one verdict text. 4 to 6 are refusals, each
    /// with its own verdict text.
    /// </summary>
    IEnumerator IOptionMakePeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2019, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }

        switch (player.CheckMakePeace(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            // The three priced outcomes share one verdict here; the actual price appears only once
            // IActMakePeace has run.
            case 1:
            case 2:
            case 3:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2923);
                }
                break;
            case 4:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2925);
                }
                break;
            case 5:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2921);
                }
                break;
            case 6:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2924);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActMakePeace());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Result 0 makes peace at once with type 0. Results 1 to 3 show the price and leave the
    /// decision to the ok/cancel buttons; this coroutine ends while the buttons wait, and
    /// IMakePeaceAccept or IMakePeaceRefuse continues from there. Results 4 to 6 only show refusal
    /// dialogue.
    /// </summary>
    IEnumerator IActMakePeace()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // diplomacyOver is set before branching, so even a declined price leaves the target
        // locked.
        player.diplomacyOver[faction.id] = true;
        int result = player.CheckMakePeace(faction.id);
        switch (result) {
            case 0:
                string speak1 = LanguageCollect.Instance.GetMenuName(2045);
                string speak2 = LanguageCollect.Instance.GetMenuName(2071, LanguageCollect.Instance.GetMenuName(faction.name));
                // Unconditional peace fleets are not refreshed, unlike the priced path in
                // IMakePeaceAccept.
                player.MakePeace(faction.id, 0);
                owner.CreatePlanets();
                owner.CreateFleets();
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                    StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                        StartCoroutine(UIIn());
                    }, false));
                }, false));
                break;
            case 1:
                // The gold asked for is half of the player's gold, clamped to 3000..10000. With
                // 4000 gold, half is 2000, raised to 3000; with 30000 gold, half is 15000, capped
                // at 10000.
                int goldCount = Mathf.Clamp((int)(player.gold * 0.5f), 3000, 10000);
                string speak3a = LanguageCollect.Instance.GetMenuName(2898, LanguageCollect.Instance.GetMenuName(player.name), goldCount.ToString());
                // TalkTwoButton is awaited first; the ok and cancel listeners are attached only
                // after it returns.
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak3a, 1829, 1830));
                // The amount is captured in the closure and passed on, so the acceptance text
                // names the same figure the offer showed.
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceAccept(1, goldCount));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceRefuse());
                });
                break;
            case 2:
                // Same formula as the gold price, applied to supply: 8000 supply gives 4000.
                int supplyCount = Mathf.Clamp((int)(player.supply * 0.5f), 3000, 10000);
                string speak3b = LanguageCollect.Instance.GetMenuName(2899, LanguageCollect.Instance.GetMenuName(player.name), supplyCount.ToString());
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak3b, 1829, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceAccept(2, supplyCount));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceRefuse());
                });
                break;
            case 3:
                // For a planet demand, the count argument carries the planet id from
                // GetNearestTargetPlanet instead of an amount.
                int planetId = faction.GetNearestTargetPlanet(Controller.playFaction);
                string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetId).name);
                string speak4 = LanguageCollect.Instance.GetMenuName(2900, LanguageCollect.Instance.GetMenuName(player.name), planetName);
                yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak4, 1829, 1830));
                owner.dialogueCtrl.okButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceAccept(3, planetId));
                });
                owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
                {
                    StartCoroutine(IMakePeaceRefuse());
                });
                break;
            // Results 4, 5 and 6 end identically with event 2075 and differ only in the opening
            // line; none changes faction data.
            case 4:
                string speak5a = LanguageCollect.Instance.GetMenuName(2901, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                string speak5 = LanguageCollect.Instance.GetMenuName(2075, LanguageCollect.Instance.GetMenuName(faction.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak5a, delegate {
                    StartCoroutine(owner.dialogueCtrl.EventShort(speak5, delegate {
                        StartCoroutine(UIIn());
                    }, false));
                }, false));

                break;
            case 5:
                string speak6a = LanguageCollect.Instance.GetMenuName(2927);
                string speak6 = LanguageCollect.Instance.GetMenuName(2075, LanguageCollect.Instance.GetMenuName(faction.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak6a, delegate {
                    StartCoroutine(owner.dialogueCtrl.EventShort(speak6, delegate {
                        StartCoroutine(UIIn());
                    }, false));
                }, false));
                break;
            case 6:
                string speak7a = LanguageCollect.Instance.GetMenuName(2046);
                string speak7 = LanguageCollect.Instance.GetMenuName(2075, LanguageCollect.Instance.GetMenuName(faction.name));
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak7a, delegate {
                    StartCoroutine(owner.dialogueCtrl.EventShort(speak7, delegate {
                        StartCoroutine(UIIn());
                    }, false));
                }, false));
                break;
        }
    }
    /// <summary>
    /// type is 1 for gold, 2 for supply or 3 for a planet. count is the amount or, for type 3, a
    /// planet id, and is used here only for the text; MakePeace receives only the type.
    /// </summary>
    IEnumerator IMakePeaceAccept(int type, int count)
    {
        // Both dialogue buttons are cleared before anything else, so a second click cannot start
        // another accept or refuse.
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        // The two-button dialogue slides out and is awaited before peace is applied and the map
        // rebuilt.
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(false));
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        player.MakePeace(faction.id, type);
        owner.FactionFleetOut(Controller.playFaction);
        owner.FactionFleetOut(faction.id);
        owner.CreatePlanets();
        owner.CreateFleets();
        owner.upUICtrl.ShowResource();
        string speak = "";
        switch (type) {
            case 1:
                speak = LanguageCollect.Instance.GetMenuName(2902, count.ToString(), LanguageCollect.Instance.GetMenuName(faction.name));
                break;
            case 2:
                speak = LanguageCollect.Instance.GetMenuName(2903, count.ToString(), LanguageCollect.Instance.GetMenuName(faction.name));
                break;
            // For type 3, count is read as a planet id to fetch the planet name.
            case 3:
                string planet = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(count).name);
                speak = LanguageCollect.Instance.GetMenuName(2904, planet, LanguageCollect.Instance.GetMenuName(faction.name));
                break;
        }
        
        yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak, delegate {
            StartCoroutine(UIIn());
        }, false));
    }
    /// <summary>
    /// Declining the price changes no faction data. The target stays locked by the diplomacyOver
    /// flag set in IActMakePeace.
    /// </summary>
    IEnumerator IMakePeaceRefuse()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(owner.dialogueCtrl.MoveOut(false));
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2073, LanguageCollect.Instance.GetMenuName(faction.name));
        yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak, delegate {
            StartCoroutine(UIIn());
        }, false));
    }
    /// <summary>
    /// CheckAlliance returns 0, 1 or 2, which picks the verdict appended to the proposal.
    /// </summary>
    IEnumerator IOptionAlliance()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        string speak = LanguageCollect.Instance.GetMenuName(2020, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        switch (player.CheckAlliance(faction.id))
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2926);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2920);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActAlliancee());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Uses the heavier button sound (buttonH). On result 0, Alliance is applied and the map
    /// rebuilt. Results 1 and 2 only show refusals, with no relation penalty.
    /// </summary>
    IEnumerator IActAlliancee()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        player.diplomacyOver[faction.id] = true;
        // The check runs after diplomacyOver is set; the same holds in IActMakePeace.
        int result = player.CheckAlliance(faction.id);
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2048, LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2059, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "10");
                    player.Alliance(faction.id);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2049, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(player.name));
                    string speak2 = LanguageCollect.Instance.GetMenuName(2074, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2050);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2074, LanguageCollect.Instance.GetMenuName(faction.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
    }
    /// <summary>
    /// A positive peaceTime entry for the target selects the warning text (2021) instead of the
    /// plain one (2450). IActDeclareWar asks for confirmation in that same case.
    /// </summary>
    IEnumerator IOptionDeclareWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        if (player.peaceTime[owner.diplomacyCtrl.target] > 0)
        {
            owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2021, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        }
        else
        {
            owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2450, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
        }
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActDeclareWar());
        });
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Slides out without the usual click sound or delay. answer stays 0, meaning go ahead, when no
    /// peace term is running. Otherwise the chief of staff asks for confirmation, where 0 means
    /// confirm and 1 means cancel.
    /// </summary>
    IEnumerator IActDeclareWar()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        int answer = 0;
        if (player.peaceTime[faction.id] > 0)
        {
            string speakText = LanguageCollect.Instance.GetMenuName(2447, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(player.leaderTitle));
            // The confirmation dialogue uses the chief of staff as speaker and button labels 2448
            // and 1830.
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetChiefStaff(), speakText, 2448, 1830));
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate
            {
                answer = 0;
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
            {
                answer = 1;
            });
            // answer is set to -1 only after both listeners exist. The loop then yields once per
            // frame until either button sets it.
            answer = -1;
            while (answer < 0)
            {
                yield return 0;
            }
        }
        // Reached at once when no peace term runs, or after the player confirms.
        if (answer == 0)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            string playerName = LanguageCollect.Instance.GetMenuName(player.name);
            // Breaking a running peace costs 100 prestige. The event text announcing this is shown
            // before the leader's reply.
            if (player.peaceTime[faction.id] > 0)
            {
                yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2062, "100"), null, false));
                player.ModifyPrestige(-100);
                owner.upUICtrl.ShowResource();
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(2449, playerName, playerName), null, false));
            }
            else
            {
                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(2039, playerName), null, false));
            }
            string speak = LanguageCollect.Instance.GetMenuName(2060, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(faction.name), "50");
            // War is declared after the replies, both factions' fleets are refreshed and the map
            // is rebuilt.
            player.DeclareWar(faction.id);
            owner.FactionFleetOut(Controller.playFaction);
            owner.FactionFleetOut(faction.id);
            owner.CreatePlanets();
            owner.CreateFleets();
            // diplomacyOver is set only on this confirmed path, so cancelling leaves the target
            // open for another option.
            player.diplomacyOver[faction.id] = true;
            yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak, null, false));
            yield return StartCoroutine(UIIn());
        }
        else
        {
            // On cancel the dialogue slides out without being awaited, while the panel slides back
            // in.
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            StartCoroutine(owner.dialogueCtrl.MoveOut(true));
            yield return StartCoroutine(UIIn());
        }
    }
    /// <summary>
    /// Opens the planet picker listing the vassal's planets. The act button stays disabled until
    /// SetActAskPlanet picks a planet.
    /// </summary>
    IEnumerator IOptionAskPlanet()
    {
        // Set before the picker animation, so a right-click during it already routes to the
        // cancel.
        inChoosePlaent = true;
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        yield return StartCoroutine(owner.diplomacyCtrl.ChoosePlanetIn());
        // Up/down listeners are cleared before new ones are added, so reopening a picker never
        // stacks handlers from an earlier one.
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionAskPlanetUp());
        });
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionAskPlanetDown());
        });
        int count = faction.planets.Count;
        for (int i = 0; i < count; i++)
        {
            // i is copied to order so that each button's delegate captures its own index.
            // Capturing i itself would give every delegate the value i has after the loop.
            int order = i;
            owner.diplomacyCtrl.choosePlanetButtons[i].onClick.AddListener(delegate
            {

                SetActAskPlanet(order);
            });
        }
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(2906, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
    }
    /// <summary>
    /// order indexes both faction.planets and the picker buttons. Highlights only the chosen
    /// button, re-arms the act button for that planet, and appends the verdict from CheckAskPlanet.
    /// </summary>
    void SetActAskPlanet(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        int count = faction.planets.Count;
        // Only the first planets.Count buttons are touched; buttons beyond the vassal's planet
        // count are left as they are.
        for (int i = 0; i < count; i++)
        {
            owner.diplomacyCtrl.choosePlanetButtons[i].GetComponent<ChooseOption>().Select(order == i);
        }
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            // The planet id is looked up through the captured order when act is clicked.
            StartCoroutine(IActAskPlanet(faction.planets[order]));
        });
        string planet = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(faction.planets[order]).name);
        string speak = LanguageCollect.Instance.GetMenuName(2907, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), planet);
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        // Verdict results 0 to 2 map to the same texts as the annex preview (2913, 2919, 2920).
        int result = player.CheckAskPlanet(faction.planets[order], faction.id);
        switch (result)
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2919);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2920);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Cancel for every picker, since it is the only listener on choosePlanetCancelButton. It
    /// leaves picker mode, disarms act, slides the picker out, then selects the same target again
    /// and rebuilds the options to restore the list.
    /// </summary>
    IEnumerator IOptionAskPlanetCancel()
    {
        inChoosePlaent = false;
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return StartCoroutine(owner.diplomacyCtrl.ChoosePlanetOut());
        // Re-selecting the current target redraws the option list that the picker replaced.
        owner.diplomacyCtrl.SelectTarget(owner.diplomacyCtrl.target);
        OptionsAddLister();
    }
    /// <summary>
    /// After the picker changes page, preselects the entry at choosePlanetPage*6+5, the sixth slot
    /// of the page now shown; on page 2 that is index 17.
    /// </summary>
    IEnumerator IOptionAskPlanetUp()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChoosePlanetUp());
        // Preselecting also re-arms the act button and rewrites the text for that entry.
        SetActAskPlanet(owner.diplomacyCtrl.choosePlanetPage * 6 + 5);
    }
    IEnumerator IOptionAskPlanetDown()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChoosePlanetDown());
        // Moving down preselects choosePlanetPage*6, the first slot of the page now shown: index
        // 12 on page 2.
        SetActAskPlanet(owner.diplomacyCtrl.choosePlanetPage * 6);
    }
    /// <summary>
    /// Checks again with CheckAskPlanet. On success the vassal hands the planet over, relation
    /// drops by 50 and prestige by 20, and the map is rebuilt. On refusal, relation drops by 10.
    /// </summary>
    IEnumerator IActAskPlanet(int planetId)
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        player.diplomacyOver[faction.id] = true;
        // The planet id arrives from the closure set in SetActAskPlanet, not from the picker's
        // current state.
        int result = player.CheckAskPlanet(planetId, faction.id);
        string planet = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetId).name);
        string faName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2908, playerTitle, planet);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2909, faName, planet, faName, "50", "20");
                    // The planet passes from the vassal to the player's faction before the
                    // relation and prestige costs are applied.
                    faction.GiveUpPlanet(planetId, Controller.playFaction);
                    player.ModifyRelation(faction.id, -50);
                    player.ModifyPrestige(-20);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                    owner.upUICtrl.ShowResource();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2910, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2912, faName, planet, faName, "10");
                    player.ModifyRelation(faction.id, -10);
                    owner.upUICtrl.ShowResource();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(2911, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(2912, faName, planet, faName, "10");
                    player.ModifyRelation(faction.id, -10);
                    owner.upUICtrl.ShowResource();
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, delegate {
                        StartCoroutine(owner.dialogueCtrl.EventShort(speak2, delegate {
                            StartCoroutine(UIIn());
                        }, false));
                    }, false));
                }
                break;
        }
    }
    /// <summary>
    /// Opens a multi-select picker over the player's own planets. The act listener is attached at
    /// once, but SetActGivePlanet decides when the button is enabled.
    /// </summary>
    IEnumerator IOptionGivePlanet()
    {
        inChoosePlaent = true;
        // Picks from an earlier opening of the picker are dropped.
        offerPlanetsList.Clear();
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseOfferPlanetsIn());
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionGivePlanetUp());
        });
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionGivePlanetDown());
        });
        // One listener per planet the player owns, with order captured per iteration as in
        // IOptionAskPlanet.
        int count = player.planets.Count;
        for (int i = 0; i < count; i++)
        {
            int order = i;
            owner.diplomacyCtrl.choosePlanetButtons[i].onClick.AddListener(delegate
            {

                SetActGivePlanet(order);
            });
        }

        // Only this one act listener exists for the whole picker; it reads offerPlanetsList when
        // clicked, so all toggles made before then count.
        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActGivePlanet());
        });

        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(4676, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
    }
    /// <summary>
    /// Toggles one planet in offerPlanetsList, then refreshes the text and the act button.
    /// </summary>
    void SetActGivePlanet(int order)
    {
        // inChoosePlaent is false while the body runs and is restored at the end. A call arriving
        // while it is false, because the picker was cancelled or a toggle is still running, is
        // ignored.
        if (inChoosePlaent)
        {
            inChoosePlaent = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
            int count = player.planets.Count;

            // Toggle rule: a new index is added and highlighted, and an index already present is
            // removed and unhighlighted.
            if (offerPlanetsList.Count == 0)
            {
                owner.diplomacyCtrl.choosePlanetButtons[order].GetComponent<ChooseOption>().Select(true);
                offerPlanetsList.Add(order);
            }
            else
            {
                bool alreadyPicked = false;
                // The loop runs backwards, so RemoveAt does not shift entries that are still to be
                // checked.
                for (int i = offerPlanetsList.Count - 1; i >= 0; i--)
                {
                    if (offerPlanetsList[i] == order)
                    {
                        owner.diplomacyCtrl.choosePlanetButtons[order].GetComponent<ChooseOption>().Select(false);
                        offerPlanetsList.RemoveAt(i);
                        alreadyPicked = true;
                    }
                }
                if (!alreadyPicked)
                {
                    owner.diplomacyCtrl.choosePlanetButtons[order].GetComponent<ChooseOption>().Select(true);
                    offerPlanetsList.Add(order);
                }
            }

            string speak = "";
            if (offerPlanetsList.Count == 0)
            {
                speak = LanguageCollect.Instance.GetMenuName(4676, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
            }
            else if (offerPlanetsList.Count == 1)
            {
                string planet = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(player.planets[offerPlanetsList[0]]).name);
                speak = LanguageCollect.Instance.GetMenuName(4677, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), planet);
            }
            else
            {
                speak = LanguageCollect.Instance.GetMenuName(4736, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), offerPlanetsList.Count.ToString());
            }

            // Selecting every planet appends a warning (4696). For example, with 3 planets,
            // picking all 3 shows it.
            if (count <= offerPlanetsList.Count)
            {
                if (Controller.languageSelect == "EN")
                {
                    speak += " ";
                }
                speak += LanguageCollect.Instance.GetMenuName(4696);
            }

            owner.diplomacyCtrl.detailText.text = speak;
            // Act is enabled only for a selection of 1 to count-1 planets. With 3 planets, picking
            // 1 or 2 enables it; picking 0 or all 3 does not.
            owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(offerPlanetsList.Count > 0 && offerPlanetsList.Count < count);
            // Restores the guard cleared at the top, so the next click is handled.
            inChoosePlaent = true;
        }
    }
    /// <summary>
    /// Paging only. Unlike the other pickers it preselects nothing, because selection here is a set
    /// of toggles.
    /// </summary>
    IEnumerator IOptionGivePlanetUp()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseOfferPlanetsUp());
    }
    IEnumerator IOptionGivePlanetDown()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseOfferPlanetsDown());
    }
    /// <summary>
    /// Carries out the planet gift after an opening line and the event text, then transfers the
    /// planets and raises relations.
    /// </summary>
    IEnumerator IActGivePlanet()
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        player.diplomacyOver[faction.id] = true;
        string faName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerName = LanguageCollect.Instance.GetMenuName(player.name);
        string speak = "";
        // The relation gain is 20 for one planet; for more it is (n+1)*10, capped at 100. Two
        // planets give 30, five give 60, and twelve would give 130, capped to 100.
        int count = 20;
        if (offerPlanetsList.Count == 1)
        {
            string planet = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(player.planets[offerPlanetsList[0]]).name);
            speak = LanguageCollect.Instance.GetMenuName(4679, faName, planet, faName, count.ToString());
        }
        else
        {
            count = (offerPlanetsList.Count + 1) * 10;
            if (count > 100)
            {
                count = 100;
            }
            speak = LanguageCollect.Instance.GetMenuName(4737, faName, offerPlanetsList.Count.ToString(), faName, count.ToString());
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, LanguageCollect.Instance.GetMenuName(4678, playerName), null, false));
        yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak, delegate {
            StartCoroutine(UIIn());
        }, false));

        // Indices are turned into planet ids before any planet changes hands, so a transfer that
        // alters player.planets cannot shift the lookups that follow.
        List<int> planetIds = new List<int>();
        for (int i = offerPlanetsList.Count - 1; i >= 0; i--)
        {
            planetIds.Add(player.planets[offerPlanetsList[i]]);
        }
        for (int i = planetIds.Count - 1; i >= 0; i--)
        {
            player.GiveUpPlanet(planetIds[i], owner.diplomacyCtrl.target);
        }
        
        // The relation rises by count as computed above. The map is rebuilt only after every
        // planet has been transferred.
        player.ModifyRelation(faction.id, count);
        owner.CreatePlanets();
        owner.CreateFleets();
        // The dialogue slides out without being awaited, while UIIn runs.
        StartCoroutine(owner.dialogueCtrl.MoveOut(true));
        yield return StartCoroutine(UIIn());
    }
    /// <summary>
    /// Picker over player.enemies for asking an ally to join a war. ChooseEnemyIn(true) and the
    /// true flag passed on select the ally mode of SetActEnemy.
    /// </summary>
    IEnumerator IOptionAskForWar()
    {
        inChoosePlaent = true;
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // ChooseEnemyIn is awaited before the button listeners are attached.
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseEnemyIn(true));
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionEnemyUp(true));
        });
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionEnemyDown(true));
        });
        // One button per entry of player.enemies, each capturing its own order.
        int count = player.enemies.Count;
        for (int i = 0; i < count; i++)
        {
            int order = i;
            owner.diplomacyCtrl.choosePlanetButtons[i].onClick.AddListener(delegate
            {

                SetActEnemy(true, order);
            });
        }
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(4648, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
    }
    /// <summary>
    /// The same enemy picker in hire mode (false): the target is paid to fight the chosen enemy.
    /// </summary>
    IEnumerator IOptionHireForWar()
    {
        inChoosePlaent = true;
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseEnemyIn(false));
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionEnemyUp(false));
        });
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionEnemyDown(false));
        });
        int count = player.enemies.Count;
        for (int i = 0; i < count; i++)
        {
            int order = i;
            owner.diplomacyCtrl.choosePlanetButtons[i].onClick.AddListener(delegate
            {

                SetActEnemy(false, order);
            });
        }
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(4662, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
    }
    /// <summary>
    /// ally selects CheckAskForWar and IActAskForWar, or CheckHireForWar and IActHireForWar. Both
    /// checks return 0 to 5, and results 3 to 5 share their verdict texts across the two modes.
    /// </summary>
    void SetActEnemy(bool ally, int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        int count = player.enemies.Count;
        for (int i = 0; i < count; i++)
        {
            owner.diplomacyCtrl.choosePlanetButtons[i].GetComponent<ChooseOption>().Select(order == i);
        }
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        
        // order indexes player.enemies, in the same order as the picker buttons.
        int enemyId = player.enemies[order];
        Faction enemy = Informations.Instance.GetFaction(enemyId);
        string enemyName = LanguageCollect.Instance.GetMenuName(enemy.name);
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);

        if (ally)
        {
            owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
            {
                StartCoroutine(IActAskForWar(enemyId));
            });
            string speak = LanguageCollect.Instance.GetMenuName(4649, LanguageCollect.Instance.GetMenuName(player.leaderTitle), factionName, enemyName);
            // The check is made for this target against this enemy only; changing the selection
            // makes a new call.
            int result = player.CheckAskForWar(faction.id, enemyId);
            if (Controller.languageSelect == "EN")
            {
                speak += " ";
            }
            switch (result)
            {
                case 0:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(2913);
                    }
                    break;
                case 1:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4659);
                    }
                    break;
                case 2:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(2915);
                    }
                    break;
                case 3:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4652);
                    }
                    break;
                case 4:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4655);
                    }
                    break;
                case 5:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4657);
                    }
                    break;
            }
            owner.diplomacyCtrl.detailText.text = speak;
        }
        else
        {
            owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
            {
                // In hire mode the enemy id is read from player.enemies when act is clicked, not
                // taken from enemyId captured above.
                StartCoroutine(IActHireForWar(player.enemies[order]));
            });
            string speak = LanguageCollect.Instance.GetMenuName(4663, LanguageCollect.Instance.GetMenuName(player.leaderTitle), factionName, enemyName);
            int result = player.CheckHireForWar(faction.id, enemyId);
            if (Controller.languageSelect == "EN")
            {
                speak += " ";
            }
            switch (result)
            {
                case 0:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4664);
                    }
                    break;
                case 1:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4672);
                    }
                    break;
                case 2:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4674);
                    }
                    break;
                case 3:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4652);
                    }
                    break;
                case 4:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4655);
                    }
                    break;
                case 5:
                    {
                        speak += LanguageCollect.Instance.GetMenuName(4657);
                    }
                    break;
            }

            owner.diplomacyCtrl.detailText.text = speak;
        }
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Success (0): relation rises by 30 and the ally declares war on the enemy, after which the
    /// fleets of both are refreshed. Results 1, 2, 3 and 5 cost 10 relation; 4 only shows a line.
    /// Every step is awaited in order, and the coroutine ends by awaiting UIIn.
    /// </summary>
    IEnumerator IActAskForWar(int enemyId)
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        Faction enemy = Informations.Instance.GetFaction(enemyId);
        player.diplomacyOver[faction.id] = true;
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerName = LanguageCollect.Instance.GetMenuName(player.name);
        string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        string enemyName = LanguageCollect.Instance.GetMenuName(enemy.name);
        // The check is repeated after the slide-out with the same target and enemy ids.
        int result = player.CheckAskForWar(faction.id, enemyId);

        switch (result)
        {
            case 0:
                {
                    string  speak1 = LanguageCollect.Instance.GetMenuName(4650, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4651, factionName, enemyName, factionName, "30");

                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    // The relation gain and the declaration of war happen only after both lines
                    // have been awaited.
                    player.ModifyRelation(faction.id, 30);
                    faction.DeclareWar(enemyId);
                    owner.FactionFleetOut(faction.id);
                    owner.FactionFleetOut(enemyId);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4660, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4661, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 3:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4653, playerTitle, playerName, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            // Result 4 changes no data and shows no event text.
            case 4:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4656, playerTitle, enemyName);

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                }
                break;
            case 5:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4658, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
        }
        yield return StartCoroutine(UIIn());
    }
    /// <summary>
    /// Success (0) opens a price negotiation. Results 1 to 5 show dialogue only and carry no
    /// relation penalty.
    /// </summary>
    IEnumerator IActHireForWar(int enemyId)
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        Faction enemy = Informations.Instance.GetFaction(enemyId);
        player.diplomacyOver[faction.id] = true;
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerName = LanguageCollect.Instance.GetMenuName(player.name);
        string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        string enemyName = LanguageCollect.Instance.GetMenuName(enemy.name);
        int result = player.CheckHireForWar(faction.id, enemyId);

        switch (result)
        {
            case 0:
                {
                    // Pays with whichever resource the player has more of; on a tie, supply is
                    // used.
                    bool useGold = player.gold > player.supply;
                    // Price = (enemy planets × 2000 + enemy power) / 500 × 100, in integer maths,
                    // clamped to 3000..10000. Ten planets and power 9400 give 29400 / 500 = 58, so
                    // 5800. One planet and power 1000 give 600, raised to 3000.
                    int count = ((enemy.planets.Count * 2000 + enemy.TotalPower()) / 500 * 100);
                    count = Mathf.Clamp(count, 3000, 10000);

                    string speak1 = "";
                    string speak2 = "";
                    int answer = 0;

                    if (useGold)
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(4665, playerTitle, count.ToString(), factionName);
                        speak2 = LanguageCollect.Instance.GetMenuName(4666, factionName, count.ToString(), factionName, enemyName);
                    }
                    else
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(4667, playerTitle, count.ToString(), factionName);
                        speak2 = LanguageCollect.Instance.GetMenuName(4668, factionName, count.ToString(), factionName, enemyName);
                    }
                    

                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(faction.leader, speak1, 3175, 3176));

                    // Accept is enabled only when the chosen resource covers the price: with 5800
                    // gold needed and 5000 held, it is disabled.
                    owner.dialogueCtrl.okButton.GetComponent<TalkUIButton>().Enable((useGold && player.gold >= count) || (!useGold && player.supply >= count));
                    owner.dialogueCtrl.okButton.onClick.AddListener(delegate
                    {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
                    {
                        answer = 0;
                    });
                    // Same polling as in IActDeclareWar: answer becomes -1 after both listeners
                    // exist, and the loop waits a frame at a time. Here 1 means accept.
                    answer = -1;
                    while (answer < 0)
                    {
                        yield return 0;
                    }
                    // Listeners are cleared right after the choice, so the buttons do not keep
                    // these closures.
                    owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
                    owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
                    
                    SoundController.Instance.PlaySound("Effect/UI/buttonH");

                    if (answer > 0)
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                        if (useGold)
                        {
                            // The price moves directly between the two factions' resource fields,
                            // before the declaration of war.
                            player.gold -= count;
                            faction.gold += count;
                        }
                        else
                        {
                            player.supply -= count;
                            faction.supply += count;
                        }
                        owner.upUICtrl.ShowResource();
                        faction.DeclareWar(enemyId);
                        owner.FactionFleetOut(faction.id);
                        owner.FactionFleetOut(enemyId);
                        owner.CreatePlanets();
                        owner.CreateFleets();
                    }
                    else
                    {
                        yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(4669), null, false));
                    }
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4673, playerTitle, factionName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4671, factionName, enemyName);
                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1,null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4675, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4671, factionName, enemyName);
                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                }
                break;
            case 3:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4653, playerTitle, playerName, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4671, factionName, enemyName);
                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                }
                break;
            case 4:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4656, playerTitle, enemyName);
                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1,null, false));
                }
                break;
            case 5:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4658, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4671, factionName, enemyName);
                    
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                }
                break;
        }
        yield return StartCoroutine(UIIn());
    }
    /// <summary>
    /// Paging for the enemy picker. It preselects slot page*6+5, and IOptionEnemyDown slot page*6,
    /// passing the mode flag through.
    /// </summary>
    IEnumerator IOptionEnemyUp(bool ally)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseEnemyUp());
        SetActEnemy(ally, owner.diplomacyCtrl.choosePlanetPage * 6 + 5);
    }
    IEnumerator IOptionEnemyDown(bool ally)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseEnemyDown());
        SetActEnemy(ally, owner.diplomacyCtrl.choosePlanetPage * 6);
    }
    /// <summary>
    /// Picker in which the vassal suggests a war target to its suzerain. The candidate list uses
    /// the same filter as the enable check for option 4 in OptionsAddLister.
    /// </summary>
    IEnumerator IOptionProposal()
    {
        inChoosePlaent = true;
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(false);
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseProposalIn());
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.RemoveAllListeners();
        owner.diplomacyCtrl.choosePlanetUpButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionProposalUp());
        });
        owner.diplomacyCtrl.choosePlanetDownButton.onClick.AddListener(delegate
        {
            StartCoroutine(IOptionProposalDown());
        });
        // Candidates are active factions that are neither the player's suzerain nor anyone's
        // vassal; button i maps to options[i].
        List<int> options = new List<int>();
        for (int i = 0; i < Informations.factionNum; i++)
        {
            Faction f = Informations.Instance.GetFaction(i);
            if (f.active == 1 && f.id != player.suzerain && f.suzerain <= 0)
            {
                options.Add(f.id);
            }
        }
        {
            int count = options.Count;
            for (int i = 0; i < count; i++)
            {
                int order = i;
                owner.diplomacyCtrl.choosePlanetButtons[i].onClick.AddListener(delegate
                {
                    SetActProposal(order);
                });
            }
        }
        
        owner.diplomacyCtrl.detailText.text = LanguageCollect.Instance.GetMenuName(4698, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
    }
    /// <summary>
    /// Builds the candidate list again with the same filter instead of storing it, so order maps to
    /// the same faction as long as nothing has changed since the picker opened. CheckProposalForWar
    /// returns 0 to 6.
    /// </summary>
    void SetActProposal(int order)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        List<int> options = new List<int>();
        for (int i = 0; i < Informations.factionNum; i++)
        {
            Faction f = Informations.Instance.GetFaction(i);
            if (f.active == 1 && f.id != player.suzerain && f.suzerain <= 0)
            {
                options.Add(f.id);
            }
        }
        {
            int count = options.Count;
            for (int i = 0; i < count; i++)
            {
                owner.diplomacyCtrl.choosePlanetButtons[i].GetComponent<ChooseOption>().Select(order == i);
            }
        }
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();

        // Despite its name, enemyId here is the proposed war target taken from the candidate list.
        int enemyId = options[order];
        Faction enemy = Informations.Instance.GetFaction(enemyId);
        string enemyName = LanguageCollect.Instance.GetMenuName(enemy.name);
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);

        owner.diplomacyCtrl.actButton.onClick.AddListener(delegate
        {
            StartCoroutine(IActProposal(enemyId));
        });
        string speak = LanguageCollect.Instance.GetMenuName(4699, LanguageCollect.Instance.GetMenuName(player.leaderTitle), factionName, enemyName);
        int result = player.CheckProposalForWar(faction.id, enemyId);
        if (Controller.languageSelect == "EN")
        {
            speak += " ";
        }
        switch (result)
        {
            case 0:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2913);
                }
                break;
            case 1:
                {
                    speak += LanguageCollect.Instance.GetMenuName(4705);
                }
                break;
            case 2:
                {
                    speak += LanguageCollect.Instance.GetMenuName(2915);
                }
                break;
            case 3:
                {
                    speak += LanguageCollect.Instance.GetMenuName(4702);
                }
                break;
            case 4:
                {
                    speak += LanguageCollect.Instance.GetMenuName(4703);
                }
                break;
            case 5:
                {
                    speak += LanguageCollect.Instance.GetMenuName(4704);
                }
                break;
            case 6:
                {
                    speak += LanguageCollect.Instance.GetMenuName(4706);
                }
                break;
        }
        owner.diplomacyCtrl.detailText.text = speak;
        owner.diplomacyCtrl.actButton.GetComponent<RightUIButton>().Enable(true);
    }
    /// <summary>
    /// Success: relation rises by 20 and the suzerain declares war on the chosen faction. Results
    /// 1, 2, 3, 5 and 6 cost 10 relation; 4 only shows a line.
    /// </summary>
    IEnumerator IActProposal(int enemyId)
    {
        owner.diplomacyCtrl.actButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(UIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        Faction enemy = Informations.Instance.GetFaction(enemyId);
        player.diplomacyOver[faction.id] = true;
        string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
        string playerName = LanguageCollect.Instance.GetMenuName(player.name);
        string playerTitle = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
        string enemyName = LanguageCollect.Instance.GetMenuName(enemy.name);
        int result = player.CheckProposalForWar(faction.id, enemyId);

        switch (result)
        {
            case 0:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4700, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4701, factionName, enemyName, factionName, "20");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    // As in IActAskForWar, the changes happen only after both lines have been
                    // awaited.
                    player.ModifyRelation(faction.id, 20);
                    faction.DeclareWar(enemyId);
                    owner.FactionFleetOut(faction.id);
                    owner.FactionFleetOut(enemyId);
                    owner.CreatePlanets();
                    owner.CreateFleets();
                }
                break;
            case 1:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4708, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 2:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4710, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 3:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4707, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 4:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4656, playerTitle, enemyName);

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                }
                break;
            case 5:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4658, playerTitle, enemyName);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
            case 6:
                {
                    string speak1 = LanguageCollect.Instance.GetMenuName(4709, playerTitle);
                    string speak2 = LanguageCollect.Instance.GetMenuName(4654, factionName, enemyName, factionName, "10");

                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(faction.leader, speak1, null, false));
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(speak2, null, false));
                    player.ModifyRelation(faction.id, -10);
                }
                break;
        }
        yield return StartCoroutine(UIIn());
    }
    /// <summary>
    /// Paging for the proposal picker, with the same slot rule as the other pickers.
    /// </summary>
    IEnumerator IOptionProposalUp()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseProposalUp());
        SetActProposal(owner.diplomacyCtrl.choosePlanetPage * 6 + 5);
    }
    IEnumerator IOptionProposalDown()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return StartCoroutine(owner.diplomacyCtrl.ChooseProposalDown());
        SetActProposal(owner.diplomacyCtrl.choosePlanetPage * 6);
    }
    /// <summary>
    /// Runs after an annexation. If the player holds prisoners, the counsellor announces them. Each
    /// prisoner then speaks and the prisoner panel opens, and the loop waits until recruit or
    /// release clears prisonerDeal before going on.
    /// </summary>
    IEnumerator PrisonerDeal()
    {
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(owner.diplomacyCtrl.target);
        // With no prisoners, only the final 0.1 s wait runs.
        if (player.prisoners.Count > 0)
        {
            string speakText = LanguageCollect.Instance.GetMenuName(4607, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name));
            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speakText, null, true));
            // Walks the list backwards, because recruit and release remove the current prisoner
            // from player.prisoners; removing index i leaves all lower indices in place.
            for (int i = player.prisoners.Count - 1; i >= 0; i--)
            {
                Commander com = Informations.Instance.GetCommander(player.prisoners[i]);
                // The commander compared against the prisoner is the one for player.leader,
                // although the variable is named counsellor.
                Commander counsellor = Informations.Instance.GetCommander(player.leader);
                
                string speak1 = "";
                int neddRep = com.needPrestige;
                // Faction 3 with policy 18 at learned state 2 lowers the prestige requirement by
                // 100. IPrisonerUIIn repeats the same rule, and the spoken line and the recruit
                // button agree only while both copies match.
                if (player.id == 3 && player.policyStatus[18].learned == 2)
                {
                    neddRep -= 100;
                }
                // Faction 15 ignores personality and prestige: only prisoners of species 2 get the
                // positive line.
                if (player.id == 15)
                {
                    if (com.species == 2)
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2148);
                    }
                    else
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2147);
                    }
                }
                else if (counsellor.PersonalityDValue(player.prisoners[i]) >= 40)
                {
                    // A personality distance of 40 or more gives a refusal line, whatever the
                    // prestige.
                    speak1 = LanguageCollect.Instance.GetMenuName(2146);
                }
                else if (player.prestige >= counsellor.PersonalityDValue(player.prisoners[i]) * 5 + neddRep)
                {
                    // Otherwise the prestige needed is distance×5 plus the requirement. Distance
                    // 10 with requirement 200 needs 250; distance 30 needs 350. Distances below 20
                    // and from 20 up use different wording for each outcome.
                    if (counsellor.PersonalityDValue(player.prisoners[i]) < 20)
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2142, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                    else
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2144, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                }
                else
                {
                    if (counsellor.PersonalityDValue(player.prisoners[i]) < 20)
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2143, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                    else
                    {
                        speak1 = LanguageCollect.Instance.GetMenuName(2145, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
                    }
                }


                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(com.id, speak1, null, false));
                yield return StartCoroutine(IPrisonerUIIn(com.id));
                // prisonerDeal is set once the panel is in, and WaitUntil checks it every frame
                // until the recruit or release coroutine resets it.
                prisonerDeal = true;
                yield return new WaitUntil(() => !prisonerDeal);
            }
        }
        yield return new WaitForSeconds(0.1f);
    }
    /// <summary>
    /// Slides the prisoner panel in for commander co. It sets the recruit button's enabled state
    /// and hover help using the same tests as PrisonerDeal.
    /// </summary>
    IEnumerator IPrisonerUIIn(int co)
    {
        owner.prisonerCtrl.GetComponent<RectTransform>().anchoredPosition = owner.middleMenuTransformRight;
        owner.prisonerCtrl.gameObject.SetActive(true);
        owner.prisonerCtrl.Show(co, false);
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        Commander com = Informations.Instance.GetCommander(co);
        Commander counsellor = Informations.Instance.GetCommander(player.leader);
        // Same 100-point reduction as in PrisonerDeal; both copies must be changed together.
        int needRep = com.needPrestige;
        if (player.id == 3 && player.policyStatus[18].learned == 2)
        {
            needRep -= 100;
        }
        // Faction 15: only species 2 can be recruited, otherwise the button is disabled and the
        // help text 4514 is shown.
        if (player.id == 15)
        {
            if (com.species == 2)
            {
                owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(true);
                string speak = LanguageCollect.Instance.GetMenuName(4511);
                owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, speak);
            }
            else
            {
                owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
                string speak = LanguageCollect.Instance.GetMenuName(4514);
                owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, speak);
            }
        }
        else if (counsellor.PersonalityDValue(co) >= 40)
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
            string speak = LanguageCollect.Instance.GetMenuName(4513);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, speak);
        }
        else if (player.prestige >= counsellor.PersonalityDValue(co) * 5 + needRep)
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(true);
            string speak = LanguageCollect.Instance.GetMenuName(4511);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, speak);
        }
        else
        {
            owner.prisonerCtrl.recruitButton.GetComponent<TalkUIButton>().Enable(false);
            string speak = LanguageCollect.Instance.GetMenuName(4512);
            owner.prisonerCtrl.recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, speak);
        }

        // All panel buttons are cleared first because the same panel is reused for every prisoner.
        owner.prisonerCtrl.skillButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.storyButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.recruitButton.onClick.RemoveAllListeners();
        // executeButton is cleared but gets no listener, so it does nothing in this flow.
        owner.prisonerCtrl.executeButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.releaseButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.skillButton.onClick.AddListener(delegate
        {
            StartCoroutine(ISkillButton());
        });
        owner.prisonerCtrl.storyButton.onClick.AddListener(delegate
        {
            StartCoroutine(IStoryButton());
        });
        owner.prisonerCtrl.recruitButton.onClick.AddListener(delegate
        {
            StartCoroutine(IPrisonerRecruit(co));
        });
        owner.prisonerCtrl.releaseButton.onClick.AddListener(delegate
        {
            StartCoroutine(IIPrisonerRelease(co));
        });
        owner.prisonerCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }
    /// <summary>
    /// Does nothing if the panel is already hidden; otherwise slides it right over 0.2 s before
    /// deactivating it.
    /// </summary>
    IEnumerator IPrisonerUIOut()
    {
        if (owner.prisonerCtrl.gameObject.activeSelf)
        {
            owner.prisonerCtrl.GetComponent<RectTransform>().AnchorTo(owner.middleMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.prisonerCtrl.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// These two buttons only switch the panel between its skill and story views and leave
    /// prisonerDeal unchanged.
    /// </summary>
    IEnumerator ISkillButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        owner.prisonerCtrl.skillUI.SetActive(true);
        owner.prisonerCtrl.storyUI.SetActive(false);
    }
    IEnumerator IStoryButton()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.1f);
        owner.prisonerCtrl.skillUI.SetActive(false);
        owner.prisonerCtrl.storyUI.SetActive(true);
    }
    /// <summary>
    /// Listeners are removed first, so no second choice can run for the same prisoner.
    /// </summary>
    IEnumerator IPrisonerRecruit(int co)
    {
        owner.prisonerCtrl.skillButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.storyButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.recruitButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.releaseButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(IPrisonerUIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // The recruited commander joins as a new fleet at point (-1, -1) with lost set to 1, then
        // leaves the prisoner list.
        Fleet fleet = new Fleet(Controller.playFaction, co, new Point(-1, -1), false);
        fleet.lost = 1;
        player.fleets.Add(fleet);
        player.prisoners.Remove(co);
        string speakText = LanguageCollect.Instance.GetMenuName(2217, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speakText, null, false));
        // Clearing prisonerDeal lets PrisonerDeal go on to the next prisoner on a later frame; the
        // collection update below still runs in this call.
        prisonerDeal = false;
        // Collection slots are indexed by commander id minus one, so id 5 uses slot 4. A slot is
        // granted only if that index appears in Informations.commandnerArrays and is not already
        // collected.
        int order = co - 1;
        List<int> list = new List<int>(Informations.commandnerArrays);
        if (!Controller.commanderCollections[order] && list.Contains(order))
        {
            RecordController.GainCommanderCollection(order);
        }
    }
    /// <summary>
    /// Release adds the commander to Informations.Instance.RougeList and removes them from the
    /// prisoners, then lets PrisonerDeal resume.
    /// </summary>
    IEnumerator IIPrisonerRelease(int co)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        owner.prisonerCtrl.skillButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.storyButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.recruitButton.onClick.RemoveAllListeners();
        owner.prisonerCtrl.releaseButton.onClick.RemoveAllListeners();
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(IPrisonerUIOut());
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // The commander is added to RougeList before being removed from player.prisoners, so at no
        // point is it held in neither list.
        Informations.Instance.RougeList.Add(co);
        player.prisoners.Remove(co);
        string speakText = LanguageCollect.Instance.GetMenuName(2219, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(co).name));
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speakText, null, false));
        // Same hand-back as recruiting: PrisonerDeal's WaitUntil sees false on its next check.
        prisonerDeal = false;
    }
}
