/*
 * Resolves a whole battle between an attacking and a defending side with no player input, then
 * writes the outcome back into the fleets and the planet. AutoBattle wraps every unit of up to
 * four fleets, plus the planet's forts, in a TroopAuto and gives each one an integer id.
 * GetTroopAuto turns that id back into a troop using its band of ten. Rounds begin with upkeep on
 * every living troop, then the two sides alternate single actions, each one drawn from a fixed
 * priority chain of abilities and weapons, until both sides' acting lists are empty. After the
 * loop the method copies power and energy back to the fleet units, removes destroyed units, grants
 * commander experience, clears destroyed fort slots and returns 0, 1 or 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoBattleController : MonoBehaviour {
	/// <summary>
	/// attackAlive holds the ids of attacking troops still in the fight. attackActing holds the
	/// ones that have not yet used their action this round. Each AutoBattle call replaces both
	/// lists.
	/// </summary>
	private List<int> attackAlive, attackActing;
	/// <summary>
	/// These are the defending side's counterparts of the two lists above. Forts count as defenders
	/// here.
	/// </summary>
	private List<int> defenceAlive, defenceActing;
	/// <summary>
	/// Each list is filled in the same order as its fleet's units, so index i here matches units[i]
	/// when results are written back at the end.
	/// </summary>
	private List<TroopAuto> attackTroops, attackAidTroops, defenceTroops, defenceAidTroops, defenceForts;

	/// <summary>
	/// Decodes an id by its band: 0–9 is attackTroops, 10–19 attackAidTroops, 20–29 defenceTroops,
	/// 30–39 defenceAidTroops, and 40 and up defenceForts. For example, id 23 becomes
	/// defenceTroops[3]. Each band is ten wide, so a correct decode relies on no list except the
	/// forts holding more than ten troops.
	/// </summary>
	private TroopAuto GetTroopAuto(int id)
	{
		//0基本舰队
		//10 攻击侧援军
		//20 防守侧基本舰队
		//30 防守侧援军
		//40 防御堡垒

		if (id < 10) {
			return attackTroops [id];
		} else if (id < 20) {
			// Subtracting the band base turns the id into a list index. For example, id 12 becomes
			// attackAidTroops[2].
			id -= 10;
			return attackAidTroops [id];
		} else if (id < 30) {
			id -= 20;
			return defenceTroops [id];
		} else if (id < 40) {
			id -= 30;
			return defenceAidTroops [id];
		} else {
			// Fort ids have no upper bound, so any id of 40 or more lands here.
			id -= 40;
			return defenceForts [id];
		}
	}

	/// <summary>
	/// Returns 0 when every defender is out, 2 when every attacker is out, and 1 when the round cap
	/// ends the fight with both sides standing. attack is dereferenced without a null check.
	/// defence, attackAid, defenceAid and planet may each be null. The fleets' unit lists and
	/// planet.forts are changed in place.
	/// </summary>
	public int AutoBattle(Fleet attack, Fleet defence, Fleet attackAid, Fleet defenceAid, Planet planet)
	{
		// Stays 0 if none of the end checks below matches.
		int result = 0;
		//攻方存活名单 防守方存活名单
		attackAlive = new List<int>();
		attackActing = new List<int> ();
		defenceAlive = new List<int>();
		defenceActing = new List<int> ();
		attackTroops = new List<TroopAuto> ();
		attackAidTroops = new List<TroopAuto> ();
		defenceTroops = new List<TroopAuto> ();
		defenceAidTroops = new List<TroopAuto> ();
		defenceForts = new List<TroopAuto> ();
		int i;
		// The attack fleet's troops take ids 0 upward, which are the same as their list indexes.
		for (i = 0; i < attack.units.Count; i++) 
		{
			int index = i;
			TroopAuto troop = new TroopAuto (attack.units [i], Sides.None);
			attackAlive.Add (index);
			attackTroops.Add (troop);
		}

		// The reinforcement loops add 10, 20 or 30 to the loop index, so every id lands in the
		// band that GetTroopAuto expects.
		if (attackAid != null) {
			for (i=0;i<attackAid.units.Count;i++)
			{
				int index = i + 10;
				TroopAuto troop = new TroopAuto (attackAid.units [i], Sides.None);
				attackAlive.Add (index);
				attackAidTroops.Add (troop);
			}
		}

		if (defence != null) {
			for (i=0;i<defence.units.Count;i++)
			{
				int index = i + 20;
				TroopAuto troop = new TroopAuto (defence.units [i], Sides.None);
				defenceAlive.Add (index);
				defenceTroops.Add (troop);
			}
		}

		if (defenceAid != null) {
			for (i=0;i<defenceAid.units.Count;i++)
			{
				int index = i + 30;
				TroopAuto troop = new TroopAuto (defenceAid.units [i], Sides.None);
				defenceAlive.Add (index);
				defenceAidTroops.Add (troop);
			}
		}

		// Forts join only if the planet reports at least one. Each of the five slots is checked,
		// and only slots with a nonzero value become troops.
		if (planet != null && planet.FortCount () > 0) {
			// pFleet exists only to own the fort units built below, under the planet's faction. It
			// is never returned or stored.
			Fleet pFleet = new Fleet (planet.faction);
			// Starting at 39 and adding 1 before use gives consecutive ids from 40 over the
			// nonzero slots only. For example, forts {0,7,0,3,0} give ids 40 and 41, which map to
			// defenceForts[0] and [1]. They are not slot numbers, which is why the write-back at
			// the end matches forts by Mold.
			int index = 39;
			for(i=0;i<5;i++)
			{
				if (planet.forts [i] > 0) 
				{
					index = index + 1;
					TroopAuto troop = new TroopAuto (new Unit(planet.forts [i],0,pFleet,false), Sides.None);
					defenceAlive.Add (index);
					defenceForts.Add (troop);
				}
			}
		}

		// Counts rounds started. It rises each time a fresh round begins, and the loop below stops
		// once it passes 10.
		int round = 0;
		// Decides which side takes the first action. The side with more troops goes second, and a
		// tie lets the attack go first. For example, 5 attackers against 3 defenders sets this to
		// false, so the defence moves first.
		bool attackMark = true;
		if (attackAlive.Count > defenceAlive.Count) {
			attackMark = false;
		}
		// Each pass runs at most one action for one side. The iteration that raises round to 11
		// still performs that round's upkeep and one action before the condition ends the loop.
		while (round <= 10 && attackAlive.Count > 0 && defenceAlive.Count > 0) 
		{
			// A new round starts only once both sides have spent or lost all their actions.
			if (attackActing.Count == 0 && defenceActing.Count == 0) 
			{
				round++;
				int j;
				// Upkeep order for each living attacker: ability 23 regains 10% of MaxPower
				// (capped at MaxPower), effect 1 costs a flat 100, and effect 2 costs 10% of
				// MaxPower. Each result is floored at 0, and effect countdowns run after that. For
				// example, MaxPower 800 with ability 23 and effect 2 gives +80 and then −80.
				for (j = attackAlive.Count-1; j >= 0; j--) //注意在循环过程中会有修改列表 注意循环方向
				{
					TroopAuto troop = GetTroopAuto (attackAlive[j]);
					if (troop.unit.AblityIds.Contains (23)) 
					{
						// The float product is truncated. For example, MaxPower 255 regains 25,
						// not 25.5.
						troop.currentPower += (int)(troop.MaxPower * 0.1f);
						if (troop.currentPower > troop.MaxPower) 
						{
							troop.currentPower = troop.MaxPower;
						}
					}
					if (troop.EffectListContain (1)) 
					{
						troop.currentPower -= 100;
						if (troop.currentPower < 0) 
						{
							troop.currentPower = 0;
						}
					}
					if (troop.EffectListContain (2)) 
					{
						troop.currentPower -= (int)(troop.MaxPower * 0.1);
						if (troop.currentPower < 0) 
						{
							troop.currentPower = 0;
						}
					}

					int k;
					// The countdown runs after the effect checks above, so an effect still applies
					// its power change in the upkeep that removes it. Walking backwards keeps
					// RemoveAt from skipping the next entry.
					for (k = troop.effectList.Count - 1; k >= 0; k--) 
					{
						TroopEffect e = troop.effectList [k];
						e.time--;
						if (e.time <= 0) {
							troop.effectList.RemoveAt (k);
						}
					}

					// A troop drained to exactly 0 by upkeep leaves the alive list before the
					// round's actions are copied. It takes no action this round and never rejoins.
					if (troop.currentPower == 0) 
					{
						attackAlive.RemoveAt (j);
					}
				}

				// The defending side gets the same upkeep, in the same order and with the same
				// floors and caps.
				for (j = defenceAlive.Count - 1; j >= 0; j--) 
				{
					TroopAuto troop = GetTroopAuto (defenceAlive[j]);
					if (troop.unit.AblityIds.Contains (23)) 
					{
						troop.currentPower += (int)(troop.MaxPower * 0.1f);
						if (troop.currentPower > troop.MaxPower) 
						{
							troop.currentPower = troop.MaxPower;
						}
					}
					if (troop.EffectListContain (1))
					{
						troop.currentPower -= 100;
						if (troop.currentPower < 0) 
						{
							troop.currentPower = 0;
						}
					}
					if (troop.EffectListContain (2)) 
					{
						troop.currentPower -= (int)(troop.MaxPower * 0.1);
						if (troop.currentPower < 0) 
						{
							troop.currentPower = 0;
						}
					}

					int k;
					for (k = troop.effectList.Count - 1; k >= 0; k--) 
					{
						TroopEffect e = troop.effectList [k];
						e.time--;
						if (e.time <= 0) {
							troop.effectList.RemoveAt (k);
						}
					}

					if (troop.currentPower == 0) 
					{
						defenceAlive.RemoveAt (j);
					}
				}
				//单位行动开始 存活列表复制回正在行动列表
				attackActing = new List<int> ();
				defenceActing = new List<int>();

				foreach (int k in attackAlive) {
					attackActing.Add (k);
				}
				foreach (int k in defenceAlive) {
					defenceActing.Add (k);
				}
			}

			// The flag flips before acting, so the two sides alternate one action per iteration. A
			// side whose acting list is already empty gives up its turn without doing anything.
			if (attackMark) 
			{
				attackMark = false;

				// Priority chain for one attack action: heal with ability 22, supply or lock for
				// type 4, silence with ability 19, ability 16, ability 12, ability 14, area
				// weapon, then ranged weapon. The first branch that sets action to true is the
				// only action taken this turn.
				if (attackActing.Count > 0)
				{
					//"近身连战技"不需要能量 但每佣兵只有一次
					List<int> healList = new List<int> ();
					bool action = false;
					foreach (int id in attackActing) 
					{
						if (GetTroopAuto (id).unit.AblityIds.Contains (22)) 
						{
							healList.Add (id);
						}
					}
					if (healList.Count > 0) 
					{
						// The actor is chosen uniformly at random among acting troops that have
						// ability 22. The other candidates stay in the acting list.
						int actorId = healList [Random.Range (0, healList.Count)];
						TroopAuto troop = GetTroopAuto (actorId);
						// The heal amount is 30% of the healer's MaxPower plus 50. For example,
						// MaxPower 400 gives 170 before clamping.
						int heal = (int)(troop.MaxPower * 0.3) + 50;
						int maxLoss = 0;
						TroopAuto target = null;
						// Picks the living organism ally, the healer included, that has lost the
						// most power. A tie keeps the first one found. Because the comparison is
						// strictly greater than 0, an undamaged ally is never chosen. If no
						// organism is damaged, the target stays null and the chain moves on to
						// supply.
						foreach (int allyId in attackAlive)
						{
							TroopAuto troop2 = GetTroopAuto (allyId);
							if (troop2.unit.Organism) 
							{
								if (troop2.MaxPower - troop2.currentPower > maxLoss) 
								{
									maxLoss = troop2.MaxPower - troop2.currentPower;
									target = troop2;
								}
							}
						}

						if (target != null) 
						{
							// The heal is clamped to the target's missing power. For example, 170
							// against 60 missing heals 60, and experience is based on that 60.
							heal = Mathf.Clamp (heal, 0, target.MaxPower - target.currentPower);
							target.currentPower += heal;
							action = true;
							troop.unit.AddExp (troop.unit.GetHealExp (heal));
							// Only the healer spends its action. The healed ally keeps its own
							// action.
							attackActing.Remove (actorId);
						}
					}

					if (!action) 
					{
						// Candidates are type 4 troops holding at least ability 24's energy cost.
						// That cost is read from Informations for every check.
						List<int> supplyList = new List<int> ();
						foreach (int ar in attackActing) 
						{
							TroopAuto troop = GetTroopAuto (ar);
							if (troop.unit.Type == 4 && troop.currentEnergy >= Informations.Instance.GetUnitAbility (24).energy) 
							{
								supplyList.Add (ar);
							}
						}
						if (supplyList.Count > 0) 
						{
							int actorId = supplyList [Random.Range (0, supplyList.Count)];
							TroopAuto troop = GetTroopAuto (actorId);
							TroopAuto target = null;
							// Every match overwrites target, so the last qualifying ally in list
							// order wins. A non-organism qualifies below 70% of its MaxEnergy. For
							// example, with MaxEnergy 100, energy 69 qualifies and 70 does not.
							foreach (int allyId in attackAlive)
							{
								TroopAuto troop2 = GetTroopAuto (allyId);
								if (!troop2.unit.Organism && troop2.MaxEnergy*0.7 > troop2.currentEnergy) 
								{
									target = troop2;
								}
							}
							if (target != null) 
							{
								// The transfer fills the target to MaxEnergy but never gives more
								// than the actor holds. For example, a target at 30 of 100 needs
								// 70, and an actor holding 50 gives 50.
								int trans = target.MaxEnergy - target.currentEnergy;
								if (troop.currentEnergy < trans) 
								{
									trans = troop.currentEnergy;
								}
								troop.currentEnergy -= trans;
								target.currentEnergy += trans;
								action = true;
								troop.unit.AddExp (troop.unit.GetSupplyExp (trans));
								attackActing.Remove (actorId);
							} 
							else 
							{
								// When no ally needs energy, the supplier instead puts effect 64
								// on a random living defender that does not already carry it, and
								// pays ability 24's cost. If every defender already carries 64,
								// action stays false and the chain goes on to silence.
								List<TroopAuto> lockTargets = new List<TroopAuto> ();
								foreach (int item in defenceAlive) 
								{
									TroopAuto troop2 = GetTroopAuto (item);
									//白刃不持续跑
									if (!troop2.EffectListContain (64)) 
									{
										lockTargets.Add (troop2);
									}
								}
								if (lockTargets.Count > 0) 
								{
									target = lockTargets [Random.Range (0, lockTargets.Count)];
									target.AddEffect (new TroopEffect (64, 1));
									troop.currentEnergy -= Informations.Instance.GetUnitAbility (24).energy;
									troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (24).energy));
									action = true;
									attackActing.Remove (actorId);
								}
							}
						}

						if (!action) 
						{
							// Silence needs ability 19 and its energy cost. It can only target
							// non-organism defenders.
							List<int> silenceList = new List<int> ();
							foreach (int ar in attackActing) 
							{
								TroopAuto troop = GetTroopAuto (ar);
								if (troop.unit.AblityIds.Contains (19) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (19).energy) 
								{
									silenceList.Add (ar);
								}
							}
							if (silenceList.Count > 0) 
							{
								int actorId = silenceList [Random.Range (0, silenceList.Count)];
								TroopAuto troop = GetTroopAuto (actorId);
								List<int> silenceTargets = new List<int> ();
								foreach (int enemyId in defenceAlive) 
								{
									TroopAuto troop2 = GetTroopAuto (enemyId);
									if (!troop2.unit.Organism) 
									{
										silenceTargets.Add (enemyId);
									}
								}
								if (silenceTargets.Count > 0) 
								{
									// The silenced defender loses only its remaining action this
									// round. If it has already acted, removing it from
									// defenceActing does nothing, but the caster still pays and
									// spends its turn.
									int targetId = silenceTargets[Random.Range (0, silenceTargets.Count)];
									TroopAuto troop2 = GetTroopAuto (targetId);
									defenceActing.Remove (targetId);
									troop.currentEnergy -= Informations.Instance.GetUnitAbility (19).energy;
									troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (19).energy));
									action = true;
									attackActing.Remove (actorId);
								}
							}

							//零点波动
							if (!action) 
							{
								// Ability 16 needs no energy. Once an actor is chosen, its turn is
								// spent whether or not the 30% roll succeeds.
								List<int> zeroList = new List<int> ();
								foreach (int ar in attackActing) 
								{
									TroopAuto troop = GetTroopAuto (ar);
									if (troop.unit.AblityIds.Contains (16)) 
									{
										zeroList.Add (ar);
									}
								}
								if (zeroList.Count > 0) 
								{
									int actorId = zeroList [Random.Range (0, zeroList.Count)];
									TroopAuto troop = GetTroopAuto (actorId);
									// Random.Range(0, 100) with ints yields 0–99, so values 0–29
									// succeed, which is 30 in 100.
									if (Random.Range (0, 100) < 30 && defenceAlive.Count > 0) 
									{
										// The victim comes from defenceAlive, so a defender that
										// has already acted can still be removed outright, and its
										// kill is credited.
										int targetId = defenceAlive [Random.Range (0, defenceAlive.Count)];
										TroopAuto troop2 = GetTroopAuto (targetId);
										troop2.currentPower = 0;
										troop.killTroops.Add (troop2);
										defenceActing.Remove (targetId);
										defenceAlive.Remove (targetId);
										troop.unit.AddExp (troop.unit.GetKillExp(troop2));
									}

									action = true;
									attackActing.Remove (actorId);
								}

								//捕食者
								if (!action) 
								{
									// Ability 12 needs its energy cost and at least one living
									// defender. The target is any living defender, chosen at
									// random.
									List<int> predatorList = new List<int> ();
									foreach (int ar in attackActing) 
									{
										TroopAuto troop = GetTroopAuto (ar);
										if (troop.unit.AblityIds.Contains (12) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (12).energy) 
										{
											predatorList.Add (ar);
										}
									}
									if (predatorList.Count > 0 && defenceAlive.Count > 0) 
									{
										int actorId = predatorList [Random.Range (0, predatorList.Count)];
										int targetId = defenceAlive [Random.Range (0, defenceAlive.Count)];
										TroopAuto troop = GetTroopAuto (actorId);
										TroopAuto troop2 = GetTroopAuto (targetId);
										int rate = troop.GetAssassinRate (troop2);
										// Energy and action experience are charged before the
										// roll, so a failed attempt still costs energy and uses
										// the turn.
										troop.currentEnergy -= Informations.Instance.GetUnitAbility (12).energy;
										troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (12).energy));
										// GetAssassinRate is read as a percent. A rate of 25
										// succeeds on 25 of the 100 possible values, a rate of 100
										// or more always succeeds, and 0 or less never does.
										if (Random.Range (0, 100) < rate) 
										{
											troop2.currentPower = 0;
											defenceAlive.Remove (targetId);
											troop.killTroops.Add (troop2);
											defenceActing.Remove (targetId);
											troop.unit.AddExp (troop.unit.GetKillExp(troop2));
										}
										action = true;
										attackActing.Remove (actorId);
									}

									//原体劫持
									if (!action) 
									{
										// Ability 14 uses the same cost-first, roll-second pattern
										// as ability 12, with GetTemptRate as the percent.
										List<int> temptList = new List<int> ();
										foreach (int ar in attackActing) 
										{
											TroopAuto troop = GetTroopAuto (ar);
											if (troop.unit.AblityIds.Contains (14) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (14).energy) 
											{
												temptList.Add (ar);
											}
										}
										if (temptList.Count > 0 && defenceAlive.Count > 0) 
										{
											int actorId = temptList [Random.Range (0, temptList.Count)];
											int targetId = defenceAlive [Random.Range (0, defenceAlive.Count)];
											TroopAuto troop = GetTroopAuto (actorId);
											TroopAuto troop2 = GetTroopAuto (targetId);
											int rate = troop.GetTemptRate (troop2);
											troop.currentEnergy -= Informations.Instance.GetUnitAbility (14).energy;
											troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (14).energy));
											if (Random.Range (0, 100) < rate) 
											{
												// On success the defender's id goes into
												// attackActing and leaves defenceActing. It stays in
												// defenceAlive, so it can be picked for an
												// attack-side action this round while still counting
												// as a defender for targeting and for the end
												// result.
												attackActing.Add (targetId);
												if (defenceActing.Contains (targetId)) 
												{
													defenceActing.Remove (targetId);
												}
												troop.unit.AddExp (troop.unit.GetTemptExp(troop2));
											}
											action = true;
											attackActing.Remove (actorId);
										}

										//武器伤害
										{
											// An area weapon is weapon slot 0 with ability id 2 to
											// 5, and the troop must hold at least that weapon's
											// Energy.
											if (!action) 
											{
												List<int> areaList = new List<int> ();
												foreach (int item in attackActing) {
													TroopAuto troop = GetTroopAuto (item);

													if (troop.Weapons [0] != null && troop.Weapons [0].ability.id >= 2 && troop.Weapons [0].ability.id < 6 && troop.currentEnergy >= troop.Weapons [0].Energy) {
														areaList.Add (item);
													}
												}
												if (areaList.Count > 0) {
													action = true;
													int actorId = areaList [Random.Range (0, areaList.Count)];
													TroopAuto troop = GetTroopAuto (actorId);
													// Number of targets: rangeType 4 uses range
													// directly, rangeType 1 uses 1 + 2^effectRange, and
													// any other type uses 2^effectRange. For example,
													// effectRange 2 gives 5 for rangeType 1 and 4
													// otherwise.
													int range = 1;
													if (troop.Weapons [0].ability.rangeType == 4) {
														range = troop.Weapons [0].ability.range;
													} else if (troop.Weapons [0].ability.rangeType == 1) {
														range = 1 + (int)Mathf.Pow (2, troop.Weapons [0].ability.effectRange);
													} else {
														range = (int)Mathf.Pow (2, troop.Weapons [0].ability.effectRange);
													}
													// The int Random.Range excludes its upper bound, so
													// the count is 0 to range−1, then capped at the
													// number of living defenders. For example, range 4
													// gives 0–3 hits. A count of 0 still spends the
													// actor's turn.
													int count = Mathf.Clamp (Random.Range (0, range), 0, defenceAlive.Count);//最大数量到所有的目标
													// The hit loop picks from this copy and removes each
													// pick from it, so no defender is hit twice in one
													// blast, and removals from defenceAlive do not
													// disturb the choices.
													List<int> targets = new List<int> ();
													foreach (int dev in defenceAlive) {
														targets.Add (dev);
													}
													for (var q = 0; q < count; q++) {
														int targetId = targets [Random.Range (0, targets.Count)];
														TroopAuto troop2 = GetTroopAuto (targetId);
														int attackValue = troop.Weapons [0].ability.damage;
														// Damage is the weapon's base value times a random
														// float from 0.8 to 1.2, truncated. For example, 100
														// becomes 80–120. Experience uses this full value
														// even if the target had less power left.
														attackValue = (int)(attackValue * Random.Range (0.8f, 1.2f));
														troop2.currentPower -= attackValue;
														troop.unit.AddExp (troop.unit.GetDamageExp(attackValue));
														if (troop2.currentPower <= 0) {
															troop2.currentPower = 0;
														}

														//星破伤害没有3回合
														if (troop2.Faction != 15 || Informations.Instance.GetFaction (troop2.Faction).policyStatus [0].learned != 2) 
														{
															if (troop.Weapons [0].ability.id == 2) {
																troop2.currentMorale -= Informations.StarKillerHitMorale;
															} else if (troop.Weapons [0].ability.id == 3 || troop.Weapons[0].ability.id == 5) {
																troop2.currentMorale -= Informations.nuclearHitMorale;
															} else if (troop.Weapons [0].ability.id == 4) {
																troop2.currentMorale -= Informations.blackHoleHitMorale;
															}
														}

														if (troop2.currentMorale <= 0) {
															troop2.currentMorale = 0;
														}

														// A target at 0 power counts as a kill and earns
														// kill experience. A target at 0 morale without
														// ability 20 leaves the fight with no kill credit,
														// keeping its remaining power. Any other target of
														// weapon 3 or 5 receives a TroopEffect(1, 3).
														if (troop2.currentPower == 0) 
														{
															defenceAlive.Remove (targetId);
															defenceActing.Remove (targetId);
															troop.unit.AddExp (troop.unit.GetKillExp(troop2));
															troop.killTroops.Add (troop2);
														} 
														else if (troop2.currentMorale == 0 && !troop2.unit.AblityIds.Contains(20))//严整无视士气
														{
															defenceAlive.Remove (targetId);
															defenceActing.Remove (targetId);
														}
														else
														{
															if (troop.Weapons [0].ability.id == 3 || troop.Weapons [0].ability.id == 5) 
															{
																troop2.AddEffect (new TroopEffect (1, 3));
															}
														}
														targets.Remove (targetId);
													}
													// Weapon ability 5 also destroys its user after
													// firing. The user leaves both lists, and its power
													// of 0 drops it from its fleet at write-back unless
													// it is a flagship.
													if (troop.Weapons [0].ability.id == 5) 
													{
														troop.currentPower = 0;
														attackAlive.Remove (actorId);
														attackActing.Remove (actorId);
													} else {
														attackActing.Remove (actorId);
													}
												}

												if (!action) {
													// Because && binds tighter than ||, a troop
													// qualifies when either weapon slot is non-null, has
													// target 1, and is affordable with current energy.
													List<int> rangedList = new List<int> ();
													foreach (int item in attackActing) {
														TroopAuto troop = GetTroopAuto (item);
														if (troop.Weapons [0] != null && troop.Weapons [0].ability.target == 1 && troop.currentEnergy >= troop.Weapons [0].Energy || troop.Weapons [1] != null && troop.Weapons [1].ability.target == 1 && troop.currentEnergy >= troop.Weapons [1].Energy) {
															rangedList.Add (item);
														}
													}
													if (rangedList.Count > 0) {
														int actorId = rangedList [Random.Range (0, rangedList.Count)];
														TroopAuto troop = GetTroopAuto (actorId);
														//能源不足不攻击

														//远程武器
														List<int> weaponList = new List<int> ();
														if (troop.Weapons [0] != null && troop.Weapons [0].ability.target == 1 && troop.currentEnergy >= troop.Weapons [0].Energy) {
															weaponList.Add (0);
														}
														if (troop.Weapons [1] != null && troop.Weapons [1].ability.target == 1 && troop.currentEnergy >= troop.Weapons [1].Energy) {
															weaponList.Add (1);
														}

														// Uses the only qualifying slot, or picks one of the
														// two at random when both qualify.
														int weaponType = weaponList [0];
														if (weaponList.Count == 2) {
															weaponType = weaponList [Random.Range (0, 2)];
														}



														// The target is any living defender, whether or not
														// it has acted already.
														if (defenceAlive.Count > 0) {
															int targetId = defenceAlive [Random.Range (0, defenceAlive.Count)];
															TroopAuto troop2 = GetTroopAuto (targetId);
															UnitWeapon shield = null;
															// Only a defender that still has its action can
															// raise a shield. Shield 22 blocks damageType 3,
															// shield 23 blocks damageType 4, and shield 21
															// blocks any type. Blocking costs the defender its
															// shield energy and its action, and the attacker
															// pays the weapon ability's energy.
															if (defenceActing.Contains (targetId)) {
																if (troop.Weapons [weaponType].ability.damageType == 3 && troop2.Shield != null && troop2.Shield.id == 22 && troop2.currentEnergy >= troop2.Shield.energy || troop.Weapons [weaponType].ability.damageType == 4 && troop2.Shield != null && troop2.Shield.id == 23 && troop2.currentEnergy >= troop2.Shield.energy) {
																	troop2.currentEnergy -= troop2.Shield.energy;
																	troop.currentEnergy -= troop.Weapons [weaponType].ability.energy;
																	shield = troop2.Shield;
																	defenceActing.Remove (targetId);
																} else if (defenceActing.Contains(targetId) && troop2.Shield != null && troop2.Shield.id == 21 && troop2.currentEnergy >= troop2.Shield.energy)
																{
																	troop2.currentEnergy -= troop2.Shield.energy;
																	troop.currentEnergy -= troop.Weapons [weaponType].ability.energy;
																	shield = troop2.Shield;
																	defenceActing.Remove (targetId);
																}
															}

															bool superHit = false;
															// Only type 3 actors can land a super hit. Values
															// 0–32 out of 0–99 succeed, which is 33%.
															if (troop.unit.Type == 3 && Random.Range (0, 100) < 33)
															{
																superHit = true;
															}

															//计算攻击方向

															int hitType = 0;
															int ran = Random.Range (0, 100);
															if (ran < 20) 
															{
																hitType = 2;
																troop2.currentMorale -= Informations.backHitMorale;
															} else if (ran < 60) 
															{
																hitType = 1;
																troop2.currentMorale -= Informations.sideHitMorale;
															}

															// Damage per volley is GetDamage times the weapon's
															// count, then scaled by the hit percent and by a
															// random 0.8 to 1.2. For example, 50 × 2 = 100, then
															// hit 70 gives 70, then ×1.1 gives 77.
															int attackValue = troop.GetDamage (troop2, troop.Weapons [weaponType], shield, false, superHit,hitType) * troop.Weapons [weaponType].count;
															int hit = troop.CheckHit (troop2, troop.Weapons [weaponType],false);

															attackValue = (int)(attackValue * hit * 0.01);
															attackValue = (int)(attackValue * Random.Range (0.8f, 1.2f));
															troop2.currentPower -= attackValue;
															// Experience is granted only for positive damage, so
															// a full miss or a fully blocked shot earns none.
															if (attackValue > 0)
															{
																troop.unit.AddExp (troop.unit.GetDamageExp (attackValue));
															}
															if (troop2.currentPower <= 0) {
																troop2.currentPower = 0;
															}
															if (troop2.currentMorale <= 0) {
																troop2.currentMorale = 0;
															}
															// The outcomes follow the area-weapon rules: 0 power
															// is a credited kill, and 0 morale without ability
															// 20 is a rout with no credit. Ranged hits attach no
															// effect.
															if (troop2.currentPower == 0) {
																defenceAlive.Remove (targetId);
																if (defenceActing.Contains (targetId)) {
																	defenceActing.Remove (targetId);
																}
																troop.unit.AddExp (troop.unit.GetKillExp(troop2));
																troop.killTroops.Add (troop2);
															} else if (troop2.currentMorale == 0 && !troop2.unit.AblityIds.Contains(20))
															{
																defenceAlive.Remove (targetId);
																if (defenceActing.Contains (targetId)) {
																	defenceActing.Remove (targetId);
																}
															}
															// The actor's turn is spent after any ranged shot,
															// whatever the outcome.
															attackActing.Remove (actorId);

															action = true;
														}
													}
												}

												// This point is reached only when every option in
												// the chain failed. Clearing the list stops the loop
												// from returning to a side that cannot act, which
												// lets the round end.
												if (!action) {
													//清空列表，结束攻方行动回合
													attackActing.Clear ();
												}
											}
										}
									}
								}
							}
						}

					}
				}
			}
			else 
			{
				// Defence turn: the same priority chain with every list swapped. The flag is set
				// first, so the attack side moves on the next iteration.
				attackMark = true;

				if (defenceActing.Count > 0)
				{
					//"近身连战技"不需要能量 但每佣兵只有一次
					List<int> healList = new List<int> ();
					bool action = false;
					foreach (int id in defenceActing) 
					{
						if (GetTroopAuto (id).unit.AblityIds.Contains (22)) 
						{
							healList.Add (id);
						}
					}
					if (healList.Count > 0) 
					{
						int actorId = healList [Random.Range (0, healList.Count)];
						TroopAuto troop = GetTroopAuto (actorId);
						int heal = (int)(troop.MaxPower * 0.3) + 50;
						int maxLoss = 0;
						TroopAuto target = null;
						// Healing draws from defenceAlive, so forts that are organisms could be
						// chosen like any other defender.
						foreach (int allyId in defenceAlive)
						{
							TroopAuto troop2 = GetTroopAuto (allyId);
							if (troop2.unit.Organism) 
							{
								if (troop2.MaxPower - troop2.currentPower > maxLoss) 
								{
									maxLoss = troop2.MaxPower - troop2.currentPower;
									target = troop2;
								}
							}
						}

						if (target != null) 
						{
							heal = Mathf.Clamp (heal, 0, target.MaxPower - target.currentPower);
							target.currentPower += heal;
							action = true;
							troop.unit.AddExp (troop.unit.GetHealExp (heal));
							defenceActing.Remove (actorId);
						}
					}

					if (!action) 
					{
						List<int> supplyList = new List<int> ();
						foreach (int ar in defenceActing) 
						{
							TroopAuto troop = GetTroopAuto (ar);
							if (troop.unit.Type == 4 && troop.currentEnergy >= Informations.Instance.GetUnitAbility (24).energy) 
							{
								supplyList.Add (ar);
							}
						}
						if (supplyList.Count > 0) 
						{
							int actorId = supplyList [Random.Range (0, supplyList.Count)];
							TroopAuto troop = GetTroopAuto (actorId);
							TroopAuto target = null;
							foreach (int allyId in defenceAlive)
							{
								TroopAuto troop2 = GetTroopAuto (allyId);
								// As on the attack side, the last qualifying non-organism ally
								// below 70% energy receives the supply.
								if (!troop2.unit.Organism && troop2.MaxEnergy*0.7 > troop2.currentEnergy) 
								{
									target = troop2;
								}
							}
							if (target != null) 
							{
								int trans = target.MaxEnergy - target.currentEnergy;
								if (troop.currentEnergy < trans) 
								{
									trans = troop.currentEnergy;
								}
								troop.currentEnergy -= trans;
								target.currentEnergy += trans;
								action = true;
								troop.unit.AddExp (troop.unit.GetSupplyExp (trans));
								defenceActing.Remove (actorId);
							} 
							else 
							{
								List<TroopAuto> lockTargets = new List<TroopAuto> ();
								// The lock effect 64 is placed on a random living attacker that
								// does not already carry it.
								foreach (int item in attackAlive) 
								{
									TroopAuto troop2 = GetTroopAuto (item);
									//白刃不持续跑
									if (!troop2.EffectListContain (64)) 
									{
										lockTargets.Add (troop2);
									}
								}
								if (lockTargets.Count > 0) 
								{
									target = lockTargets [Random.Range (0, lockTargets.Count)];
									target.AddEffect (new TroopEffect (64, 1));
									troop.currentEnergy -= Informations.Instance.GetUnitAbility (24).energy;
									troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (24).energy));
									action = true;
									defenceActing.Remove (actorId);
								}
							}
						}

						if (!action) 
						{
							List<int> silenceList = new List<int> ();
							foreach (int ar in defenceActing) 
							{
								TroopAuto troop = GetTroopAuto (ar);
								if (troop.unit.AblityIds.Contains (19) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (19).energy) 
								{
									silenceList.Add (ar);
								}
							}
							if (silenceList.Count > 0) 
							{
								int actorId = silenceList [Random.Range (0, silenceList.Count)];
								TroopAuto troop = GetTroopAuto (actorId);
								List<int> silenceTargets = new List<int> ();
								foreach (int enemyId in attackAlive) 
								{
									TroopAuto troop2 = GetTroopAuto (enemyId);
									if (!troop2.unit.Organism) 
									{
										silenceTargets.Add (enemyId);
									}
								}
								if (silenceTargets.Count > 0) 
								{
									int targetId = silenceTargets[Random.Range (0, silenceTargets.Count)];
									TroopAuto troop2 = GetTroopAuto (targetId);
									// The silenced attacker loses only its remaining action this
									// round.
									attackActing.Remove (targetId);
									troop.currentEnergy -= Informations.Instance.GetUnitAbility (19).energy;
									troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (19).energy));
									action = true;
									defenceActing.Remove (actorId);
								}
							}

							if (!action) 
							{
								List<int> zeroList = new List<int> ();
								foreach (int ar in defenceActing) 
								{
									TroopAuto troop = GetTroopAuto (ar);
									if (troop.unit.AblityIds.Contains (16)) 
									{
										zeroList.Add (ar);
									}
								}
								if (zeroList.Count > 0) 
								{
									int actorId = zeroList [Random.Range (0, zeroList.Count)];
									TroopAuto troop = GetTroopAuto (actorId);
									// There is the same 30% chance, and the defending actor spends
									// its turn even when the roll fails.
									if (Random.Range (0, 100) < 30 && attackAlive.Count > 0) 
									{
										int targetId = attackAlive [Random.Range (0, attackAlive.Count)];
										TroopAuto troop2 = GetTroopAuto (targetId);
										troop2.currentPower = 0;
										troop.killTroops.Add (troop2);
										attackActing.Remove (targetId);
										attackAlive.Remove (targetId);
										troop.unit.AddExp (troop.unit.GetKillExp(troop2));
									}

									action = true;
									defenceActing.Remove (actorId);
								}

								//捕食者
								if (!action) 
								{
									List<int> predatorList = new List<int> ();
									foreach (int ar in defenceActing) 
									{
										TroopAuto troop = GetTroopAuto (ar);
										if (troop.unit.AblityIds.Contains (12) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (12).energy) 
										{
											predatorList.Add (ar);
										}
									}
									if (predatorList.Count > 0 && attackAlive.Count > 0) 
									{
										int actorId = predatorList [Random.Range (0, predatorList.Count)];
										int targetId = attackAlive [Random.Range (0, attackAlive.Count)];
										TroopAuto troop = GetTroopAuto (actorId);
										TroopAuto troop2 = GetTroopAuto (targetId);
										// The rate is a percent, with energy and action experience
										// charged before the roll.
										int rate = troop.GetAssassinRate (troop2);
										troop.currentEnergy -= Informations.Instance.GetUnitAbility (12).energy;
										troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (12).energy));
										if (Random.Range (0, 100) < rate) 
										{
											troop2.currentPower = 0;
											attackAlive.Remove (targetId);
											troop.killTroops.Add (troop2);
											attackActing.Remove (targetId);
											troop.unit.AddExp (troop.unit.GetKillExp(troop2));
										}

										action = true;
										defenceActing.Remove (actorId);
									}

									if (!action) 
									{
										List<int> temptList = new List<int> ();
										foreach (int ar in defenceActing) 
										{
											TroopAuto troop = GetTroopAuto (ar);
											if (troop.unit.AblityIds.Contains (14) && troop.currentEnergy >= Informations.Instance.GetUnitAbility (14).energy) 
											{
												temptList.Add (ar);
											}
										}
										if (temptList.Count > 0 && attackAlive.Count > 0) 
										{
											int actorId = temptList [Random.Range (0, temptList.Count)];
											int targetId = attackAlive [Random.Range (0, attackAlive.Count)];
											TroopAuto troop = GetTroopAuto (actorId);
											TroopAuto troop2 = GetTroopAuto (targetId);
											int rate = troop.GetTemptRate (troop2);
											troop.currentEnergy -= Informations.Instance.GetUnitAbility (14).energy;
											troop.unit.AddExp (troop.unit.GetActionExp (Informations.Instance.GetUnitAbility (14).energy));
											if (Random.Range (0, 100) < rate) 
											{
												// A successful attempt moves the attacker's id into
												// defenceActing while it stays in attackAlive.
												defenceActing.Add (targetId);
												if (attackActing.Contains (targetId)) 
												{
													attackActing.Remove (targetId);
												}
												troop.unit.AddExp (troop.unit.GetTemptExp(troop2));
											}
											action = true;
											defenceActing.Remove (actorId);
										}

										//武器伤害
										{
											if (!action) 
											{
												List<int> areaList = new List<int> ();
												foreach (int item in defenceActing) {
													TroopAuto troop = GetTroopAuto (item);

													if (troop.Weapons [0] != null && troop.Weapons [0].ability.id >= 2 && troop.Weapons [0].ability.id < 6 && troop.currentEnergy >= troop.Weapons [0].Energy) {
														areaList.Add (item);
													}
												}
												if (areaList.Count > 0) {
													action = true;

													int actorId = areaList [Random.Range (0, areaList.Count)];

													TroopAuto troop = GetTroopAuto (actorId);

													int range = 1;
													if (troop.Weapons [0].ability.rangeType == 4) {
														range = troop.Weapons [0].ability.range;
													} else if (troop.Weapons [0].ability.rangeType == 1) {
														range = 1 + (int)Mathf.Pow (2, troop.Weapons [0].ability.effectRange);
													} else {
														range = (int)Mathf.Pow (2, troop.Weapons [0].ability.effectRange);
													}
													// Same target count rule, capped at the number of
													// living attackers.
													int count = Mathf.Clamp (Random.Range (0, range), 0, attackAlive.Count);//最大数量到所有的目标
													List<int> targets = new List<int> ();
													foreach (int dev in attackAlive) {
														targets.Add (dev);
													}
													for (var q = 0; q < count; q++) {
														int targetId = targets [Random.Range (0, targets.Count)];
														TroopAuto troop2 = GetTroopAuto (targetId);
														int attackValue = troop.Weapons [0].ability.damage;

														attackValue = (int)(attackValue * Random.Range (0.8f, 1.2f));
														troop2.currentPower -= attackValue;
														troop.unit.AddExp (troop.unit.GetDamageExp(attackValue));

														if (troop2.currentPower <= 0) {
															troop2.currentPower = 0;
														}

														// Same exemption as above: faction 15 with learned
														// == 2 takes no weapon morale loss.
														if (troop2.Faction != 15 || Informations.Instance.GetFaction (troop2.Faction).policyStatus [0].learned != 2) 
														{
															if (troop.Weapons [0].ability.id == 2) {
																troop2.currentMorale -= Informations.StarKillerHitMorale;
															} else if (troop.Weapons [0].ability.id == 3 || troop.Weapons[0].ability.id == 5) {
																troop2.currentMorale -= Informations.nuclearHitMorale;
															} else if (troop.Weapons [0].ability.id == 4) {
																troop2.currentMorale -= Informations.blackHoleHitMorale;
															}
														}

														if (troop2.currentMorale <= 0) {
															troop2.currentMorale = 0;
														}

														if (troop2.currentPower == 0) 
														{
															attackAlive.Remove (targetId);
															attackActing.Remove (targetId);
															troop.unit.AddExp (troop.unit.GetKillExp(troop2));
															troop.killTroops.Add (troop2);
														} 
														else if (troop2.currentMorale == 0 && !troop2.unit.AblityIds.Contains(20)) 
														{
															attackAlive.Remove (targetId);
															attackActing.Remove (targetId);
														}
														else
														{
															if (troop.Weapons [0].ability.id == 3 || troop.Weapons [0].ability.id == 5) {
																troop2.AddEffect (new TroopEffect (1, 3));
															}
														}
														targets.Remove (targetId);
													}
													// A defender firing weapon ability 5 is destroyed
													// the same way, leaving defenceAlive and
													// defenceActing.
													if (troop.Weapons [0].ability.id == 5) 
													{
														troop.currentPower = 0;
														defenceAlive.Remove (actorId);
														defenceActing.Remove (actorId);
													} else {
														defenceActing.Remove (actorId);
													}
												}

												if (!action) {
													List<int> rangedList = new List<int> ();
													foreach (int item in defenceActing) {
														TroopAuto troop = GetTroopAuto (item);
														if (troop.Weapons [0] != null && troop.Weapons [0].ability.target == 1 && troop.currentEnergy >= troop.Weapons [0].Energy || troop.Weapons [1] != null && troop.Weapons [1].ability.target == 1 && troop.currentEnergy >= troop.Weapons [1].Energy) {
															rangedList.Add (item);
														}
													}
													if (rangedList.Count > 0) {
														int actorId = rangedList [Random.Range (0, rangedList.Count)];
														TroopAuto troop = GetTroopAuto (actorId);
														//能源不足不攻击

														//远程武器
														List<int> weaponList = new List<int> ();
														if (troop.Weapons [0] != null && troop.Weapons [0].ability.target == 1 && troop.currentEnergy >= troop.Weapons [0].Energy) {
															weaponList.Add (0);
														}
														if (troop.Weapons [1] != null && troop.Weapons [1].ability.target == 1 && troop.currentEnergy >= troop.Weapons [1].Energy) {
															weaponList.Add (1);
														}

														int weaponType = weaponList [0];
														if (weaponList.Count == 2) {
															weaponType = weaponList [Random.Range (0, 2)];
														}



														if (attackAlive.Count > 0) {
															int targetId = attackAlive [Random.Range (0, attackAlive.Count)];
															TroopAuto troop2 = GetTroopAuto (targetId);
															UnitWeapon shield = null;
															// An attacker that still holds its action can block
															// with shield 21, 22 or 23 under the same
															// damage-type rules, losing that action.
															if (attackActing.Contains (targetId)) {
																if (troop.Weapons [weaponType].ability.damageType == 3 && troop2.Shield != null && troop2.Shield.id == 22 && troop2.currentEnergy >= troop2.Shield.energy || troop.Weapons [weaponType].ability.damageType == 4 && troop2.Shield != null && troop2.Shield.id == 23 && troop2.currentEnergy >= troop2.Shield.energy) {
																	troop2.currentEnergy -= troop2.Shield.energy;
																	troop.currentEnergy -= troop.Weapons [weaponType].ability.energy;
																	shield = troop2.Shield;
																	attackActing.Remove (targetId);
																} else if (attackActing.Contains (targetId) && troop2.Shield != null && troop2.Shield.id == 21 && troop2.currentEnergy >= troop2.Shield.energy) {
																	troop2.currentEnergy -= troop2.Shield.energy;
																	troop.currentEnergy -= troop.Weapons [weaponType].ability.energy;
																	shield = troop2.Shield;
																	attackActing.Remove (targetId);
																}
															}

															bool superHit = false;
															if (troop.unit.Type == 3 && Random.Range (0, 100) < 33)
															{
																superHit = true;
															}

															//计算攻击方向

															int hitType = 0;
															int ran = Random.Range (0, 100);
															if (ran < 20) 
															{
																hitType = 2;
																troop2.currentMorale -= Informations.backHitMorale;
															} else if (ran < 60) 
															{
																hitType = 1;
																troop2.currentMorale -= Informations.sideHitMorale;
															}

															int attackValue = troop.GetDamage (troop2, troop.Weapons [weaponType], shield, false, superHit,hitType) * troop.Weapons [weaponType].count;
															int hit = troop.CheckHit (troop2, troop.Weapons [weaponType], false);

															// The same hit-percent and random scaling as the
															// attack side apply.
															attackValue = (int)(attackValue * hit * 0.01);

															attackValue = (int)(attackValue * Random.Range (0.8f, 1.2f));
															troop2.currentPower -= attackValue;
															if (attackValue > 0)
															{
																troop.unit.AddExp (troop.unit.GetDamageExp(attackValue));
															}
															if (troop2.currentPower <= 0) {
																troop2.currentPower = 0;
															}
															if (troop2.currentMorale <= 0) {
																troop2.currentMorale = 0;
															}
															if (troop2.currentPower == 0) {
																attackAlive.Remove (targetId);
																if (attackActing.Contains (targetId)) {
																	attackActing.Remove (targetId);
																}
																troop.unit.AddExp (troop.unit.GetKillExp(troop2));
																troop.killTroops.Add (troop2);
															} else if (troop2.currentMorale == 0 && !troop2.unit.AblityIds.Contains(20))
															{
																attackAlive.Remove (targetId);
																if (attackActing.Contains (targetId)) {
																	attackActing.Remove (targetId);
																}
															}
															// The defending actor spends its turn whether the
															// shot hit, was blocked or killed.
															defenceActing.Remove (actorId);


															action = true;
														}
													}
													if (!action) {
														//清空列表，结束防守侧行动回合
														defenceActing.Clear ();
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// Checked in this order, an empty attack side gives 2 even if the defence is also empty.
		// If the defence starts with no troops at all, the loop never runs and the result is 0.
		// Result 1 needs both sides alive and round past 10.
		if (attackAlive.Count == 0) {
			result = 2;
		} else if (defenceAlive.Count == 0) {
			result = 0;
		} else if (round > 10) {
			result = 1;
		}

		//结束把存活的部队传回并记录经验

		//攻击方
		for (int i3 = attack.units.Count-1; i3 >=0 ; i3--) 
		{
			// The loop runs backwards so RemoveAt does not shift units not yet visited. Each unit
			// copies the power and energy of the troop at the same index.
			attack.units [i3].power = attackTroops [i3].currentPower;
			attack.units [i3].energy = attackTroops [i3].currentEnergy;
			// A flagship at 0 power is kept at 1 instead of being removed from its fleet.
			if (attackTroops [i3].unit.flagShip && attack.units [i3].power == 0) 
			{
				attack.units [i3].power = 1;
			}
			// Commander experience is granted only for commander ids 1–99. It comes to
			// DestoryExp/200 for each kill plus DestoryExp/500 if this troop fell, using integer
			// division. For example, kills worth 1000 and 450 give 5 + 2 = 7.
			if (attack.commander > 0 && attack.commander < 100) 
			{
				int exp = 0;
				if (attackTroops [i3].killTroops.Count > 0) {
					foreach (TroopAuto troop in attackTroops[i3].killTroops) {
						exp += troop.unit.DestoryExp / 200;
					}
				}
				// This reads the troop's power, not the unit's, so a flagship raised to 1 still
				// adds its own loss share.
				if (attackTroops [i3].currentPower == 0) 
				{
					exp += attackTroops [i3].unit.DestoryExp / 500;
				}
				if (exp > 0) {
					Informations.Instance.GetCommander (attack.commander).GetCommanderExp (exp);
				}
			}
			// Units still at 0 power (flagships excluded) are removed from the fleet. Routed units
			// keep their remaining power and stay.
			if (attack.units [i3].power == 0) {
				attack.units.RemoveAt (i3);
			}
		}

		// A result of 1 always gives the attack commander 20 more experience. This grant has no
		// 1–99 id check.
		if (result == 1) {
			Informations.Instance.GetCommander (attack.commander).GetCommanderExp (20);
		}

		//攻方援军
		if (attackAid != null) {
			for (int i3 = attackAid.units.Count-1; i3 >=0 ; i3--) 
			{
				// Reinforcement write-back uses the same index match, flagship floor, experience
				// formula and removal as the main fleet.
				attackAid.units [i3].power = attackAidTroops [i3].currentPower;
				attackAid.units [i3].energy = attackAidTroops [i3].currentEnergy;
				if (attackAidTroops [i3].unit.flagShip && attackAid.units [i3].power == 0) 
				{
					attackAid.units [i3].power = 1;
				}
				if (attackAid.commander > 0 && attackAid.commander < 100) 
				{
					int exp = 0;
					if (attackAidTroops [i3].killTroops.Count > 0) {
						foreach (TroopAuto troop in attackAidTroops[i3].killTroops) {
							exp += troop.unit.DestoryExp / 200;
						}
					}
					if (attackAidTroops [i3].currentPower == 0) 
					{
						exp += attackAidTroops [i3].unit.DestoryExp / 500;
					}
					if (exp > 0) {
						Informations.Instance.GetCommander (attackAid.commander).GetCommanderExp (exp);
					}
				}
				if (attackAid.units [i3].power == 0) {
					attackAid.units.RemoveAt (i3);
				}
			}
			// The attack reinforcement commander also gets the flat 20 when the result is 1.
			if (result == 1) {
				Informations.Instance.GetCommander (attackAid.commander).GetCommanderExp (20);
			}
		}

		//防守方
		if (defence != null) {
			for (int i3 = defence.units.Count - 1; i3 >= 0; i3--) 
			{
				// Defence write-back follows the same rules. Its commander gets the flat 20 only
				// when the attack was wiped out.
				defence.units [i3].power = defenceTroops [i3].currentPower;
				defence.units [i3].energy = defenceTroops [i3].currentEnergy;
				if (defenceTroops [i3].unit.flagShip && defence.units [i3].power == 0) 
				{
					defence.units [i3].power = 1;
				}
				if (defence.commander > 0 && defence.commander < 100) 
				{
					int exp = 0;
					if (defenceTroops [i3].killTroops.Count > 0) {
						foreach (TroopAuto troop in defenceTroops[i3].killTroops) {
							exp += troop.unit.DestoryExp / 200;
						}
					}
					if (defenceTroops [i3].currentPower == 0) 
					{
						exp += defenceTroops [i3].unit.DestoryExp / 500;
					}
					if (exp > 0) {
						Informations.Instance.GetCommander (defence.commander).GetCommanderExp (exp);
					}
				}
				if (defence.units [i3].power == 0) {
					defence.units.RemoveAt (i3);
				}
			}
			// Result 2 means every attacker is out, which is the defence's win case.
			if (result == 2) {
				Informations.Instance.GetCommander (defence.commander).GetCommanderExp (20);
			}
		}

		//防守方援军
		if (defenceAid != null) {
			for (int i3 = defenceAid.units.Count-1; i3 >=0 ; i3--) 
			{
				// Defence reinforcements get the same index match, flagship floor, experience and
				// removal.
				defenceAid.units [i3].power = defenceAidTroops [i3].currentPower;
				defenceAid.units [i3].energy = defenceAidTroops [i3].currentEnergy;
				if (defenceAidTroops [i3].unit.flagShip && defenceAid.units [i3].power == 0) 
				{
					defenceAid.units [i3].power = 1;
				}
				if (defenceAid.commander > 0 && defenceAid.commander < 100) 
				{
					int exp = 0;
					if (defenceAidTroops [i3].killTroops.Count > 0) {
						foreach (TroopAuto troop in defenceAidTroops[i3].killTroops) {
							exp += troop.unit.DestoryExp / 200;
						}
					}
					if (defenceAidTroops [i3].currentPower == 0) 
					{
						exp += defenceAidTroops [i3].unit.DestoryExp / 500;
					}
					if (exp > 0) {
						Informations.Instance.GetCommander (defenceAid.commander).GetCommanderExp (exp);
					}
				}
				if (defenceAid.units [i3].power == 0) {
					defenceAid.units.RemoveAt (i3);
				}
			}
			if (result == 2) {
				Informations.Instance.GetCommander (defenceAid.commander).GetCommanderExp (20);
			}
		}

		// Forts get no power write-back and no experience. A destroyed fort clears the highest
		// slot, searching from 4 down to 0, whose value equals its Mold. Each cleared slot becomes
		// 0, so two destroyed forts with equal Mold clear two different slots. planet is non-null
		// here, since forts exist only when it was.
		if (defenceForts.Count > 0) {
			foreach (TroopAuto troop in defenceForts) 
			{
				if (troop.currentPower == 0) {
					for (i = 4; i >= 0; i--) 
					{
						if (planet.forts [i] == troop.unit.Mold) {
							planet.forts [i] = 0;
							break;
						}
					}
				}
			}
		}

		// The fleets and planet have already been updated in place, so the return value only
		// reports which case ended the battle.
		return result;
	}
}
