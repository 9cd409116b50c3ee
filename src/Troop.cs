/*
 * Runs one battle piece. It keeps live power, energy, morale and move values seeded from a Unit,
 * and works out damage, hit and dodge odds from that Unit, its active effects and faction policy
 * flags. Each action plays as a coroutine that changes the numbers first and then animates bars
 * and floating text. Most rules read effectList, and tiles from the BattleController found in
 * Awake must keep their troop slot in step with point. SetTroop must follow Awake and come before
 * any getter, since nearly all of them read unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Troop : MonoBehaviour
{
	/// <summary>
	/// Board coordinate of the troop. Code that moves it clears the old tile's troop slot, updates
	/// point, then fills the new tile (Devour, LoadBackUp, TroopTransfer), so tile lookups and
	/// point stay in agreement.
	/// </summary>
	public Point point = new Point(0, 0);
	/// <summary>
	/// Source of base stats. It stays null until SetTroop, and almost every property and rule
	/// dereferences it, so nothing but Awake may run before SetTroop.
	/// </summary>
	public Unit unit = null;
	/// <summary>
	/// Facing. HurtAnim and the blast reactions use it to pick the shake direction, and MoveBackUp
	/// saves it so an undone move restores it.
	/// </summary>
	public Directions dir;
	public SpriteRenderer sr;
	/// <summary>
	/// Resolved once in Awake from the GameObject named "Board". Every tile, fog, camera and
	/// move-range call goes through it.
	/// </summary>
	private BattleController battleCtrl;
	
	/// <summary>
	/// Live values, seeded by SetTroop. Each change shown here clamps power into 0..MaxPower and
	/// morale at zero, and CheckDead reads both values to choose between destruction and retreat.
	/// </summary>
	[HideInInspector]
	public int currentPower;
	[HideInInspector]
	public int currentEnergy;
	[HideInInspector]
	public int currentMorale;
	[HideInInspector]
	public int currentMove;

	//* 当前战斗阵营
	public Sides side;
	/// <summary>
	/// Set by DeadShow. Together with isRetreat, which DisapearShow sets, it marks a troop that has
	/// left the board. Attack sequences test the attacker's isRetreat before granting exp or ending
	/// the action, because the attacker itself may have been removed mid-sequence.
	/// </summary>
	public bool isDestory;
	public bool isRetreat;
	/// <summary>
	/// True once ActionOver has run and false again after ReActive. Attack methods call ActionOver
	/// only while it is still false, so a finished troop is not processed twice.
	/// </summary>
	public bool actionOver;
	/// <summary>
	/// The three bar objects are hidden in Awake and shown only while an animation runs. pow, en
	/// and mo are their fill images, set to current divided by max.
	/// </summary>
	public GameObject powBar;
	public GameObject enBar;
	public GameObject moBar;
	public Image pow;
	public Image en;
	public Image mo;
	/// <summary>
	/// Parent of the level badge that ShowLevel instantiates. Its children are destroyed on a level
	/// change, on death and on retreat.
	/// </summary>
	public RectTransform levelBack;

	/// <summary>
	/// One floating label shared by all text animations. Coroutines started without waiting can
	/// overwrite each other's text, and each one clears the label when done.
	/// </summary>
	public Text effectNameText;
	public Canvas canvas;

	/// <summary>
	/// Animator on the sprite object, taken in Awake. ActionOver disables it and ReActive enables
	/// it, so its running state follows whether the troop can still act.
	/// </summary>
	private Animator floatShow;
	
	public GameObject flagUnit;
	
	/// <summary>
	/// Snapshot taken by SaveBackUp before a move so LoadBackUp can undo it. ActionOver and
	/// ReActive set it to null, so a move cannot be undone once the action ends or a new one
	/// starts.
	/// </summary>
	public MoveBackUp moveBackUp = null;
	public GameObject faceSelect;
	public Button[] faceSelectButtons;

	/// <summary>
	/// Timed effects on the troop. AddEffect refreshes an existing entry instead of adding a second
	/// one, BuffPass counts durations down and removes expired entries, and most rules query the
	/// list by effect id through EffectListContain.
	/// </summary>
	public List<TroopEffect> effectList = new List<TroopEffect>();//单位的效果
	
	/// <summary>
	/// Taken from sr.material in Awake, which in Unity gives this renderer its own material
	/// instance. The fade and tint written here therefore affect only this troop.
	/// </summary>
	private Material material;

	/// <summary>
	/// Override pair for Side and Faction; Sides.None means no override. Tempt sets both to the
	/// tempter's values, and BuffPass resets them when effect 62 or 65 expires.
	/// </summary>
	public Sides tempSide = Sides.None;
	public int tempFaction = 0;

	/// <summary>
	/// True for a player-side troop in stealth. While it is set, CheckShader pulses the sprite's
	/// fade, using diveTime as its clock.
	/// </summary>
	public bool diveShow;
	/// <summary>
	/// Set by CheckBadBuff from the bad effects present. Together these flags choose which colour
	/// cycle CheckShader plays.
	/// </summary>
	private bool poisonShow;
	private bool onFireShow;
	private bool warningShow;
	public float diveTime;
	/// <summary>
	/// Clock shared by every colour cycle in CheckShader. Each cycle resets it to zero at its end,
	/// and CheckBadBuff resets it when no bad effect remains.
	/// </summary>
	private float badEffectTime;

	/// <summary>
	/// Troops destroyed by this one during the battle. Awake and SetTroop both reset it.
	/// </summary>
	public List<Troop> killTroops;

	#region Update Functions

	/// <summary>
	/// Runs before SetTroop, so it touches only scene objects and the sprite. A scene without a
	/// "Board" object, a main camera or an Animator on the sprite fails here.
	/// </summary>
	private void Awake()
	{
		moveBackUp = null;
		tempSide = Sides.None;
		tempFaction = 0;
		battleCtrl = GameObject.Find("Board").GetComponent<BattleController>();

		// The bar canvas renders against the main camera.
		canvas.worldCamera = Camera.main;
		material = sr.material;
		floatShow = sr.GetComponent<Animator>();
		floatShow.enabled = true;

		enBar.SetActive(false);
		powBar.SetActive(false);
		moBar.SetActive(false);

		// effectList is empty here, so CheckBadBuff takes its no-bad-effect branch and writes
		// black into the tint colour. That clears any tint stored on the material.
		CheckBadBuff();

		diveShow = false;
		onFireShow = false;
		poisonShow = false;
		warningShow = false;

		killTroops = new List<Troop>();
	}

	/// <summary>
	/// Advances the stealth fade and the bad-effect tint each frame.
	/// </summary>
	void Update()
	{
		CheckShader();
	}

	/// <summary>
	/// Two independent animations share this method. The stealth fade goes from 1 to 0 over the
	/// first second and back to 1 over the next, then diveTime restarts; at diveTime 0.25 the fade
	/// is 0.75, and at 1.5 it is 0.5. The tint below chains one two-second pulse per active bad
	/// flag.
	/// </summary>
	private void CheckShader()
	{
		if(diveShow)
		{
			diveTime += Time.deltaTime;
			if(diveTime < 1)
			{
				float opValue = 1 - diveTime;
				material.SetFloat("_SpriteFade", opValue);
			}
			else if(diveTime < 2)
			{
				float opValue = diveTime - 1;
				material.SetFloat("_SpriteFade", opValue);
			}
			else
			{
				// No fade is written on the reset frame; the next frame starts again near 1.
				diveTime = 0;
			}
		}
		
		// With all three flags set the loop lasts six seconds: the onFireShow pulse, then the
		// poisonShow pulse, then the warningShow pulse, each rising for one second and falling the
		// next. At badEffectTime 0.5 the colour is Color32(50, 15, 15, 255), since the byte cast
		// truncates 100 * 0.5.
		if(onFireShow && poisonShow && warningShow)
		{
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(100 * badEffectTime);
				byte green = (byte)(30 * badEffectTime);
				byte blue = (byte)(30 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(100 * (2 - badEffectTime));
				byte green = (byte)(30 * (2 - badEffectTime));
				byte blue = (byte)(30 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 3)
			{
				byte red = (byte)(40 * (badEffectTime - 2));
				byte green = (byte)(90 * (badEffectTime - 2));
				byte blue = (byte)(20 * (badEffectTime - 2));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 4)
			{
				byte red = (byte)(40 * (4 - badEffectTime));
				byte green = (byte)(90 * (4 - badEffectTime));
				byte blue = (byte)(20 * (4 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 5)
			{
				byte red = (byte)(110 * (badEffectTime - 4));
				byte green = (byte)(100 * (badEffectTime - 4));
				byte blue = (byte)(30 * (badEffectTime - 4));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 6)
			{
				byte red = (byte)(110 * (6 - badEffectTime));
				byte green = (byte)(100 * (6 - badEffectTime));
				byte blue = (byte)(30 * (6 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				// Transparent black ends the loop and the timer restarts from zero.
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(onFireShow && poisonShow)
		{
			// Each two-flag case plays two pulses in a four-second loop. The order stays fire,
			// poison, warning, and each flag keeps the channel weights it has in the three-flag
			// case.
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(100 * badEffectTime);
				byte green = (byte)(30 * badEffectTime);
				byte blue = (byte)(30 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(100 * (2 - badEffectTime));
				byte green = (byte)(30 * (2 - badEffectTime));
				byte blue = (byte)(30 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 3)
			{
				byte red = (byte)(40 * (badEffectTime - 2));
				byte green = (byte)(90 * (badEffectTime - 2));
				byte blue = (byte)(20 * (badEffectTime - 2));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 4)
			{
				byte red = (byte)(40 * (4 - badEffectTime));
				byte green = (byte)(90 * (4 - badEffectTime));
				byte blue = (byte)(20 * (4 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(onFireShow && warningShow)
		{
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(100 * badEffectTime);
				byte green = (byte)(30 * badEffectTime);
				byte blue = (byte)(30 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(100 * (2 - badEffectTime));
				byte green = (byte)(30 * (2 - badEffectTime));
				byte blue = (byte)(30 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 3)
			{
				byte red = (byte)(110 * (badEffectTime - 2));
				byte green = (byte)(100 * (badEffectTime - 2));
				byte blue = (byte)(30 * (badEffectTime - 2));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 4)
			{
				byte red = (byte)(110 * (4 - badEffectTime));
				byte green = (byte)(100 * (4 - badEffectTime));
				byte blue = (byte)(30 * (4 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(poisonShow && warningShow)
		{
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(40 * badEffectTime);
				byte green = (byte)(90 * badEffectTime);
				byte blue = (byte)(20 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(40 * (2 - badEffectTime));
				byte green = (byte)(90 * (2 - badEffectTime));
				byte blue = (byte)(20 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 3)
			{
				byte red = (byte)(110 * (badEffectTime - 2));
				byte green = (byte)(100 * (badEffectTime - 2));
				byte blue = (byte)(30 * (badEffectTime - 2));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 4)
			{
				byte red = (byte)(110 * (4 - badEffectTime));
				byte green = (byte)(100 * (4 - badEffectTime));
				byte blue = (byte)(30 * (4 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(onFireShow)
		{
			// Single-flag cases play one two-second pulse, fading in and then out.
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(100 * badEffectTime);
				byte green = (byte)(30 * badEffectTime);
				byte blue = (byte)(30 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(100 * (2 - badEffectTime));
				byte green = (byte)(30 * (2 - badEffectTime));
				byte blue = (byte)(30 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(poisonShow)
		{
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(40 * badEffectTime);
				byte green = (byte)(90 * badEffectTime);
				byte blue = (byte)(20 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(40 * (2 - badEffectTime));
				byte green = (byte)(90 * (2 - badEffectTime));
				byte blue = (byte)(20 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
		else if(warningShow)
		{
			badEffectTime += Time.deltaTime;
			if(badEffectTime < 1)
			{
				byte red = (byte)(110 * badEffectTime);
				byte green = (byte)(100 * badEffectTime);
				byte blue = (byte)(30 * badEffectTime);
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else if(badEffectTime < 2)
			{
				byte red = (byte)(110 * (2 - badEffectTime));
				byte green = (byte)(100 * (2 - badEffectTime));
				byte blue = (byte)(30 * (2 - badEffectTime));
				Color col = new Color32(red, green, blue, 255);
				material.SetColor("_ColorRGBA_Color_1", col);
			}
			else
			{
				material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
				badEffectTime = 0;
			}
		}
	}

	#endregion
	#region Get Set Functions

	//*设置当前战斗单位
	public void SetTroop(Unit setUnit, Sides setSide)
	{
		// Must be called after Awake and before any other member. unit is stored first because
		// MaxMorale and MaxMove read it, and morale and move start full.
		unit = setUnit;
		side = setSide;
		currentPower = unit.power;
		currentEnergy = unit.energy;
		// MaxMorale reads Faction, which without an override goes to unit.Faction, so unit and
		// tempSide must already be set here.
		currentMorale = MaxMorale;
		currentMove = MaxMove;
		killTroops = new List<Troop>();
	}

	//*当前战斗单位名字
	public string Name
	{
		// These getters forward to unit and fail if SetTroop has not run.
		get
		{
			return unit.Name;
		}
	}
	
	//*最大血量
	public int MaxPower
	{
		get
		{
			return unit.PowerMax;
		}
	}

	//*最大智力
	public int MaxEnergy
	{
		get
		{
			return unit.EnergyMax;
		}
	}

	//*最大士气
	public int MaxMorale
	{
		// Starts from Informations.baseMorale and subtracts 70 for FleetStatus 2 or 30 for
		// FleetStatus 1. It then adds a faction bonus when that faction's listed policy has
		// learned == 2, and finally commander bonuses. With a base of 100, FleetStatus 2, faction
		// 3 with policy 25 learned and commander talent 57, the result is 100 - 70 + 20 + 10 = 60.
		get
		{
			int value = Informations.baseMorale;
			if(unit.FleetStatus == 2)
			{
				value -= 70;
			}
			else if(unit.FleetStatus == 1)
			{
				value -= 30;
			}

			// Uses the Faction property, so a tempted troop gets its tempter's policy bonuses.
			Faction faction = Informations.Instance.GetFaction(Faction);
			if(Faction == 2)
			{
				if(faction.policyStatus[20].learned == 2)
				{
					value += 15;
				}
			}
			if(Faction == 3)
			{
				if(faction.policyStatus[25].learned == 2)
				{
					value += 20;
				}
			}
			if(Faction == 8)
			{
				if(faction.policyStatus[11].learned == 2)
				{
					value += 10;
				}
			}
			if(Faction == 11)
			{
				if(faction.policyStatus[12].learned == 2)
				{
					value += 15;
				}
			}

			if(unit.Commander != null && unit.Commander.SkillsContain(32))
			{
				value += 10;
			}
			if(unit.Commander != null && unit.Commander.talent == 57)
			{
				value += 10;
			}

			// Results at or below zero become 5. MaxMorale therefore stays positive, and the
			// divisions by it in the morale bar and in GetTemptRate do not divide by zero.
			if(value <= 0)
			{
				value = 5;
			}
			return value;
		}
	}

	//*移动能力
	public int MaxMove
	{
		get
		{
			return unit.Move;
		}
	}

	//*敏捷，回避能力
	public int Agile
	{
		get
		{
			// Effect 60 adds 20 only on a flagship. GetDamage reads the same effect, again only on
			// a flagship.
			int agile = unit.Agile;
			if(EffectListContain(60) && unit.flagShip)
			{
				agile += 20;
			}
			return agile;
		}
	}
	
	//*阵营，己方敌方
	public Sides Side
	{
		get
		{
			// A tempSide other than None replaces the stored side, so CheckEnemy and the
			// visibility checks follow the tempter's side.
			if(tempSide == Sides.None)
			{
				return side;
			}
			return tempSide;
		}
	}

	//*势力
	public int Faction
	{
		get
		{
			// The override test is on tempSide, not tempFaction, so tempFaction is read only while
			// tempSide is set.
			if(tempSide == Sides.None)
			{
				return unit.Faction;
			}
			return tempFaction;
		}
	}

	//* destory experience
	public int DestroyExp
	{
		get
		{
			return unit.DestoryExp;
		}
	}

	/// <summary>
	/// Returns damage for one hit; callers multiply by the hit count. Immunities return 0 first.
	/// Otherwise dmgRate starts at 1.0 and collects additive bonuses and penalties, a shield of id
	/// 21 scales the whole rate, and the product is truncated, capped and floored at 0. Example:
	/// damage 200, side attack (+0.2) and enemy morale 50 (+0.2) give a rate of 1.4 and 280 damage;
	/// behind shield 21 with reduceRate 0.5 the rate becomes 0.7 and the damage 140.
	/// </summary>
	public int GetDamage(Troop enemy, Weapon weapon, UnitWeapon enemyShield, bool countAttack, bool ambush, int autoFacing)
	{
		// Enemy effect 63 cancels all damage before any other rule runs.
		if(enemy.EffectListContain(63))
		{
			return 0;
		}
		// Shield 22 cancels damage type 3 and shield 23 cancels type 4. Only AttackShield passes a
		// shield here.
		if(enemyShield != null && enemyShield.id == 22 && weapon.ability.damageType == 3)
		{
			return 0;
		}
		if(enemyShield != null && enemyShield.id == 23 && weapon.ability.damageType == 4)
		{
			return 0;
		}

		// Both faction records are looked up through the Faction property, so a tempted troop uses
		// its current override. Each faction rule below fires only when its policy slot has
		// learned == 2.
		Faction selfFaction = Informations.Instance.GetFaction(Faction);
		Faction enemyFaction = Informations.Instance.GetFaction(enemy.Faction);
		int damage = weapon.ability.damage;
		double dmgRate = 1.0;
		// Because the facing bonus sits in the else branch, an ambush gets +0.3 (plus 0.6 more
		// with effect 43) but never the back or side bonus on top.
		if(ambush)
		{
			dmgRate += 0.3;
			if(EffectListContain(43))
				dmgRate += 0.6;//审视之眼
		}
		//* Attack from the side and back to do the additional damage
		else if(!enemy.unit.AblityIds.Contains(18) && autoFacing < 0 && weapon.ability.target == 1)//Back and side attack additional damage
		{
			// A back attack gives +0.3 and a side attack +0.2. Faction 5 with policy 22 adds 0.2
			// to either, and effect 43 adds 0.6 more. The branch needs the enemy to lack ability
			// 18, autoFacing below zero and a weapon target of 1; the callers shown pass -1.
			if(FacingsExtensions.GetFacing(this, enemy) == Facings.Back)
			{
				dmgRate += 0.3;
				if(Faction == 5)
				{
					if(selfFaction.policyStatus[22].learned == 2)
					{
						dmgRate += 0.2;
					}
				}

				if(EffectListContain(43))
					dmgRate += 0.6;//审视之眼
			}
			else if(FacingsExtensions.GetFacing(this, enemy) == Facings.Side)
			{
				dmgRate += 0.2;
				if(Faction == 5)
				{
					if(selfFaction.policyStatus[22].learned == 2)
					{
						dmgRate += 0.2;
					}
				}
				
				if(EffectListContain(43))
					dmgRate += 0.6;//审视之眼
			}
		}

		//* CCMS
		if(EffectListContain(38) && weapon.ability.id == 1)
		{
			// The effect bonuses below stack by addition, and several depend on unit.Type or the
			// weapon's ability id. Penalties such as enemy effect 37, or effect 45 when
			// countAttack is set, can pull the rate below 1, and combined penalties can push it
			// below 0.
			dmgRate += 0.5;
		}
		if(enemy.EffectListContain(37))
		{
			dmgRate -= 0.3;
		}
		if(EffectListContain(42) && unit.Type == 1)
		{
			dmgRate += 0.5;
		}
		if(enemy.EffectListContain(45) && countAttack)
		{
			dmgRate -= 0.7;
		}
		if(EffectListContain(46) && unit.Type == 2)
		{
			dmgRate += 0.4;
		}
		if(EffectListContain(47) && unit.Type == 3)
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(53) && unit.Type == 1)
		{
			dmgRate += 0.3;
		}
		if(EffectListContain(54) && weapon.ability.damageType == 2)
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(56))
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(57) && weapon.ability.id == 4)
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(58) && weapon.ability.id == 10)
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(59))
		{
			dmgRate += 0.2;
		}
		if(EffectListContain(60) && unit.flagShip)
		{
			dmgRate += 1.0;
		}
		if(EffectListContain(66))
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(67))
		{
			dmgRate += 0.5;
		}
		if(EffectListContain(69))
		{
			dmgRate += 0.2;
		}

		//* Faction Buff
		if(enemyFaction.factionSide == 3 && Faction == 2 && selfFaction.policyStatus[3].learned == 2)//attack OH
		{
			dmgRate += 0.1;
		}
		if(weapon.ability.damageType == 1 && enemy.Faction == 2 && enemyFaction.policyStatus[10].learned == 2)
		{
			dmgRate -= 0.1;
		}
		if(enemyFaction.factionSide != 1 && Faction == 3 && selfFaction.policyStatus[1].learned == 2)//attack RF
		{
			dmgRate += 0.05;
		}
		if(enemy.unit.Type == 5 && Faction == 4 && selfFaction.policyStatus[11].learned == 2)
		{
			dmgRate += 0.2;
		}

		if(enemyFaction.factionSide == 1 && Faction == 8 && selfFaction.policyStatus[0].learned == 2)//attack ZAFT
		{
			dmgRate += 0.1;
		}
		if(enemyFaction.factionSide == 1 && Faction == 8 && selfFaction.policyStatus[18].learned == 2)//attack ZAFT
		{
			dmgRate += 0.15;
		}
		if(unit.Type == 1 && enemy.unit.Type > 1 && enemy.unit.Type < 5 && Faction == 8 && selfFaction.policyStatus[22].learned == 2)
		{
			dmgRate += 0.2;
		}
		if(unit.Type == 1 && enemy.unit.Type == 5 && Faction == 8 && selfFaction.policyStatus[24].learned == 2)
		{
			dmgRate += 0.2;
		}

		if(enemy.unit.Type == 5 && Faction == 10 && selfFaction.policyStatus[10].learned == 2)
		{
			dmgRate += 0.15;
		}

		if(weapon.ability.damageType == 1 || weapon.ability.damageType == 2)
		{
			if(enemy.unit.Type == 1 && enemy.Faction == 11 && enemyFaction.policyStatus[19].learned == 2)
			{
				dmgRate -= 0.3;
			}
		}

		if(enemy.Faction == 15 && Faction == 14 && selfFaction.policyStatus[3].learned == 2)//attack Grand
		{
			dmgRate += 0.15;
		}
		if(weapon.ability.damageType == 3 && enemy.Faction == 14 && enemyFaction.policyStatus[23].learned == 2)
		{
			dmgRate -= 0.15;
		}

		// The four talent checks form an else-if chain, so at most one of them applies. The skill
		// checks after it stack.
		if(unit.Commander != null)
		{
			if(unit.Commander.talent == 9 && enemyFaction.factionSide == 3)
			{
				dmgRate += 0.2;
			}
			else if(unit.Commander.talent == 18 && enemyFaction.factionSide == 4)
			{
				dmgRate += 0.2;
			}
			else if(unit.Commander.talent == 28 && enemyFaction.factionSide == 1)
			{
				dmgRate += 0.2;
			}
			else if(unit.Commander.talent == 60 && enemyFaction.factionSide == 5)
			{
				dmgRate += 0.2;
			}

			//* IUIA
			if(unit.Commander.SkillsContain(26) && enemy.unit.Type == 5)
			{
				dmgRate += 0.1;
			}
			if(unit.Commander.SkillsContain(27) && enemy.unit.Type == 1)
			{
				dmgRate += 0.1;
			}
			if(unit.Commander.SkillsContain(28) && enemy.unit.Type == 2)
			{
				dmgRate += 0.1;
			}
			if(unit.Commander.SkillsContain(29) && enemy.unit.Type == 3)
			{
				dmgRate += 0.1;
			}
			if(unit.Commander.SkillsContain(30) && enemy.unit.Organism)
			{
				dmgRate += 0.2;
			}
		}

		// Unless the enemy has ability 20, low enemy morale raises damage: +0.4 at 30 or less,
		// +0.2 from 31 to 70, and nothing above 70.
		if(!enemy.unit.AblityIds.Contains(20))
		{
			if(enemy.currentMorale <= 30)
			{
				dmgRate += 0.4;
			}
			else if(enemy.currentMorale <= 70)
			{
				dmgRate += 0.2;
			}
		}

		//* 盾牌
		if(enemyShield != null && enemyShield.id == 21 && weapon.ability.damageType != 2)
		{
			// Shield 21 cuts every damage type except 2 by a base half. The enemy's faction policy
			// or commander talent 52 raise the cut, to at most 0.85, because the faction checks
			// exclude each other. The cut multiplies the summed rate, so a rate of 1.2 with
			// reduceRate 0.6 ends at 0.48.
			double reduceRate = 0.5;
			if(enemy.Faction == 1 && enemyFaction.policyStatus[15].learned == 2)
			{
				reduceRate += 0.1;
			}
			if(enemy.Faction == 2 && enemyFaction.policyStatus[16].learned == 2)
			{
				reduceRate += 0.1;
			}
			if(enemy.Faction == 4 && enemyFaction.policyStatus[16].learned == 2)
			{
				reduceRate += 0.1;
			}
			if(enemy.Faction == 10 && enemyFaction.policyStatus[15].learned == 2)
			{
				reduceRate += 0.1;
			}
			if(enemy.Faction == 11 && enemyFaction.policyStatus[15].learned == 2)
			{
				reduceRate += 0.15;
			}
			if(enemy.unit.Commander != null && enemy.unit.Commander.talent == 52)
			{
				reduceRate += 0.2;
			}
			dmgRate *= 1.0 - reduceRate;
		}
		// The cast truncates toward zero: 200 * 1.37 gives 274, and 7 * 0.5 gives 3.
		damage = (int)(damage * dmgRate);

		//* 只有3分之一的生命值
		if(enemy.unit.Team && weapon.ability.target == 1)
		{
			//* 最大生命值的三分之一（向上取整）
			int maxHit = enemy.MaxPower / 3;
			// Against team units hit by target-1 weapons, one hit is capped at a third of max
			// power, rounded up. MaxPower 1000 gives 333 with remainder 1, so the cap is 334.
			if(enemy.MaxPower % 3 > 0)
			{
				maxHit++;
			}
			if(damage > maxHit)
			{
				damage = maxHit;
			}
		}
		else if(!enemy.unit.Team && damage > enemy.MaxPower)
		{
			damage = enemy.MaxPower;
		}

		// Penalties can drive dmgRate negative, and negative damage would raise the target's power
		// when subtracted. This floor prevents that.
		if(damage < 0)
		{
			damage = 0;
		}

		return damage;
	}

	/// <summary>
	/// Dodge bonus the target adds against an attacker; CheckHit subtracts it from the weapon's
	/// hit. It sums tile cover (skipped when auto is set), half of any positive agility lead,
	/// faction bonuses against damage type 4 and effect bonuses. Example: cover 0.2 gives 20, and
	/// Agile 55 against 40 gives 15 / 2 = 7, for a total of 27. Effect 64 can make the sum
	/// negative, which raises the attacker's hit.
	/// </summary>
	public int DodgeAdd(Troop enemy, Weapon enemyWeapon, bool auto)
	{
		int value = 0;
		if(!auto)
		{
			// tile.cover is a fraction, so 0.25 becomes 25 points.
			MapTile tile = battleCtrl.GetTile(point);
			if(tile.cover > 0)//* 掩护率加成
			{
				value += (int)(tile.cover * 100);
			}
		}
		// Integer division truncates toward zero, and a negative difference adds nothing.
		int agileAdd = (Agile - enemy.Agile) / 2;
		if(agileAdd > 0)//* 灵活度差别
		{
			value += agileAdd;
		}
		//* faction buff
		Faction faction = Informations.Instance.GetFaction(Faction);
		if(enemyWeapon.ability.damageType == 4)
		{
			if(Faction == 2 && faction.policyStatus[18].learned == 2)
			{
				value += 5;
			}
			if(Faction == 4 && faction.policyStatus[19].learned == 2)
			{
				value += 5;
			}
			if(unit.Type == 1 && Faction == 8 && faction.policyStatus[23].learned == 2)
			{
				value += 10;
			}
			if(Faction == 12 && faction.policyStatus[23].learned == 2)
			{
				value += 10;
			}
		}

		// Effects are counted per list entry, so each matching entry adds its amount.
		foreach(TroopEffect troopEffect in effectList)
		{
			if(troopEffect.effect.id == 64)//* cccv
			{
				value -= 20;
			}
			if(troopEffect.effect.id == 39 && unit.Type == 1)//* css
			{
				value += 30;
			}
			if(troopEffect.effect.id == 44)//* esis
			{
				value += 20;
			}
			if(troopEffect.effect.id == 51)//* gmfs
			{
				if(unit.Type == 2 || unit.Type == 3 || unit.Type == 4)
				{
					value += 30;
				}
			}
		}

		return value;
    }

	//*单位视野
	public int Vision
	{
		get
		{
			return unit.Vision;
		}
	}

	//* 单位武器
	public Weapon[] Weapons
	{
		// Builds new Weapon objects on each read and passes them through CheckWeapon. A team
		// unit's shot count therefore reflects currentPower at the moment of the read, and an
		// empty slot stays null.
		get
		{
			Weapon[] weaponArray = new Weapon[2];
			if(unit.Weapons[0] != null)
			{
				weaponArray[0] = CheckWeapon(new Weapon(unit.Weapons[0], unit.WeaponCounts[0]));
			}
			else
			{
				weaponArray[0] = null;
			}
			if(unit.Weapons[1] != null)
			{
				weaponArray[1] = CheckWeapon(new Weapon(unit.Weapons[1], unit.WeaponCounts[1]));
			}
			else
			{
				weaponArray[1] = null;
			}
			return weaponArray;
		}
	}

	/// <summary>
	/// Team units fire by remaining strength: three shots above 66.7 percent of max power, two
	/// above 33.4 percent, otherwise one. With MaxPower 900 and currentPower 500, 500 is not above
	/// 600.3 but is above 300.6, so the count is 2. Other units keep the count from WeaponCounts.
	/// </summary>
	private Weapon CheckWeapon(Weapon weapon)
	{
		if(unit.Team)
		{
			if(currentPower > MaxPower * 0.667f)
			{
				weapon.count = 3;
			}
			else if(currentPower > MaxPower * 0.334f)
			{
				weapon.count = 2;
			}
			else
			{
				weapon.count = 1;
			}
		}
		return weapon;
	}

	public UnitWeapon Shield
	{
		// Returns a new UnitWeapon on each read, or null when the unit has no shield. AttackShield
		// and the field methods read its name and energy, so they need a shield present.
		get
		{
			UnitWeapon shield = null;
			if(unit.Shield != null)
			{
				shield = new UnitWeapon(unit.Shield);
			}

			return shield;
		}
	}

	
	//* 单位特性
	public List<UnitAbility> Ablitys
	{
		get
		{
			return unit.Ablitys;
		}
	}

	#endregion
	#region Do Functions

	/// <summary>
	/// Turn-start sequence, in order: terrain recovery, leadership morale, cleansing by ability 15,
	/// regeneration by ability 23, and damage from effects 1 and 2. Then one death or fear check
	/// runs, and reactivation and stealth checks follow if the troop is still on the board. Values
	/// change regardless of fog; only the animations depend on tile.discover.
	/// </summary>
	public IEnumerator TurnCheck()
	{
		//* 地形恢复能力
		MapTile tile = battleCtrl.GetTile(point);
		// Energy recovery sits inside this test, so a tile with energy recovery but no power
		// recovery restores neither.
		if(tile.powerRecover > 0)
		{
			int beginPow = currentPower;
			// Recovery is a fraction of max: MaxPower 1000 with powerRecover 0.1 restores 100,
			// then the value is clamped.
			int recoverPower = (int)(MaxPower * tile.powerRecover);
			currentPower += recoverPower;
			if(currentPower > MaxPower)
			{
				currentPower = MaxPower;
			}
			int beginEn = currentEnergy;
			int recoverEn = (int)(MaxEnergy * tile.energyRecover);
			currentEnergy += recoverEn;
			if(currentEnergy > MaxEnergy)
			{
				currentEnergy = MaxEnergy;
			}

			if(tile.discover)
			{
				if(beginPow < currentPower || beginEn < currentEnergy)
				{
					yield return StartCoroutine(AllValueChange(beginPow, currentPower, beginEn, currentEnergy));
				}
			}
		}

		// InLeadRange adds LeadRecover morale, clamped at MaxMorale. Commander talent 50 then
		// grants effect 66 for one tick.
		if(battleCtrl.InLeadRange(this))
		{
			int beginMorale = currentMorale;
			currentMorale += unit.LeadRecover;
			if(currentMorale > MaxMorale)
			{
				currentMorale = MaxMorale;
			}

			if(tile.discover && currentMorale > beginMorale)
			{
				yield return StartCoroutine(MoraleAnim(beginMorale, currentMorale, 2383));
			}

			//* SGS
			if(unit.Commander != null && unit.Commander.talent == 50)
			{
				AddEffect(new TroopEffect(66, 1));

				yield return StartCoroutine(TextAnim(145));
			}
		}

		//* 癫狂
		if(unit.AblityIds.Contains(15))
		{
			bool removed = false;
			// Walks backward so that removing an entry does not skip the next one.
			for(int i = effectList.Count - 1; i >= 0; i--)
			{
				TroopEffect effect = effectList[i];
				if(effect.effect.badEffect)
				{
					effectList.Remove(effect);
					removed = true;
				}
			}
			if(removed && tile.discover)
			{
				yield return StartCoroutine(TextAnim(503));
			}
		}

		//* 发条娃娃的特性
		if(unit.AblityIds.Contains(23))
		{
			// Regains a tenth of max power, truncated: MaxPower 850 gives 85.
			int begin = currentPower;
			currentPower += (int)(MaxPower * 0.1f);
			if(currentPower > MaxPower)
			{
				currentPower = MaxPower;
			}
			if(tile.discover && begin != currentPower)
			{
				yield return StartCoroutine(PowerAnim(begin, currentPower, 511));
			}
		}

		//* 起火 持续伤害
		if(EffectListContain(1))
		{
			// Effect 1 takes a flat 100, while effect 2 below takes a tenth of max power. With
			// MaxPower 800 both together remove 180, clamped at zero.
			int begin = currentPower;
			currentPower -= 100;
			if(currentPower < 0)
			{
				currentPower = 0;
			}
			if(tile.discover)
			{
				yield return StartCoroutine(PowerAnim(begin, currentPower, Informations.Instance.GetUnitEffect(1).name));
			}
		}
		//* 中毒 持续伤害
		if(EffectListContain(2))
		{
			int begin = currentPower;
			int dmg = (int)(MaxPower * 0.1);
			currentPower -= dmg;
			if(currentPower < 0)
			{
				currentPower = 0;
			}
			if(tile.discover)
			{
				yield return StartCoroutine(PowerAnim(begin, currentPower, Informations.Instance.GetUnitEffect(2).name));
			}
		}

		// One check covers both damage sources. Effect 61 turns a death into 1 power and a label.
		// Morale is then checked again, so a survivor with zero morale still retreats unless
		// ability 20 holds it.
		int deadRead = CheckDead();
		if(deadRead == 1)//* dead
		{
			if(EffectListContain(61))
			{
				currentPower = 1;
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name));

				if(CheckDead() == 2)
				{
					if(unit.AblityIds.Contains(20))
					{
						yield return StartCoroutine(TextAnim(508));
					}
					else
					{
						yield return StartCoroutine(DisapearShow());
					}
				}
			}
			else
			{
				yield return StartCoroutine(DeadShow());
			}
		}
		else if(deadRead == 2)//* fear
		{
			//* NG
			if(unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(TextAnim(508));
			}
			else
			{
				yield return StartCoroutine(DisapearShow());
			}
		}

		// A destroyed or retreated troop has already queued its destruction, so no reactivation or
		// neighbour checks run for it.
		if(!isDestory && !isRetreat)
		{
			ReActive();

			CheckBadBuff();

			//* 潜伏
			Point[] neighbours = new Point[] {point.Up, point.Down, point.Left, point.Right};
			// Any enemy in the four orthogonal neighbours breaks stealth on both sides. These
			// coroutines are started without waiting.
			for(int i = 0;i < 4;i++)
			{
				if(battleCtrl.CheckPoint(neighbours[i]))
				{
					MapTile tempTile = battleCtrl.GetTile(neighbours[i]);
					if(tempTile.troop != null)
					{
						if(CheckEnemy(tempTile.troop))
						{
							if(EffectListContain(15))
							{
								StartCoroutine(RemoveDive());
							}
							if(tempTile.troop.EffectListContain(15))
							{
								StartCoroutine(tempTile.troop.RemoveDive());
							}
						}
					}
				}
			}
		}
	}

	//* 检测敌军是否可见
	public void CheckEnemyVisible()
	{
		// Applies only to enemy-side troops still on the board. They are hidden while their tile
		// is undiscovered or they carry effect 15, and shown otherwise; player-side troops are not
		// touched.
		if(Side == Sides.Enemy || Side == Sides.EnemyAid)
		{
			if(!isDestory && !isRetreat)
			{
				if(!battleCtrl.GetTile(point).discover)
				{
					sr.enabled = false;
					canvas.enabled = false;
					return;
				}
				if(EffectListContain(15))
				{
					sr.enabled = false;
					canvas.enabled = false;
					return;
				}
				sr.enabled = true;
				canvas.enabled = true;
			}
		}
	}
  
	//*好休息
	public IEnumerator Heal(Troop target)
	{
		// Heals the target by 50 plus 30 percent of the healer's own max power, after removing all
		// of the target's bad effects, and caps the total at the target's max. A healer with
		// MaxPower 600 gives 230, and a target at 900 of 1000 gets 100. Exp comes from the amount
		// actually healed, so healing a full target gives exp for 0.
		int exp = 0;
		int begin = target.currentPower;
		int healPow = 50 + (int)(MaxPower * 0.3);
		double healRate = 1;

		//* GHOG
		for(int i = target.effectList.Count - 1; i >= 0; i--)
		{
			TroopEffect targetEffect = target.effectList[i];
			if(targetEffect.effect.badEffect)
			{
				target.effectList.Remove(targetEffect);
			}
		}
		// Refreshes the target's tint flags after the cleanse.
		target.CheckBadBuff();

		healPow = (int)(healPow * healRate);
		if(target.currentPower + healPow > target.MaxPower)
		{
			healPow = target.MaxPower - target.currentPower;
		}
		target.currentPower += healPow;
		SoundController.Instance.PlaySound("Effect/Map/supply");
		yield return StartCoroutine(target.PowerAnim(begin, target.currentPower, 510));

		exp = unit.GetHealExp(healPow);
		yield return StartCoroutine(CheckLevelUp(exp));

		ActionOver();
	}

	/// <summary>
	/// Adds a fraction of max power, negative for damage: -0.25 on MaxPower 800 removes 200. The
	/// result is clamped into range, and a death runs through DeadShow unless effect 61 leaves 1
	/// power. The bar animates only when the troop survives on a discovered tile.
	/// </summary>
	public IEnumerator ChangePow(double recover)
	{
		int begin = currentPower;
		int addPower = (int)(MaxPower * recover);
		currentPower += addPower;
		if(currentPower > MaxPower)
		{
			currentPower = MaxPower;
		}
		if(currentPower < 0)
		{
			currentPower = 0;
		}

		if(CheckDead() == 1)
		{
			if(EffectListContain(61))
			{
				currentPower = 1;
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name));
			}
			else
			{
				yield return StartCoroutine(DeadShow());
			}
		}
		else if(battleCtrl.GetTile(point).discover)
		{
			yield return StartCoroutine(PowerAnim(begin, currentPower));
		}
	}

	/// <summary>
	/// Does nothing for troops with no energy pool. The fraction is truncated, so Rest's 0.02 gives
	/// 6 on MaxEnergy 300 but 0 on MaxEnergy 40.
	/// </summary>
	public IEnumerator ChangeEn(double recover)
	{
		if(MaxEnergy > 0)
		{
			int begin = currentEnergy;
			int addEn = (int)(MaxEnergy * recover);
			currentEnergy += addEn;
			if(currentEnergy > MaxEnergy)
			{
				currentEnergy = MaxEnergy;
			}
			else if(currentEnergy < 0)
			{
				currentEnergy = 0;
			}
			if(battleCtrl.GetTile(point).discover)
			{
				yield return StartCoroutine(EnergyAnim(begin, currentEnergy));
			}
		}
	}

	//*修理
	public IEnumerator Repair(Troop target)
	{
		// Pays the cost of ability 3 whether or not anything is removed. Exp is granted only if at
		// least one bad effect was cleared.
		int exp = 0;
		int beginEn = currentEnergy;
		int cost = Informations.Instance.GetUnitAbility(3).energy;
		currentEnergy -= cost;
		bool removed = false;//* 判断是否有效果被清除

		//* 清楚目标的负面效果
		for(int i = target.effectList.Count - 1; i >= 0; i--)
		{
			TroopEffect targetEffect = target.effectList[i];
			if(targetEffect.effect.badEffect)
			{
				target.effectList.Remove(targetEffect);
				removed = true;
			}
		}

		if(removed)
		{
			target.CheckBadBuff();
			StartCoroutine(target.TextAnim(491));
			exp = unit.GetActionExp(cost);
			yield return StartCoroutine(CheckLevelUp(exp));
		}
		SoundController.Instance.PlaySound("Effect/Map/supply");
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));

		ActionOver();
	}

	//*补给
	public IEnumerator Supply(Troop target)
	{
		// Targets without an energy pool are skipped entirely, including ActionOver.
		if(target.MaxEnergy > 0)
		{
			int exp = 0;
			int beginEn = currentEnergy;
			int targetBeginEn = target.currentEnergy;
			// Moves the smaller of the target's missing energy and the giver's current energy. A
			// target at 150 of 200 with a giver holding 30 receives 30, leaving the giver at 0.
			int restEn = target.MaxEnergy - target.currentEnergy;
			if(restEn > 0)
			{
				//* 如果自己的当前智力没有目标的还需要的智力多
				if(currentEnergy < restEn)
				{
					restEn = currentEnergy;
				}

				currentEnergy -= restEn;
				target.currentEnergy += restEn;
			}
			// Exp is computed from the amount moved, which is 0 when the target was already full.
			exp = unit.GetSupplyExp(restEn);
			yield return StartCoroutine(CheckLevelUp(exp));

			if(battleCtrl.GetTile(target.point).discover)
			{
				StartCoroutine(target.EnergyAnim(targetBeginEn, target.currentEnergy, 490));
			}

			SoundController.Instance.PlaySound("Effect/Map/supply");
			if(battleCtrl.GetTile(point).discover)
			{
				yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
			}
			ActionOver();
		}
	}

	//*暗杀
	public IEnumerator Assassinate(Troop target)
	{
		// Spends the cost of ability 12 before the roll, so a failed attempt still pays and still
		// earns action exp.
		int newExp = 0;

		//* 计算暗杀的成功率
		int rate = GetAssassinRate(target);

		//* 动画
		int begin = currentEnergy;
		int reduce = Informations.Instance.GetUnitAbility(12).energy;//* cost of energy
		currentEnergy -= reduce;
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 500));

		Vector3 pos1 = BattleController.PointToPostion(point);
		Vector3 pos2 = BattleController.PointToPostion(target.point);

		// Random.Range with int bounds returns 0 to 99, and the attempt fails only above rate.
		// Rate 25 therefore succeeds on 26 of the 100 values, and any rate of 99 or more always
		// succeeds.
		newExp = unit.GetActionExp(reduce);

		//* 暗杀落空时
		if(UnityEngine.Random.Range(0, 100) > rate)
		{
			//* 动画
			transform.MoveToLocal(pos2, 0.2f);
			yield return new WaitForSeconds(0.5f);
			transform.MoveToLocal(pos1, 0.2f);
			yield return new WaitForSeconds(0.2f);
			//* 落空提示
			yield return StartCoroutine(ActFail());
			yield return StartCoroutine(CheckLevelUp(newExp));
			ActionOver();
		}
		//* 暗杀成功
		else
		{
			//* 动画
			transform.MoveToLocal(pos2, 0.2f);
			yield return new WaitForSeconds(0.5f);
			SoundController.Instance.PlaySound("Effect/Fight/blade");
			transform.MoveToLocal(pos1, 0.2f);
			yield return new WaitForSeconds(0.2f);

			// Sets the target's power to zero and records the kill before the target's DeadShow
			// runs.
			target.currentPower = 0;
			killTroops.Add(target);
			newExp += unit.GetKillExp(target);

			yield return StartCoroutine(target.DeadShow());

			//* 战场上可能为NULL
			if(!isRetreat)
			{
				// With ability 11 the action ends and ReActive immediately grants another one
				// after the kill.
				yield return StartCoroutine(CheckLevelUp(newExp));
			
				//* OHNY
				if(unit.AblityIds.Contains(11))
				{
					ActionOver();
					yield return StartCoroutine(TextAnim(499));
					ReActive();
				}
				else
				{
					ActionOver();
				}
			}
		}
    }

	//*诱惑
	public IEnumerator Tempt(Troop target)
	{
		// Same cost-then-roll scheme as Assassinate, using ability 14 and GetTemptRate. A failed
		// roll still pays and still earns action exp.
		int newExp = 0;

		//* 计算暗杀的成功率
		int rate = GetTemptRate(target);

		//* 动画
		int begin = currentEnergy;
		int reduce = Informations.Instance.GetUnitAbility(14).energy;//* cost of energy
		currentEnergy -= reduce;
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 502));

		SoundController.Instance.PlaySound("Effect/Map/supply");

		newExp = unit.GetActionExp(reduce);

		//* 暗杀落空时
		if(UnityEngine.Random.Range(0, 100) > rate)
		{
			//* 落空提示
			yield return StartCoroutine(ActFail());
		}
		//* 暗杀成功
		else
		{
			newExp += unit.GetTemptExp(target);

			//* 诱惑成功提示
			yield return StartCoroutine(target.TextAnim(2570));
			SoundController.Instance.PlaySound("Effect/UI/join");
			//* herit edition 3 targets' turn
			target.AddEffect(new TroopEffect(65, 3));
			// Effect 65 lasts three ticks. Meanwhile the target takes this troop's Side and
			// Faction, and ReActive lets it act on that side at once; BuffPass clears both
			// overrides when the effect expires.
			target.tempSide = Side;
			target.tempFaction = Faction;
			target.ReActive();
			battleCtrl.SetTroopSprite(target);
		}
		yield return StartCoroutine(CheckLevelUp(newExp));

		ActionOver();
    }

	//*吞噬
	public IEnumerator Devour(Troop target)
	{
		// Devour has no roll: the target is destroyed outright and this troop moves onto its tile.
		int newExp = 0;

		// Copies the coordinate before DeadShow destroys the target.
		Point p = new Point(target.point.x, target.point.y);//* 目标的坐标
		Vector3 pos = BattleController.PointToPostion(p);

		yield return StartCoroutine(TextAnim(504));
		SoundController.Instance.PlaySound("Effect/Fight/daemonShout");
		transform.MoveToLocal(pos, 0.3f);
		yield return new WaitForSeconds(0.3f);

		target.currentPower = 0;
		killTroops.Add(target);
		newExp += unit.GetKillExp(target);
		
		yield return StartCoroutine(target.DeadShow());

		// DeadShow has already emptied the target's tile. This troop leaves its own tile and takes
		// the freed one, keeping point and the tile slots in step.
		battleCtrl.GetTile(point).troop = null;
		point = p;
		battleCtrl.GetTile(p).troop = this;
		
		//* 战场上可能为NULL
		if(!isRetreat)
		{
			yield return StartCoroutine(CheckLevelUp(newExp));
			ActionOver();
		}
    }

	//* 病毒植入
	public IEnumerator Virus(Troop target)
	{
		//* 非生物
		if(!target.unit.Organism)
		{
			// Works only on non-organic targets. For organic targets the call does nothing and
			// does not end the action.
			int newExp = 0;
			int begin = currentEnergy;
			int reduce = Informations.Instance.GetUnitAbility(19).energy;//* cost of energy
			currentEnergy -= reduce;
			SoundController.Instance.PlaySound("Effect/Map/supply");
			yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 507));

			newExp = unit.GetActionExp(reduce);

			//* 目标中毒
			yield return StartCoroutine(target.TextAnim(1655));

			// Effect 3 lasts one tick, or two with commander talent 46.
			int time = 1;
			//* CoSD
			if(unit.Commander != null && unit.Commander.talent == 46)
			{
				time += 1;
			}
			target.AddEffect(new TroopEffect(3, time));

			yield return StartCoroutine(CheckLevelUp(newExp));

			ActionOver();
		}
	}

	//* 能力封锁 Lock
	public IEnumerator Lock(Troop target)
	{
		// Pays the cost of ability 24 and puts effect 64 on the target for one tick. DodgeAdd
		// reads effect 64 as a 20-point dodge penalty.
		int newExp = 0;
		int begin = currentEnergy;
		//* 技能消耗
		int reduce = Informations.Instance.GetUnitAbility(24).energy;
		currentEnergy -= reduce;
		SoundController.Instance.PlaySound("Effect/Map/supply");
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 1928));

		newExp = unit.GetActionExp(reduce);

		//* 能力封锁
		yield return StartCoroutine(target.TextAnim(2566));
		target.AddEffect(new TroopEffect(64, 1));

		yield return StartCoroutine(CheckLevelUp(newExp));

		ActionOver();
	}

	#endregion
	#region Attack Function

	/// <summary>
	/// Resolves a missed attack. The weapon's energy is spent and the target plays its miss motion
	/// while the energy bar animates; then the weapon rolls for a fault and the action ends.
	/// </summary>
	public IEnumerator AttackMiss(Troop target, Weapon weapon)
	{
		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		//* ATTACK
		StartCoroutine(target.Miss());
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		// The slot is found by comparing with a fresh Weapons read. If neither slot matches, no
		// fault is rolled.
		if(weapon == Weapons[0])
		{
			yield return StartCoroutine(CheckWeaponFault(0));
		}
		else if(weapon == Weapons[1])
		{
			yield return StartCoroutine(CheckWeaponFault(1));
		}


		if(!actionOver)
		{
			//* 攻击完毕
			ActionOver();
		}
	}

	/// <summary>
	/// Same as AttackMiss but leaves actionOver untouched, so the troop's own action is not ended.
	/// </summary>
	public IEnumerator CountMiss(Troop target, Weapon weapon)
	{
		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		//* ATTACK
		StartCoroutine(target.Miss());
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		if(weapon == Weapons[0])
		{
			yield return StartCoroutine(CheckWeaponFault(0));
		}
		else if(weapon == Weapons[1])
		{
			yield return StartCoroutine(CheckWeaponFault(1));
		}
	}

	public IEnumerator AttackBeemField(Troop target, Weapon weapon)
	{
		// Attack blocked by the target's beam field. The target loses no power and pays its shield
		// energy in BeemField, but facing still costs morale. A fear retreat can start a chase for
		// ability 11, and the target's field then rolls for a fault.
		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		//* ATTACK
		StartCoroutine(target.BeemField());
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		bool chase = false;
		//* MORALE TEST
		int beginMorale = target.currentMorale;
		// Ability 18 on the target cancels facing morale loss here and the facing damage bonus in
		// GetDamage. Faction 15 with policy 0 learned is exempt from the morale loss; that check
		// reads unit.Faction directly, so temptation does not change it.
		if(!target.unit.AblityIds.Contains(18))
		{
			if(FacingsExtensions.GetFacing(this, target) == Facings.Back)
			{
				//* NFBS
				if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
				{
					target.currentMorale -= Informations.backHitMorale;
				}

				if(target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}

				yield return StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale, 2234));
			}
			else if(FacingsExtensions.GetFacing(this, target) == Facings.Side)
			{
				//* NFBS
				if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
				{
					target.currentMorale -= Informations.sideHitMorale;
				}

				if(target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}

				yield return StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale, 2233));
			}
		}

		// Power is untouched, so only fear is possible here. Ability 20 keeps the troop on the
		// board with a label instead of retreating.
		if(target.CheckDead() == 2)//* fear
		{
			//* NG
			if(target.unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(target.TextAnim(508));
			}
			else
			{
				yield return StartCoroutine(target.DisapearShow());

				//* 暗杀成功
				if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
				{
					chase = true;
				}
			}
		}

		//* 设备损坏检查
		if(!target.isDestory && !target.isRetreat)
		{
			// The target's field rolls for failure only if the target is still on the board.
			yield return StartCoroutine(target.CheckFieldFault());
		}

		//* 攻击方判定
		if(!isRetreat)
		{
			if(weapon == Weapons[0])
			{
				yield return StartCoroutine(CheckWeaponFault(0));
			}
			else if(weapon == Weapons[1])
			{
				yield return StartCoroutine(CheckWeaponFault(1));
			}

			// A chase ends the action, shows the label, then ReActive gives the troop a fresh
			// action with full move.
			if(chase)
			{
				ActionOver();
				yield return StartCoroutine(TextAnim(499));
				ReActive();
			}
			else if(!actionOver)
			{
				//* 攻击完毕
				ActionOver();
			}
		}
	}

	/// <summary>
	/// Mirrors AttackBeemField, with the target's magnetic field animation instead.
	/// </summary>
	public IEnumerator AttackMagneticField(Troop target, Weapon weapon)
	{
		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		//* ATTACK
		StartCoroutine(target.MagneticField());
		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		bool chase = false;
		//* MORALE TEST
		int beginMorale = target.currentMorale;
		if(!target.unit.AblityIds.Contains(18))
		{
			if(FacingsExtensions.GetFacing(this, target) == Facings.Back)
			{
				//* NFBS
				if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
				{
					target.currentMorale -= Informations.backHitMorale;
				}

				if(target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}

				yield return StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale, 2234));
			}
			else if(FacingsExtensions.GetFacing(this, target) == Facings.Side)
			{
				//* NFBS
				if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
				{
					target.currentMorale -= Informations.sideHitMorale;
				}

				if(target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}

				yield return StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale, 2233));
			}
		}

		if(target.CheckDead() == 2)//* fear
		{
			//* NG
			if(target.unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(target.TextAnim(508));
			}
			else
			{
				yield return StartCoroutine(target.DisapearShow());

				//* 暗杀成功
				if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
				{
					chase = true;
				}
			}
		}

		//* 设备损坏检查
		if(!target.isDestory && !target.isRetreat)
		{
			yield return StartCoroutine(target.CheckFieldFault());
		}

		//* 攻击方判定
		if(!isRetreat)
		{
			if(weapon == Weapons[0])
			{
				yield return StartCoroutine(CheckWeaponFault(0));
			}
			else if(weapon == Weapons[1])
			{
				yield return StartCoroutine(CheckWeaponFault(1));
			}

			if(chase)
			{
				ActionOver();
				yield return StartCoroutine(TextAnim(499));
				ReActive();
			}
			else if(!actionOver)
			{
				//* 攻击完毕
				ActionOver();
			}
		}
	}

	/// <summary>
	/// Full attack into a shielded target. Field-break rolls may cancel hits, and the remaining
	/// hits deal GetDamage with the target's shield. The target loses facing morale and the
	/// shield's energy, and the outcome runs through the death, fear or survival branches before
	/// the fault rolls and the action end.
	/// </summary>
	public IEnumerator AttackShield(Troop target, Weapon weapon, int hitCount)
	{
		int newExp = 0;

		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		bool chase = false;
		
		//* 计算领域是否被破坏
		bool canMissileBreak = false;
		// Ability 9 lets damage type 1 break the field; ability 13 does the same for type 4.
		bool canBeamBreak = false;
		if(weapon.ability.damageType == 1)
		{
			if(target.unit.AblityIds.Contains(9))//* IMBF
			{
				canMissileBreak = true;
			}
		}
		else if(weapon.ability.damageType == 4)//* 之前检测有激光破坏
		{
			if(target.unit.AblityIds.Contains(13))
			{
				canBeamBreak = true;
			}
		}

		//* 破坏次数
		int iniHitCount = hitCount;
		// Each hit has a 50 percent chance of being cancelled: three hits with two rolls under 50
		// leave one.
		bool unusefulField = false;
		if(canMissileBreak || canBeamBreak)
		{
			for(int i = iniHitCount; i > 0; i--)
			{
				if(UnityEngine.Random.Range(0, 100) < 50)
				{
					hitCount--;
					unusefulField = true;
				}
			}
		}

		if(unusefulField)
		{
			if(canMissileBreak)
			{
				yield return StartCoroutine(target.TextAnim(1671));
			}
			else if(canBeamBreak)
			{
				yield return StartCoroutine(target.TextAnim(1674));
			}
		}

		// When every hit is cancelled the attack becomes a miss, with no damage, morale or exp
		// applied, though the field still rolls for a fault.
		if(hitCount == 0)
		{
			yield return StartCoroutine(target.Miss());
		}
		else
		{
			int beginTargetPower = target.currentPower;
			int beginTargetEnergy = target.currentEnergy;
			int beginTargetMorale = target.currentMorale;
			// Per-hit damage, so the shield reduction and the team cap apply to each hit: 140 per
			// hit times 2 hits removes 280.
			int damage = GetDamage(target, weapon, target.Shield, false, false, -1);
			damage *= hitCount;

			yield return StartCoroutine(target.HurtAnim(hitCount));

			//* HOGG
			if(EffectListContain(40) && weapon.ability.damageType == 1)
			{
				target.AddEffect(new TroopEffect(2, 3));//* 中毒
				yield return StartCoroutine(target.TextAnim(559));
			}

			//* 护盾领域提示
			yield return StartCoroutine(target.TextAnim(target.Shield.name));

			// Morale bar animations here start without waiting, so they run alongside the power
			// bar.
			if(!target.unit.AblityIds.Contains(18))
			{
				if(FacingsExtensions.GetFacing(this, target) == Facings.Back)
				{
					//* NFBS
					if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
					{
						target.currentMorale -= Informations.backHitMorale;
					}

					if(target.currentMorale < 0)
					{
						target.currentMorale = 0;
					}

					StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale, 2234));
				}
				else if(FacingsExtensions.GetFacing(this, target) == Facings.Side)
				{
					//* NFBS
					if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
					{
						target.currentMorale -= Informations.sideHitMorale;
					}

					if(target.currentMorale < 0)
					{
						target.currentMorale = 0;
					}
					
					StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale, 2233));
				}
			}
		
			target.currentPower -= damage;
			// The target pays its shield energy once per resolved attack, whatever the hit count.
			target.currentEnergy -= target.Shield.energy;
			if(target.currentPower < 0)
			{
				target.currentPower = 0;
			}

			StartCoroutine(target.EnergyAnim(beginTargetEnergy, target.currentEnergy));
			yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));

			// Three outcomes follow. Death can be survived through effect 61; fear causes a
			// retreat unless ability 20 holds; survival brings the weapon's effect and the damage
			// rolls. Kills and retreats caused by an ability-11 troop set chase.
			int deadRead = target.CheckDead();
			if(deadRead == 1)//* dead
			{
				if(target.EffectListContain(61))
				{
					target.currentPower = 1;
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(61).name));

					if(target.CheckDead() == 2)
					{
						if(target.unit.AblityIds.Contains(20))
						{
							yield return StartCoroutine(target.TextAnim(508));

							yield return StartCoroutine(CheckHitEffect(weapon, target));
						}
						else
						{
							yield return StartCoroutine(target.DisapearShow());

							//* 暗杀成功
							if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
							{
								chase = true;
							}
						}
					}
					else
					{
						yield return StartCoroutine(CheckHitEffect(weapon, target));
					}
				}
				else
				{
					killTroops.Add(target);
					newExp += unit.GetKillExp(target);

					yield return StartCoroutine(target.DeadShow());

					if(!isRetreat && unit.AblityIds.Contains(10))//* CB
					{
						begin = currentEnergy;
						// Ability 10 takes the destroyed target's remaining energy, clamped to
						// this troop's max: 80 of 100 plus 50 gives 100.
						currentEnergy = currentEnergy + target.currentEnergy;
						currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
						target.currentEnergy = 0;
						yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 498));
					}

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else if(deadRead == 2)//* fear
			{
				//* NG
				if(target.unit.AblityIds.Contains(20))
				{
					yield return StartCoroutine(target.TextAnim(508));

					yield return StartCoroutine(CheckHitEffect(weapon, target));
				}
				else
				{
					yield return StartCoroutine(target.DisapearShow());

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/Map/hit");
				
				// A surviving target gets the weapon's on-hit effect for three ticks, then rolls
				// for fire, thruster failure and cripple.
				if(weapon.Effect > 0)
				{
					target.AddEffect(new TroopEffect(weapon.Effect, 3));
					
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(weapon.Effect).name));
				}
				
				//* 设备损坏检查
				yield return StartCoroutine(target.CheckOnFire());
				yield return StartCoroutine(target.CheckThrusterFail());
				yield return StartCoroutine(target.CheckCripple());
			}

			//* 战场上可能为NULL
			if(!isRetreat)
			{
				// Damage exp uses the full computed damage, even when it exceeded the power the
				// target had left.
				newExp += unit.GetDamageExp(damage);
				yield return StartCoroutine(CheckLevelUp(newExp));
			}
		}

		//* 设备损坏检查
		if(!target.isDestory && !target.isRetreat)
		{
			yield return StartCoroutine(target.CheckFieldFault());
		}

		//* 攻击方判定
		if(!isRetreat)
		{
			if(weapon == Weapons[0])
			{
				yield return StartCoroutine(CheckWeaponFault(0));
			}
			else if(weapon == Weapons[1])
			{
				yield return StartCoroutine(CheckWeaponFault(1));
			}

			//* 暗杀实施
			if(chase)
			{
				ActionOver();
				yield return StartCoroutine(TextAnim(499));
				ReActive();
			}
			else if(!actionOver)
			{
				//* 攻击完毕
				ActionOver();
			}
		}
	}
	
	/// <summary>
	/// Same flow as AttackShield without shield handling. When counter is set, the action end and
	/// chase handling are skipped, so only the fault rolls run afterwards.
	/// </summary>
	public IEnumerator AttackNormal(Troop target, Weapon weapon, bool counter, int hitCount)
	{
		int newExp = 0;

		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		yield return StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		bool chase = false;
		
		//* 计算领域是否被破坏
		bool canMissileBreak = false;
		bool canBeamBreak = false;
		if(weapon.ability.damageType == 1)
		{
			if(target.unit.AblityIds.Contains(9))//* IMBF
			{
				canMissileBreak = true;
			}
		}
		else if(weapon.ability.damageType == 4)//* 之前检测有激光破坏
		{
			if(target.unit.AblityIds.Contains(13))
			{
				canBeamBreak = true;
			}
		}

		//* 破坏次数
		int iniHitCount = hitCount;
		bool unusefulField = false;
		if(canMissileBreak || canBeamBreak)
		{
			for(int i = iniHitCount; i > 0; i--)
			{
				if(UnityEngine.Random.Range(0, 100) < 50)
				{
					hitCount--;
					unusefulField = true;
				}
			}
		}

		if(unusefulField)
		{
			if(canMissileBreak)
			{
				yield return StartCoroutine(target.TextAnim(1671));
			}
			else if(canBeamBreak)
			{
				yield return StartCoroutine(target.TextAnim(1674));
			}
		}

		if(hitCount == 0)
		{
			yield return StartCoroutine(target.Miss());
		}
		else
		{
			int beginTargetPower = target.currentPower;
			int beginTargetMorale = target.currentMorale;
			// With a null shield, GetDamage skips all shield immunities and reductions.
			int damage = GetDamage(target, weapon, null, false, false, -1) * hitCount;

			yield return StartCoroutine(target.HurtAnim(hitCount));

			//* HOGG
			if(EffectListContain(40) && weapon.ability.damageType == 1)
			{
				target.AddEffect(new TroopEffect(2, 3));//* 中毒
				yield return StartCoroutine(target.TextAnim(559));
			}

			target.currentPower -= damage;
			if(target.currentPower < 0)
			{
				target.currentPower = 0;
			}

			if(!target.unit.AblityIds.Contains(18))
			{
				if(FacingsExtensions.GetFacing(this, target) == Facings.Back)
				{
					//* NFBS
					if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
					{
						target.currentMorale -= Informations.backHitMorale;
					}

					if(target.currentMorale < 0)
					{
						target.currentMorale = 0;
					}

					StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale, 2234));
				}
				else if(FacingsExtensions.GetFacing(this, target) == Facings.Side)
				{
					//* NFBS
					if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
					{
						target.currentMorale -= Informations.sideHitMorale;
					}

					if(target.currentMorale < 0)
					{
						target.currentMorale = 0;
					}
					
					StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale, 2233));
				}
			}

			yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));

			int deadRead = target.CheckDead();
			if(deadRead == 1)//* dead
			{
				if(target.EffectListContain(61))
				{
					target.currentPower = 1;
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(61).name));

					if(target.CheckDead() == 2)
					{
						if(target.unit.AblityIds.Contains(20))
						{
							yield return StartCoroutine(target.TextAnim(508));

							yield return StartCoroutine(CheckHitEffect(weapon, target));
						}
						else
						{
							yield return StartCoroutine(target.DisapearShow());

							//* 暗杀成功
							if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
							{
								chase = true;
							}
						}
					}
					else
					{
						yield return StartCoroutine(CheckHitEffect(weapon, target));
					}
				}
				else
				{
					killTroops.Add(target);
					newExp += unit.GetKillExp(target);

					yield return StartCoroutine(target.DeadShow());

					if(!isRetreat && unit.AblityIds.Contains(10))//* CB
					{
						begin = currentEnergy;
						currentEnergy = currentEnergy + target.currentEnergy;
						currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
						target.currentEnergy = 0;
						yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 498));
					}

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else if(deadRead == 2)//* fear
			{
				//* NG
				if(target.unit.AblityIds.Contains(20))
				{
					yield return StartCoroutine(target.TextAnim(508));

					yield return StartCoroutine(CheckHitEffect(weapon, target));
				}
				else
				{
					yield return StartCoroutine(target.DisapearShow());

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/Map/hit");
				
				if(weapon.Effect > 0)
				{
					target.AddEffect(new TroopEffect(weapon.Effect, 3));
					
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(weapon.Effect).name));
				}
				
				//* 设备损坏检查
				yield return StartCoroutine(target.CheckOnFire());
				yield return StartCoroutine(target.CheckThrusterFail());
				yield return StartCoroutine(target.CheckCripple());
			}

			//* 战场上可能为NULL
			if(!isRetreat)
			{
				newExp += unit.GetDamageExp(damage);
				yield return StartCoroutine(CheckLevelUp(newExp));
			}
		}

		//* 战场上可能为NULL
		if(!isRetreat)
		{
			//* 攻击方判定
			if(weapon == Weapons[0])
			{
				yield return StartCoroutine(CheckWeaponFault(0));
			}
			else if(weapon == Weapons[1])
			{
				yield return StartCoroutine(CheckWeaponFault(1));
			}

			// A counter neither ends nor restarts the troop's action, so a chase earned during a
			// counter is dropped.
			if(!counter)
			{
				//* 暗杀实施
				if(chase)
				{
					ActionOver();
					yield return StartCoroutine(TextAnim(499));
					ReActive();
				}
				else if(!actionOver)
				{
					//* 攻击完毕
					ActionOver();
				}
			}
		}
	}

	//* 伏击 默认能且只能造成一次判定
	public IEnumerator Ambush(Troop target, Weapon weapon, int hitCount)
	{
		// Ambush always counts as a hit from behind: the back-hit morale loss applies without a
		// facing or ability 18 check, and GetDamage gets ambush = true for its +0.3. No
		// field-break rolls are made, and the energy bar is not awaited.
		int newExp = 0;

		int begin = currentEnergy;
		currentEnergy -= weapon.Energy;

		StartCoroutine(EnergyAnim(begin, currentEnergy, weapon.ability.name));

		bool chase = false;

		if(hitCount == 0)
		{
			yield return StartCoroutine(target.Miss());
		}
		else
		{
			int beginTargetPower = target.currentPower;
			int beginTargetMorale = target.currentMorale;

			//* NFBS
			if(target.unit.Faction != 15 || Informations.Instance.GetFaction(target.unit.Faction).policyStatus[0].learned != 2)
			{
				target.currentMorale -= Informations.backHitMorale;
			}

			if(target.currentMorale < 0)
			{
				target.currentMorale = 0;
			}

			// Ambush rate applies per hit: a base of 200 with ambush and effect 43 gives 200 * 1.9
			// = 380 per hit before the cap.
			int damage = GetDamage(target, weapon, null, false, true, -1) * hitCount;

			yield return StartCoroutine(target.HurtAnim(hitCount));

			//* HOGG
			if(EffectListContain(40) && weapon.ability.damageType == 1)
			{
				target.AddEffect(new TroopEffect(2, 3));//* 中毒
				StartCoroutine(target.TextAnim(559));
			}

			StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale, 2235));
			
			target.currentPower -= damage;
			if(target.currentPower <= 0)
			{
				target.currentPower = 0;
			}

			yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));

			int deadRead = target.CheckDead();
			if(deadRead == 1)//* dead
			{
				if(target.EffectListContain(61))
				{
					target.currentPower = 1;
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(61).name));

					if(target.CheckDead() == 2)
					{
						if(target.unit.AblityIds.Contains(20))
						{
							yield return StartCoroutine(target.TextAnim(508));

							yield return StartCoroutine(CheckHitEffect(weapon, target));
						}
						else
						{
							yield return StartCoroutine(target.DisapearShow());

							//* 暗杀成功
							if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
							{
								chase = true;
							}
						}
					}
					else
					{
						yield return StartCoroutine(CheckHitEffect(weapon, target));
					}
				}
				else
				{
					killTroops.Add(target);
					newExp += unit.GetKillExp(target);

					yield return StartCoroutine(target.DeadShow());

					if(!isRetreat && unit.AblityIds.Contains(10))//* CB
					{
						begin = currentEnergy;
						currentEnergy = Mathf.Clamp(currentEnergy + target.currentEnergy, 0, MaxEnergy);
						target.currentEnergy = 0;
						yield return StartCoroutine(EnergyAnim(begin, currentEnergy, 498));
					}

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else if(deadRead == 2)//* fear
			{
				//* NG
				if(target.unit.AblityIds.Contains(20))
				{
					yield return StartCoroutine(target.TextAnim(508));

					yield return StartCoroutine(CheckHitEffect(weapon, target));
				}
				else
				{
					yield return StartCoroutine(target.DisapearShow());

					//* 暗杀成功
					if(!isRetreat && unit.AblityIds.Contains(11))//* OHNY
					{
						chase = true;
					}
				}
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/Map/hit");
				
				if(weapon.Effect > 0)
				{
					target.AddEffect(new TroopEffect(weapon.Effect, 3));
					
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(weapon.Effect).name));
				}

				//* 设备损坏检查
				yield return StartCoroutine(target.CheckOnFire());
				yield return StartCoroutine(target.CheckThrusterFail());
				yield return StartCoroutine(target.CheckCripple());
			}

			if(!isRetreat)
			{
				newExp += unit.GetDamageExp(damage);
				yield return StartCoroutine(CheckLevelUp(newExp));
			}
		}

		if(!isRetreat)
		{
			//* 攻击方判定
			if(weapon == Weapons[0])
			{
				yield return StartCoroutine(CheckWeaponFault(0));
			}
			else if(weapon == Weapons[1])
			{
				yield return StartCoroutine(CheckWeaponFault(1));
			}

			//* 暗杀实施
			if(chase)
			{
				ActionOver();
				yield return StartCoroutine(TextAnim(499));
				ReActive();
			}
			else if(!actionOver)
			{
				//* 攻击完毕
				ActionOver();
			}
		}
	}

	#endregion

	
	//*检查状态
	public bool EffectListContain(int id)
	{
		// Linear scan by effect id that returns true on the first match.
		foreach(TroopEffect troopEffect in effectList)
		{
			if(troopEffect.effect.id == id)
			{
				return true;
			}
		}
		return false;
	}

	//*武器命中率
	public int CheckHit(Troop target, Weapon weapon, bool dodge = false, bool auto = false)
	{
		//* 击中必定击中的
		if(weapon.ability.damageType == 1 || weapon.ability.damageType == 2 || weapon.ability.damageType == 6)
		{
			// Damage types 1, 2 and 6 skip every dodge rule and hit for certain.
			return 100;
		}
		
		//* 幸运星之光 伏击
		if(weapon.ability.id == 1 && EffectListContain(18))
		{
			return 100;
		}

		//* DIAA
		if(weapon.ability.damageType == 4 && target.EffectListContain(55))
		{
			return 0;
		}

		//* ASED
		if(EffectListContain(34))
		{
			return 100;
		}

		//* SCR
		if(EffectListContain(68))
		{
			return 100;
		}

		// From here the hit is the weapon's hit minus the target's DodgeAdd. Moving first costs 10
		// more, or 20 if the target's commander has talent 53; target commander talent 59 and
		// skill 43 cost 5 each; effect 59 adds 10. The result is clamped to 0..100. Example: hit
		// 90, dodge 30, moved against talent 53 gives 90 - 30 - 20 = 40.
		int value = weapon.ability.hit - target.DodgeAdd(this, weapon, auto);

		//* 如果是移动后攻击肯定命中要下降，敌方是BHS的话也会下降
		if(dodge)
		{
			value -= 10;
			//* RCR
			if(target.unit.Commander != null && target.unit.Commander.talent == 53)
			{
				value -= 10;
			}
		}

		//* TH
		if(target.unit.Commander != null && target.unit.Commander.talent == 59)
		{
			value -= 5;
		}

		//* OAI
		if(target.unit.Commander != null && target.unit.Commander.SkillsContain(43))
		{
			value -= 5;
		}
		//* AEUF
		if(EffectListContain(59))
		{
			value += 10;
		}

		// The clamp keeps the result usable as a percentage.
		if(value < 0)
		{
			value = 0;
		}
		else if(value > 100)
		{
			value = 100;
		}

		return value;
	}

	//*检查升级
	public IEnumerator CheckLevelUp(int count)
	{
		//* AXUF
		if(EffectListContain(35))
		{
			count *= 3;//* 经验值变为3倍
		}

		// Effect 35 triples exp before it is added, and the level label shows only when AddExp
		// raised the level.
		int before = unit.Level;
		unit.AddExp(count);
		if(unit.Level > before)
		{
			SoundController.Instance.PlaySound("Effect/UI/join");
			ShowLevel();
			yield return StartCoroutine(TextAnim(2374));
		}
	}

	//*血和EN一起动画
	public IEnumerator AllValueChange(int prePow, int nowPow, int preEn, int nowEN)
	{
		// The fill ratios are float divisions, so MaxEnergy 0 gives a non-finite fill rather than
		// an exception. The energy bar stays hidden in that case.
		pow.fillAmount = prePow / (float)MaxPower;
		en.fillAmount = preEn / (float)MaxEnergy;
		
		powBar.SetActive(true);
		if(MaxEnergy != 0)
		{
			enBar.SetActive(true);
		}
		// Ten steps of 0.05 s ease the fills from old to new over half a second, then the bars
		// hold for 0.5 s.
		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)prePow/(float)MaxPower,(float)nowPow/(float)MaxPower, i*0.1f);
			if(MaxEnergy != 0)
			{
				en.fillAmount = EasingEquations.EaseInQuad((float)preEn/(float)MaxEnergy,(float)nowEN/(float)MaxEnergy, i*0.1f);
			}
		}

		yield return new WaitForSeconds(0.5f);

		powBar.SetActive(false);
		moBar.SetActive(false);
		if(MaxEnergy != 0)
		{
			enBar.SetActive(false);
		}
	}

	//*血摩一起动画
	public IEnumerator AllValueChange(int prePow, int nowPow, int preEn, int nowEN, int preMo, int nowMo)
	{
		// Same as the four-value version with morale added. MaxMorale is at least 5, so its ratio
		// is finite.
		pow.fillAmount = prePow / (float)MaxPower;
		en.fillAmount = preEn / (float)MaxEnergy;
		mo.fillAmount = preMo / (float)MaxMorale;

		powBar.SetActive(true);
		if(MaxEnergy != 0)
		{
			enBar.SetActive(true);
		}
		moBar.SetActive(true);

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)prePow/(float)MaxPower,(float)nowPow/(float)MaxPower, i*0.1f);
			mo.fillAmount = EasingEquations.EaseInQuad((float)preMo/(float)MaxMorale,(float)nowMo/(float)MaxMorale, i*0.1f);
			if(MaxEnergy != 0)
			{
				en.fillAmount = EasingEquations.EaseInQuad((float)preEn/(float)MaxEnergy,(float)nowEN/(float)MaxEnergy, i*0.1f);
			}
		}

		yield return new WaitForSeconds(0.5f);

		powBar.SetActive(false);
		moBar.SetActive(false);
		if(MaxEnergy != 0)
		{
			enBar.SetActive(false);
		}
	}

	//*士气动画
	public IEnumerator MoraleAnim(int previous, int now, int effectText)
	{
		// effectText is a text id for LanguageCollect; a value of 0 or less shows no label.
		mo.fillAmount = previous/(float)MaxMorale;

		moBar.SetActive(true);

		if(effectText > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(effectText);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 1f);
		}
		else
		{
			effectNameText.text = "";
		}

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			mo.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxMorale,(float)now/(float)MaxMorale, i*0.1f);
		}
		
		yield return new WaitForSeconds(0.5f);
		
		effectNameText.text = "";
		moBar.SetActive(false);
	}

	//* 血动画
	public IEnumerator PowerAnim(int previous, int now, int effectText)
	{
		// Unlike the two-argument overload, this one hides the bar right after the ease, with no
		// hold. Effect and weapon name fields are passed here as text ids.
		pow.fillAmount = previous/(float)MaxPower;

		powBar.SetActive(true);
		if(effectText > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(effectText);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		}
		else
		{
			effectNameText.text = "";
		}

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxPower,(float)now/(float)MaxPower, i*0.1f);
		}

		effectNameText.text = "";

		powBar.SetActive(false);
	}
	
	//* 血摩动画
	private IEnumerator PowerMoraleAnim(int prePower, int nowPower, int preMorale, int nowMorale, int effectText)
	{
		// The blast reactions call this with effectText 0, so no label is shown for them.
		pow.fillAmount = prePower/(float)MaxPower;
		mo.fillAmount = preMorale/(float)MaxMorale;

		powBar.SetActive(true);
		moBar.SetActive(true);

		if(effectText > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(effectText);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		}
		else
		{
			effectNameText.text = "";
		}

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)prePower/(float)MaxPower,(float)nowPower/(float)MaxPower, i*0.1f);
			mo.fillAmount = EasingEquations.EaseInQuad((float)preMorale/(float)MaxMorale,(float)nowMorale/(float)MaxMorale, i*0.1f);
		}

		effectNameText.text = "";

		powBar.SetActive(false);
		moBar.SetActive(false);
	}

	//* 血动画
	private IEnumerator PowerAnim(int previous, int now, int text1, int text2)
	{
		// Shows text1 during the ease, then text2 for half a second.
		pow.fillAmount = previous/(float)MaxPower;

		powBar.SetActive(true);

		if(text1 > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(text1);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		}
		else
		{
			effectNameText.text = "";
		}

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxPower,(float)now/(float)MaxPower, i*0.1f);
		}

		effectNameText.text = "";

		yield return new WaitForSeconds(0.1f);
		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(text2);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);

		yield return new WaitForSeconds(0.5f);

		effectNameText.text = "";

		powBar.SetActive(false);
	}

	//* 血动画
	private IEnumerator PowerAnim(int previous, int now, int text1, int text2, int text3)
	{
		pow.fillAmount = previous/(float)MaxPower;

		powBar.SetActive(true);

		if(text1 > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(text1);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		}
		else
		{
			effectNameText.text = "";
		}
		
		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxPower,(float)now/(float)MaxPower, i*0.1f);
		}

		effectNameText.text = "";

		yield return new WaitForSeconds(0.1f);
		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(text2);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);

		yield return new WaitForSeconds(0.5f);

		effectNameText.text = "";

		yield return new WaitForSeconds(0.1f);
		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(text3);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);

		yield return new WaitForSeconds(0.5f);

		effectNameText.text = "";
		
		powBar.SetActive(false);
	}

	//* 血动画
	private IEnumerator PowerAnim(int previous, int now)
	{
		// Plain power bar: the ease plus a half-second hold, with no label.
		pow.fillAmount = previous/(float)MaxPower;
		powBar.SetActive(true);

		for(int i = 1;i <= 10;i++)
		{
			yield return new WaitForSeconds(0.05f);
			pow.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxPower,(float)now/(float)MaxPower, i*0.1f);
		}

		yield return new WaitForSeconds(0.5f);

		powBar.SetActive(false);
	}

	//* 受伤动画
	private IEnumerator HurtAnim(int hitCount)
	{
		// The shake moves to absolute local x values of plus or minus 0.1 and returns to x 0, so
		// the sprite must rest at local x 0. The y offset of 0.05 goes up or down according to
		// dir.
		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2236) + " " + hitCount;
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		float y = sr.transform.localPosition.y;
		switch(dir)
		{
			case Directions.West:
				sr.transform.MoveToLocal(new Vector3(0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.North:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.East:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.South:
				sr.transform.MoveToLocal(new Vector3(0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
		}
		sr.transform.MoveToLocal(new Vector3(0f, y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);

		effectNameText.text = "";
	}

	public IEnumerator EnergyAnim(int previous, int now, int effectText)
	{
		// Troops without an energy pool show only the label, through TextAnim.
		if(MaxEnergy != 0)
		{
			//*设置动画初始值
			en.fillAmount = previous/(float)MaxEnergy;
			enBar.SetActive(true);
			if(effectText > 0)
			{
				effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
				effectNameText.text = LanguageCollect.Instance.GetMenuName(effectText);
				effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
			}
			else
			{
				effectNameText.text = "";
			}

			for(int i = 1;i <= 10;i++)
			{
				yield return new WaitForSeconds(0.05f);
				en.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxEnergy,(float)now/(float)MaxEnergy, i*0.1f);
			}

			yield return new WaitForSeconds(0.5f);

			effectNameText.text = "";
			enBar.SetActive(false);
		}
		else
		{
			yield return StartCoroutine(TextAnim(effectText));
		}
	}

	public IEnumerator EnergyAnim(int previous, int now)
	{
		// Plays without a label; troops with no energy pool show nothing.
		if(MaxEnergy != 0)
		{
			//*设置动画初始值
			en.fillAmount = previous/(float)MaxEnergy;
			enBar.SetActive(true);
			
			for(int i = 1;i <= 10;i++)
			{
				yield return new WaitForSeconds(0.05f);
				en.fillAmount = EasingEquations.EaseInQuad((float)previous/(float)MaxEnergy,(float)now/(float)MaxEnergy, i*0.1f);
			}
			
			yield return new WaitForSeconds(0.5f);
			
			enBar.SetActive(false);
		}
	}

	//* 文字动画
	public IEnumerator TextAnim(int effectText)
	{
		// The label rises from y 64 to 80 over 0.5 s and then clears. Ids of 0 or less just clear
		// it.
		if(effectText > 0)
		{
			effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
			effectNameText.text = LanguageCollect.Instance.GetMenuName(effectText);
			effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);

			yield return new WaitForSeconds(0.5f);

			effectNameText.text = "";
		}
		else
		{
			effectNameText.text = "";
		}
	}

	//*未命中动画
	public IEnumerator Miss()
	{
		// Dodge motion: left 0.15, right 0.15, back to 0, about half a second in total.
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2237);
		SoundController.Instance.PlaySound("Effect/Map/miss");
		sr.transform.MoveToLocal(new Vector3(-0.15f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.05f);
		yield return new WaitForSeconds(0.15f);
		sr.transform.MoveToLocal(new Vector3(0.15f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);
		sr.transform.MoveToLocal(new Vector3(0f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.05f);
		yield return new WaitForSeconds(0.2f);

		effectNameText.text = "";
	}

	//*未命中动画
	public IEnumerator ActFail()
	{
		// Same motion as Miss, with the failure label.
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2317);
		SoundController.Instance.PlaySound("Effect/Map/miss");
		sr.transform.MoveToLocal(new Vector3(-0.15f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.05f);
		yield return new WaitForSeconds(0.15f);
		sr.transform.MoveToLocal(new Vector3(0.15f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);
		sr.transform.MoveToLocal(new Vector3(0f, sr.transform.localPosition.y, sr.transform.localPosition.z), 0.05f);
		yield return new WaitForSeconds(0.2f);

		effectNameText.text = "";
	}

	//*领域开启
	private IEnumerator BeemField()
	{
		// Runs on the defending troop. It pays its shield's energy and plays the field prefab for
		// 0.5 s, in parallel with the attacker's sequence.
		int beginEn = currentEnergy;
		currentEnergy -= Shield.energy;
		StartCoroutine(EnergyAnim(beginEn, currentEnergy, Shield.name));
		
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/beemField"));
		go.transform.SetParent(transform, false);
		go.GetComponentInChildren<Animator>().enabled = true;
		
		SoundController.Instance.PlaySound("Effect/Fight/beamField");
		yield return new WaitForSeconds(0.5f);
		Destroy(go);
	}

	//*领域开启
	private IEnumerator MagneticField()
	{
		int beginEn = currentEnergy;
		currentEnergy -= Shield.energy;
		StartCoroutine(EnergyAnim(beginEn, currentEnergy, Shield.name));
		
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/etherField"));
		go.transform.SetParent(transform, false);
		go.GetComponentInChildren<Animator>().enabled = true;
		
		SoundController.Instance.PlaySound("Effect/Fight/beamField");
		yield return new WaitForSeconds(0.5f);
		Destroy(go);
	}

	//*检测是否死亡
	public int CheckDead()
	{
		// Power is tested first, so a troop at zero power and zero morale counts as destroyed, not
		// retreated.
		if(currentPower <= 0)
		{
			return 1;
		}
		else if(currentMorale <= 0)
		{
			//* 士气归0动画
			return 2;
		}
		return 0;
	}
	
	//*图片排序
	public void SortingOrder()
	{
		// Sorting order is x - y: (5, 2) draws at 3 and (2, 5) at -3, so higher x and lower y draw
		// in front.
		sr.sortingOrder = point.x - point.y;
	}

	//* 等级显示
	public void ShowLevel()
	{
		// Clears any badge, then loads the prefab named by the level. Type 5 units and level 0 get
		// no badge.
		for(int i = levelBack.childCount - 1;i >= 0;i--)
		{
			Destroy(levelBack.GetChild(i).gameObject);
		}
		if(unit.Type != 5 && unit.Level > 0)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Level/level" + unit.Level));
			go.transform.SetParent(levelBack, false);
		}
	}

	//* 新生单位
	public void BornShow()
	{
		StartCoroutine(TroopBornShow());
	}
	
	//* 新生单位
	private IEnumerator TroopBornShow()
	{
		// The sprite and canvas are hidden while the effect starts and shown again after 0.4 s.
		// The effect object is destroyed a second later.
		sr.enabled = false;
		canvas.enabled = false;
		SoundController.Instance.PlaySound("Effect/Map/born");
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/bornEffect"));
		go.transform.SetParent(transform, false);
		go.transform.localPosition = new Vector3(0, 0.2f, 0);
		go.GetComponentInChildren<Animator>().enabled = true;
		yield return new WaitForSeconds(0.4f);
		sr.enabled = true;
		canvas.enabled = true;

		yield return new WaitForSeconds(1f);
		Destroy(go);
	}
	
	//*图片消失函数
	public IEnumerator DeadShow()
	{
		//最后的旗舰发言
		if(unit.flagShip)
		{
			// The flagship line plays before the troop leaves its tile.
			yield return StartCoroutine(battleCtrl.FlagShipFallSpeak(side));
		}

		// Frees the tile first, so tile lookups stop finding this troop during the animation.
		battleCtrl.GetTile(point).troop = null;
		isDestory = true;
		// Destruction credit uses the stored side field, not Side, so a tempted troop counts for
		// its original side.
		battleCtrl.AddDestroyTp(side, DestroyExp);
		flagUnit.SetActive(false);
		for(int i = levelBack.childCount - 1;i >= 0;i--)
		{
			Destroy(levelBack.GetChild(i).gameObject);
		}
		
		yield return StartCoroutine(TroopDeadShow());
	}
	
	//*单位死亡动画
	private IEnumerator TroopDeadShow()
	{
		// The sprite hides after 0.1 s, the flagship fall sequence may run, and the GameObject is
		// destroyed after a further 0.4 s.
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect"));
		go.transform.SetParent(transform, false);
		go.GetComponentInChildren<Animator>().enabled = true;
		go.transform.localPosition = new Vector3(0, 0.2f, 0);
		SoundController.Instance.PlaySound("Effect/Map/blust");
		yield return new WaitForSeconds(0.1f);
		sr.enabled = false;

		//最后的旗舰消失
		if(unit.flagShip)
		{
			yield return StartCoroutine(battleCtrl.FlagShipFall(side));
		}
		
		yield return new WaitForSeconds(0.4f);
		Destroy(gameObject);
	}

	//* 图片消失
	public IEnumerator DisapearShow()
	{
		//最后的旗舰发言
		if(unit.flagShip)
		{
			yield return StartCoroutine(battleCtrl.FlagShipFallSpeak(side));
		}
		
		// Same removal as DeadShow, but it marks retreat and gives no destruction credit.
		battleCtrl.GetTile(point).troop = null;
		isRetreat = true;
		flagUnit.SetActive(false);
		for(int i = levelBack.childCount - 1;i >= 0;i--)
		{
			Destroy(levelBack.GetChild(i).gameObject);
		}
		
		yield return StartCoroutine(TroopDisapearShow());
	}

	//* 单位消失
	private IEnumerator TroopDisapearShow()
	{
		//单位死亡音效
		SoundController.Instance.PlaySound("Effect/Map/disappear");
		StartCoroutine(TextAnim(2388));
		// Fades alpha from 250 down to 25 in ten 0.05 s steps, resetting RGB to white, before the
		// flagship check and destruction.
		for(int i = 10;i > 0;i--)
		{
			int alpha = 25 * i;
			sr.color = new Color32(255, 255, 255, (byte)alpha);
			yield return new WaitForSeconds(0.05f);
		}

		//最后的旗舰消失
		if(unit.flagShip)
		{
			yield return StartCoroutine(battleCtrl.FlagShipFall(side));
		}
		
		Destroy(gameObject);
	}
	
	//*休息，用于玩家回合
	public void Rest()
	{
		// Ends the action, then restores 2 percent of max energy when energy is not full.
		ActionOver();
		if(currentEnergy < MaxEnergy)
		{
			StartCoroutine(ChangeEn(0.02));
		}
	}
	
	//*攻击完毕后图片变灰同时不能选中
	public void ActionOver()
	{
		// Greys the sprite while keeping its alpha so stealth fades survive. It also refreshes
		// fog, clears the move range, hides the facing picker and breaks stealth with adjacent
		// enemies; undo is no longer possible after this.
		actionOver = true;
		moveBackUp = null;
		
		sr.color = new Color(0.5f, 0.5f, 0.5f, sr.color.a);
		floatShow.enabled = false;
		battleCtrl.CheckFog();
		battleCtrl.ClearMoveRange();
		faceSelect.SetActive(false);
		
		//* 判定是否影响潜伏状态
		Point[] neighbours = new Point[] {point.Up, point.Down, point.Left, point.Right};
		for(int i = 0;i < 4;i++)
		{
			if(battleCtrl.CheckPoint(neighbours[i]))
			{
				MapTile tempTile = battleCtrl.GetTile(neighbours[i]);
				if(tempTile.troop != null)
				{
					if(CheckEnemy(tempTile.troop))
					{
						if(EffectListContain(15))
						{
							StartCoroutine(RemoveDive());
						}
						if(tempTile.troop.EffectListContain(15))
						{
							StartCoroutine(tempTile.troop.RemoveDive());
						}
					}
				}
			}
		}
	}

	//*单位重置
	public void ReActive()
	{
		// Restores full move, the white tint and the float animation, and runs the same
		// adjacent-enemy stealth check as ActionOver.
		moveBackUp = null;
		actionOver = false;
		floatShow.enabled = true;
		currentMove = MaxMove;//* 重置移动力
		sr.color = new Color(1, 1, 1, sr.color.a);

		//* 判定是否影响潜伏状态
		Point[] neighbours = new Point[] {point.Up, point.Down, point.Left, point.Right};
		for(int i = 0;i < 4;i++)
		{
			if(battleCtrl.CheckPoint(neighbours[i]))
			{
				MapTile tempTile = battleCtrl.GetTile(neighbours[i]);
				if(tempTile.troop != null)
				{
					if(CheckEnemy(tempTile.troop))
					{
						if(EffectListContain(15))
						{
							StartCoroutine(RemoveDive());
						}
						if(tempTile.troop.EffectListContain(15))
						{
							StartCoroutine(tempTile.troop.RemoveDive());
						}
					}
				}
			}
		}
	}

	//* 回合开始的Buff处理
	public IEnumerator BuffPass(bool turnBegin)
	{
		// Each call counts down one kind of effect: toNextTurn effects when turnBegin is true, the
		// others when it is false. An effect with time 3 and toNextTurn expires on the third
		// turn-begin call. Expiry of 62 or 65 ends temptation, and expiry of 67 triggers a
		// 30-point morale test after the sprite, visibility, stealth and move updates.
		bool needMoraleTest = false;

		//*单位能力的更新
		for(int i = effectList.Count - 1;i >= 0;i--)
		{
			TroopEffect troopEffect = effectList[i];
			// && binds tighter than ||, so this reads (toNextTurn && turnBegin) || (!toNextTurn &&
			// !turnBegin).
			if(troopEffect.effect.toNextTurn && turnBegin || !troopEffect.effect.toNextTurn && !turnBegin)
			{
				troopEffect.time--;
				if(troopEffect.time <= 0)
				{
					//* 诱惑中
					if(troopEffect.effect.id == 62 || troopEffect.effect.id == 65)
					{
						tempSide = Sides.None;
						tempFaction = 0;
					}

					//* 恐怖氛围
					if(troopEffect.effect.id == 67)
					{
						needMoraleTest = true;
					}
					effectList.Remove(troopEffect);
				}
			}
		}

		// Refreshes the sprite after a possible end of temptation, since Side may have changed.
		battleCtrl.SetTroopSprite(this);
		CheckEnemyVisible();
		
		//* 潜伏
		Point[] neighbours = new Point[] {point.Up, point.Down, point.Left, point.Right};
		for(int i = 0;i < 4;i++)
		{
			if(battleCtrl.CheckPoint(neighbours[i]))
			{
				MapTile tempTile = battleCtrl.GetTile(neighbours[i]);
				if(tempTile.troop != null)
				{
					if(CheckEnemy(tempTile.troop))
					{
						if(EffectListContain(15))//* herit preturn判定
						{
							yield return StartCoroutine(RemoveDive());
						}
						if(tempTile.troop.EffectListContain(15))//* 判定已潜伏状态及伏击判定后
						{
							StartCoroutine(tempTile.troop.RemoveDive());
						}
					}
				}
			}
		}

		CheckBadBuff();//* 最后新获得负面状态
		currentMove = MaxMove;//* reactive的预备阶段，重置（有可能诱惑重置）

		//* 恐怖氛围
		if(needMoraleTest)
		{
			yield return StartCoroutine(battleCtrl.MoveCam(BattleController.PointToPostion(point)));
			
			// The morale test removes 30, clamped at zero. At zero the troop retreats unless
			// ability 20 holds it.
			int beginMorale = currentMorale;
			//* NBR
			currentMorale -= 30;

			if(currentMorale < 0)
			{
				currentMorale = 0;
			}
			yield return StartCoroutine(MoraleAnim(beginMorale, currentMorale, 2892));

			if(currentMorale <= 0)//* 士气损坏
			{
				if(unit.AblityIds.Contains(20))
				{
					yield return StartCoroutine(TextAnim(508));
				}
				else
				{
					yield return StartCoroutine(DisapearShow());
				}
			}
		}
    }
	
	//* 添加效果
	public void AddEffect(TroopEffect troopEffect)
	{
		// A matching effect gets the new duration instead of a second entry: an effect with 1 tick
		// left, re-added with 3, ends with 3, not 4. Only a new entry refreshes the tint flags.
		bool checkSame = false;
		foreach(TroopEffect item in effectList)
		{
			if(item.effect == troopEffect.effect)
			{
				checkSame = true;
				item.time = troopEffect.time;
			}
		}
		
		if(!checkSame)
		{
			effectList.Add(troopEffect);
			CheckBadBuff();
		}
	}

	//* 潜入
	public IEnumerator Dive()
	{
		// Effect 15 is added with 100 ticks, so stealth lasts until RemoveDive breaks it.
		// Player-side troops stay visible with a pulsing fade; other troops are hidden.
		AddEffect(new TroopEffect(15, 100));//* 潜伏state
		//* 如果是玩家的队伍
		if(Side == Sides.Player || Side == Sides.PlayerAid)
		{
			diveShow = true;
			diveTime = 0;
		}
		else
		{
			sr.enabled = false;
			canvas.enabled = false;
		}
		
		if(battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Map/stealth");
			yield return StartCoroutine(TextAnim(489));
		}
		
		ActionOver();
	}
	
	public IEnumerator RemoveDive()
	{
		// Removes only the first stealth entry, then stops. Player troops reset the fade to 1.
		// Enemy troops play the reveal only on a discovered tile; otherwise they stay hidden until
		// CheckEnemyVisible shows them.
		for(int i = effectList.Count - 1;i >= 0;i--)
		{
			TroopEffect troopEffect = effectList[i];
			if(troopEffect.effect.id == 15)//* 移除潜伏
			{
				effectList.Remove(troopEffect);
				//* 如果是玩家的队伍
				if(Side == Sides.Player || Side == Sides.PlayerAid)
				{
					diveShow = false;
					diveTime = 0;
					material.SetFloat("_SpriteFade", 1);
					SoundController.Instance.PlaySound("Effect/Map/stealthShow");
					//* NewType的解除潜伏能力移除
					yield return StartCoroutine(TextAnim(2238));
				}
				else
				{
					//* 敌方的判定
					if(battleCtrl.GetTile(point).discover)
					{
						yield return StartCoroutine(RemoveDiveShow());
					}
				}
				
				break;
			}
		}
	}
	
	private IEnumerator RemoveDiveShow()
	{
		// The fade rises from 0.5 to 0.95 in ten steps, then snaps to 1. A finished troop is
		// greyed again, and the canvas returns after the label.
		sr.enabled = true;
		material.SetFloat("_SpriteFade", 0.5f);
		//* 敌人的状态解除现实动画
		for(int i = 0; i < 10; i++)
		{
			//*根據演出調整
			material.SetFloat("_SpriteFade", 0.5f + i * 0.05f);
			yield return new WaitForSeconds(0.05f);
		}
		
		
		material.SetFloat("_SpriteFade", 1);
		SoundController.Instance.PlaySound("Effect/Map/stealthShow");
		battleCtrl.SetTroopSprite(this);
		if(actionOver)
		{
			sr.color = new Color(0.5f, 0.5f, 0.5f, 1);
		}

		yield return StartCoroutine(TextAnim(2238));
		canvas.enabled = true;
	}
	
	public void SaveBackUp()
	{
		// Records position, facing, move and energy; ActionOver discards the record.
		moveBackUp = new MoveBackUp(point,dir,currentMove,currentEnergy);
	}
	
	public void LoadBackUp()
	{
		if(moveBackUp != null)
		{
			// Frees the current tile before moving back and fills the saved tile afterwards.
			// Sprite, position and sorting order are then reset to match.
			battleCtrl.GetTile(point).troop = null;
			point = moveBackUp.point;
			dir = moveBackUp.dir;
			currentMove = moveBackUp.move;
			currentEnergy = moveBackUp.energy;
			moveBackUp = null;
			
			battleCtrl.GetTile(point).troop = this;
			battleCtrl.SetTroopSprite(this);
			transform.localPosition = BattleController.PointToPostion(point);
			SortingOrder();
		}
	}
	
	//*雷达
	public IEnumerator Radar()
	{
		// The action ends before the scan animates.
		ActionOver();
		battleCtrl.ClearMoveRange();
		yield return StartCoroutine(RadarShow());
	}
	
	//*雷达
	private IEnumerator RadarShow()
	{
		// Pays the cost of ability 7, then reveals stealthed enemies within
		// Informations.radarRange one after another, waiting for each reveal.
		int beginEn = currentEnergy;
		UnitAbility speciaAbility = Informations.Instance.GetUnitAbility(7);
		currentEnergy -= speciaAbility.energy;
		StartCoroutine(EnergyAnim(beginEn, currentEnergy, speciaAbility.name));
		
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/scoutEffect"));
		go.transform.SetParent(transform, false);
		go.transform.localPosition = new Vector3(0, -0.12f, 0);
		go.GetComponentInChildren<Animator>().enabled = true;
		SoundController.Instance.PlaySound("Effect/Map/radar");
		
		yield return new WaitForSeconds(0.1f);
		
		List<Point> positions = battleCtrl.GetCircle(point, Informations.radarRange, false);
		foreach(Point p in positions) {
			MapTile tile = battleCtrl.GetTile(p);
			if(tile.troop != null) {
				if(CheckEnemy(tile.troop) && tile.troop.EffectListContain(15)) {
					yield return StartCoroutine(tile.troop.RemoveDive());
				}
			}
		}
		yield return new WaitForSeconds(0.4f);
		Destroy(go);
	}
	
	//*集中
	public IEnumerator Focus()
	{	
		battleCtrl.ClearMoveRange();
		int beginEn = currentEnergy;
		UnitAbility speciaAbility = Informations.Instance.GetUnitAbility(8);
		currentEnergy -= speciaAbility.energy;
		// Effect 18 lasts three ticks, and while it does CheckHit makes ability-1 weapons hit for
		// certain. The cost is paid whether or not the tile is visible; only the animation is
		// hidden.
		AddEffect(new TroopEffect(18,3));
		
		//不被发现
		if(battleCtrl.GetTile(point).discover)
		{
			StartCoroutine(EnergyAnim(beginEn, currentEnergy, speciaAbility.name));
			SoundController.Instance.PlaySound("Effect/Map/radar");
			yield return new WaitForSeconds(0.1f);
		}
		ActionOver();
	}
	
	//*修整
	public IEnumerator Overhaul()
	{	
		battleCtrl.ClearMoveRange();

		int begin = currentEnergy;
		UnitAbility overhaul = Informations.Instance.GetUnitAbility(21);
		currentEnergy -= overhaul.energy;
		StartCoroutine(EnergyAnim(begin, currentEnergy, overhaul.name));

		SoundController.Instance.PlaySound("Effect/Map/radar");
		yield return new WaitForSeconds(0.1f);

		// Cleanses bad effects from non-organic, non-enemy troops in overhaul.effectRange. If at
		// least one troop was cleansed, exp is granted once, at the value for one cost.
		List<Point> positions = battleCtrl.GetCircle(point, overhaul.effectRange, true);
		int iniExp = 0;
		foreach(Point p in positions)
		{
			if(battleCtrl.CheckPoint(p))
			{
				MapTile tile = battleCtrl.GetTile(p);
				if(tile.troop != null)
				{
					//* 修整只能修复机械
					if(!tile.troop.unit.Organism && !CheckEnemy(tile.troop))
					{
						//* 清楚目标的负面效果
						Troop target = tile.troop;
						bool removed = false;//* 判断是否有效果被清除
						for(int i = target.effectList.Count - 1; i >= 0; i--)
						{
							TroopEffect targetEffect = target.effectList[i];
							if(targetEffect.effect.badEffect)
							{
								target.effectList.Remove(targetEffect);
								removed = true;
							}
						}

						if(removed)
						{
							target.CheckBadBuff();
							yield return StartCoroutine(target.TextAnim(491));
							iniExp = unit.GetActionExp(overhaul.energy);
						}
					}
				}
			}
		}

		if(iniExp > 0)
		{
			yield return StartCoroutine(CheckLevelUp(iniExp));
		}

		ActionOver();
	}

	//* 检测武器故障
	public IEnumerator CheckWeaponFault(int weaponIndex)
	{
		//* 无机体 && 3%
		if(!unit.Organism && UnityEngine.Random.Range(0, 100) < 3)
		{
			// Non-organic units roll a 3 percent fault after firing: the values 0, 1 and 2 out of
			// 0 to 99. Slot 0 gets effect 6 and slot 1 effect 7, each for three ticks.
			if(weaponIndex == 0)
			{
				AddEffect(new TroopEffect(6, 3));
				yield return StartCoroutine(TextAnim(1658));
			}
			else if(weaponIndex == 1)
			{
				AddEffect(new TroopEffect(7, 3));
				yield return StartCoroutine(TextAnim(1659));
			}
		}
    }

	//* 设备损坏检测
	public IEnumerator CheckFieldFault()
	{
		// Fields roll for failure: shield 21 at 10 percent, shield 22 at 15 percent unless faction
		// 1 holds policy 27, and shield 23 at 15 percent. Each failure adds a three-tick effect.
		if(Shield != null && Shield.id == 21)
		{
			if(UnityEngine.Random.Range(0, 100) < 10)
			{
				AddEffect(new TroopEffect(8, 3));
				yield return StartCoroutine(TextAnim(1660));
			}
		}
		else if(Shield != null && Shield.id == 22)
		{
			//* THFF
			if(Faction != 1 || Informations.Instance.GetFaction(Faction).policyStatus[27].learned != 2)
			{
				if(UnityEngine.Random.Range(0, 100) < 15)
				{
					AddEffect(new TroopEffect(9, 3));
					yield return StartCoroutine(TextAnim(1661));
				}
			}
		}
		else if(Shield != null && Shield.id == 23)
		{
			if(UnityEngine.Random.Range(0, 100) < 15)
			{
				AddEffect(new TroopEffect(10, 3));
				yield return StartCoroutine(TextAnim(1662));
			}
		}
	}

	//* 检测故障
	private IEnumerator CheckThrusterFail()
	{
		//* 无机体 && 不战舰 && 3%
		if(!unit.Organism && unit.Type != 5 && UnityEngine.Random.Range(0, 100) < 3)
		{
			// Non-organic units other than type 5 get effect 4 on a 3 percent roll.
			AddEffect(new TroopEffect(4, 3));//* 推进器故障
			yield return StartCoroutine(TextAnim(1656));
		}
	}

	//* 检测引火可能性
	private IEnumerator CheckOnFire()
	{
		// Any unit gets effect 1 on a 3 percent roll.
		if(UnityEngine.Random.Range(0, 100) < 3)
		{
			AddEffect(new TroopEffect(1, 3));//* 引火
			yield return StartCoroutine(TextAnim(1653));
		}
	}

	//* 检测失能可能性
	private IEnumerator CheckCripple()
	{
		//* 生物 && 3%
		if(unit.Organism && UnityEngine.Random.Range(0, 100) < 3)
		{
			// Organic units only: effect 12 on a 3 percent roll.
			AddEffect(new TroopEffect(12, 3));
			yield return StartCoroutine(TextAnim(1664));
		}
	}

	//*被核打到
	public IEnumerator BeNucleared(Troop attack)
	{
		// Runs on the victim, and attack may be this same troop. Stealth breaks first. Damage
		// comes from the attacker's second weapon when its ability is 3 or 5, otherwise from the
		// first, and morale drops by nuclearHitMorale unless faction 15 holds policy 0. Exp goes
		// to the attacker only while it is still on the board, and it is settled before the
		// victim's death or retreat animation.
		if(EffectListContain(15))//* herit 判定已潜伏状态及伏击判定后
		{
			yield return StartCoroutine(RemoveDive());
		}

		//* 结果分析
		int newExp = 0;
		int beginPower = currentPower;
		int beginMorale = currentMorale;
		
		//* 核弹使用判定
		Weapon weapon = attack.Weapons[0];
		if(attack.Weapons[1] != null)
		{
			if(attack.Weapons[1].ability.id == 3 || attack.Weapons[1].ability.id == 5)
			{
				weapon = attack.Weapons[1];
			}
		}
		int damage = attack.GetDamage(this, weapon, null, false, false, -1);
		
		currentPower -= damage;
		if(currentPower < 0)
		{
			currentPower = 0;
		}

		//* NFBS
		if(unit.Faction != 15 || Informations.Instance.GetFaction(unit.Faction).policyStatus[0].learned != 2)
		{
			currentMorale -= Informations.nuclearHitMorale;
		}

		if(currentMorale < 0)
		{
			currentMorale = 0;
		}

		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2384);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		float y = sr.transform.localPosition.y;
		switch (dir)
		{
			case Directions.West:
				sr.transform.MoveToLocal(new Vector3(0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.North:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.East:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.South:
				sr.transform.MoveToLocal(new Vector3(0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
		}
		sr.transform.MoveToLocal(new Vector3(0f, y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);

		yield return StartCoroutine(PowerMoraleAnim(beginPower, currentPower, beginMorale, currentMorale, 0));

		// Self-hits grant no damage exp and no kill record.
		if(this != attack)
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				newExp += attack.unit.GetDamageExp(damage);
			}
		}

		int deadRead = CheckDead();
		if(deadRead == 1)//* dead
		{
			if(EffectListContain(61))
			{
				// Exp is settled before effect 61 leaves the victim at 1 power.
				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}

				currentPower = 1;
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name));

				if(CheckDead() == 2)
				{
					if(unit.AblityIds.Contains(20))
					{
						yield return StartCoroutine(TextAnim(508));

						yield return StartCoroutine(CheckHitEffect(weapon, this));
					}
					else
					{
						yield return StartCoroutine(DisapearShow());
					}
				}
				else
				{
					yield return StartCoroutine(CheckHitEffect(weapon, this));
				}
			}
			else
			{
				// The kill is recorded on the attacker even if the attacker has left the board;
				// only the exp needs it present.
				if(this != attack)
				{
					attack.killTroops.Add(this);

					if(!attack.isDestory && !attack.isRetreat)
					{
						newExp += attack.unit.GetKillExp(this);
					}
				}

				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}
				yield return StartCoroutine(DeadShow());
			}
		}
		else if(deadRead == 2)//* fear
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}

			//* NG
			if(unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(TextAnim(508));

				yield return StartCoroutine(CheckHitEffect(weapon, this));
			}
			else
			{
				yield return StartCoroutine(DisapearShow());
			}
		}
		else
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}

			yield return StartCoroutine(CheckHitEffect(weapon, this));
		}
	}

	//* 被黑洞源爆击
	public IEnumerator BeBlackHole(Troop attack)
	{
		// Same flow as BeNucleared, using blackHoleHitMorale and the second weapon when its
		// ability is 4.
		if(EffectListContain(15))//* herit 判定已潜伏状态及伏击判定后
		{
			yield return StartCoroutine(RemoveDive());
		}

		
		//* 结果分析
		int newExp = 0;
		int beginPower = currentPower;
		int beginMorale = currentMorale;
		
		//* 核弹使用判定
		Weapon weapon = attack.Weapons[0];
		if(attack.Weapons[1] != null)
		{
			if(attack.Weapons[1].ability.id == 4)
			{
				weapon = attack.Weapons[1];
			}
		}
		int damage = attack.GetDamage(this, weapon, null, false, false, -1);
		
		currentPower -= damage;
		if(currentPower < 0)
		{
			currentPower = 0;
		}

		//* NFBS
		if(unit.Faction != 15 || Informations.Instance.GetFaction(unit.Faction).policyStatus[0].learned != 2)
		{
			currentMorale -= Informations.blackHoleHitMorale;
		}


		if(currentMorale < 0)
		{
			currentMorale = 0;
		}

		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2382);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		float y = sr.transform.localPosition.y;
		switch (dir)
		{
			case Directions.West:
				sr.transform.MoveToLocal(new Vector3(0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.North:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.East:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.South:
				sr.transform.MoveToLocal(new Vector3(0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
		}
		sr.transform.MoveToLocal(new Vector3(0f, y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);

		yield return StartCoroutine(PowerMoraleAnim(beginPower, currentPower, beginMorale, currentMorale, 0));

		if(this != attack)
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				newExp += attack.unit.GetDamageExp(damage);
			}
		}

		int deadRead = CheckDead();
		if(deadRead == 1)//* dead
		{
			if(EffectListContain(61))
			{
				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}

				currentPower = 1;
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name));

				if(CheckDead() == 2)
				{
					if(unit.AblityIds.Contains(20))
					{
						yield return StartCoroutine(TextAnim(508));

						yield return StartCoroutine(CheckHitEffect(weapon, this));
					}
					else
					{
						yield return StartCoroutine(DisapearShow());
					}
				}
				else
				{
					yield return StartCoroutine(CheckHitEffect(weapon, this));
				}
			}
			else
			{
				
				if(this != attack)
				{
					attack.killTroops.Add(this);

					if(!attack.isDestory && !attack.isRetreat)
					{
						newExp += attack.unit.GetKillExp(this);
					}
				}

				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}
				yield return StartCoroutine(DeadShow());
			}
		}
		else if(deadRead == 2)//* fear
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}
			
			//* NG
			if(unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(TextAnim(508));

				yield return StartCoroutine(CheckHitEffect(weapon, this));
			}
			else
			{
				yield return StartCoroutine(DisapearShow());
			}
		}
		else
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}

			yield return StartCoroutine(CheckHitEffect(weapon, this));
		}
	}

	//* 被星斗杀爆击
	public IEnumerator BeStarKiller(Troop attack)
	{
		// Same flow as BeNucleared, using StarKillerHitMorale and the second weapon when its
		// ability is 2.
		if(EffectListContain(15))//* herit 判定已潜伏状态及伏击判定后
		{
			yield return StartCoroutine(RemoveDive());
		}

		
		//* 结果分析
		int newExp = 0;
		int beginPower = currentPower;
		int beginMorale = currentMorale;
		
		//* 核弹使用判定
		Weapon weapon = attack.Weapons[0];
		if(attack.Weapons[1] != null)
		{
			if(attack.Weapons[1].ability.id == 2)
			{
				weapon = attack.Weapons[1];
			}
		}
		int damage = attack.GetDamage(this, weapon, null, false, false, -1);
		
		currentPower -= damage;
		if(currentPower < 0)
		{
			currentPower = 0;
		}

		//* NFBS
		if(unit.Faction != 15 || Informations.Instance.GetFaction(unit.Faction).policyStatus[0].learned != 2)
		{
			currentMorale -= Informations.StarKillerHitMorale;
		}


		if(currentMorale < 0)
		{
			currentMorale = 0;
		}

		effectNameText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 64f);
		effectNameText.text = LanguageCollect.Instance.GetMenuName(2362);
		effectNameText.GetComponent<RectTransform>().AnchorTo(new Vector2(0, 80f), 0.5f);
		float y = sr.transform.localPosition.y;
		switch (dir)
		{
			case Directions.West:
				sr.transform.MoveToLocal(new Vector3(0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.North:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y - 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.East:
				sr.transform.MoveToLocal(new Vector3(-0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
			case Directions.South:
				sr.transform.MoveToLocal(new Vector3(0.1f, y + 0.05f, sr.transform.localPosition.z), 0.05f);
				yield return new WaitForSeconds(0.15f);
				break;
		}
		sr.transform.MoveToLocal(new Vector3(0f, y, sr.transform.localPosition.z), 0.1f);
		yield return new WaitForSeconds(0.15f);

		yield return StartCoroutine(PowerMoraleAnim(beginPower, currentPower, beginMorale, currentMorale, 0));

		if(this != attack)
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				newExp += attack.unit.GetDamageExp(damage);
			}
		}

		int deadRead = CheckDead();
		if(deadRead == 1)//* dead
		{
			//* 如果有死后复活BUFF
			if(EffectListContain(61))
			{
				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}

				currentPower = 1;
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name));

				if(CheckDead() == 2)
				{
					if(unit.AblityIds.Contains(20))
					{
						yield return StartCoroutine(TextAnim(508));

						yield return StartCoroutine(CheckHitEffect(weapon, this));
					}
					else
					{
						yield return StartCoroutine(DisapearShow());
					}
				}
				else
				{
					yield return StartCoroutine(CheckHitEffect(weapon, this));
				}
			}
			else
			{
				if(this != attack)
				{
					attack.killTroops.Add(this);

					if(!attack.isDestory && !attack.isRetreat)
					{
						newExp += attack.unit.GetKillExp(this);
					}
				}

				if(!attack.isDestory && !attack.isRetreat)
				{
					yield return StartCoroutine(attack.CheckLevelUp(newExp));
				}
				yield return StartCoroutine(DeadShow());
			}
		}
		else if(deadRead == 2)//* fear
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}
			
			//* NG
			if(unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(TextAnim(508));

				yield return StartCoroutine(CheckHitEffect(weapon, this));
			}
			else
			{
				yield return StartCoroutine(DisapearShow());
			}
		}
		else
		{
			if(!attack.isDestory && !attack.isRetreat)
			{
				yield return StartCoroutine(attack.CheckLevelUp(newExp));
			}

			yield return StartCoroutine(CheckHitEffect(weapon, this));
		}
	}

	//* 检测带有负面效果
	public void CheckBadBuff()
	{
		// Maps bad effects to tint flags: id 1 to onFireShow, id 2 to poisonShow, and any other
		// bad effect to warningShow. This method turns flags on one at a time but clears all three
		// together, only when no bad effect remains.
		bool hasBadEffect = false;
		foreach(TroopEffect troopEffect in effectList)
		{
			if(troopEffect.effect.badEffect)
			{
				hasBadEffect = true;
				if(troopEffect.effect.id == 1)
				{
					onFireShow = true;
				}
				else if(troopEffect.effect.id == 2)
				{
					poisonShow = true;
				}
				else
				{
					warningShow = true;
				}
			}
		}

		// Unity's Object-to-bool conversion is false for a missing or destroyed material, which
		// skips the reset.
		if(!hasBadEffect && (bool)material)
		{
			poisonShow = false;
			onFireShow = false;
			warningShow = false;
			badEffectTime = 0;
			material.SetColor("_ColorRGBA_Color_1", Color.black);
		}
	}

	//* 检测是否为敌军
	public bool CheckEnemy(Troop target)
	{
		// Player and PlayerAid oppose Enemy and EnemyAid. A troop on any other side, including
		// None, treats the player sides as enemies. Side honours temptation.
		if(Side == Sides.Player || Side == Sides.PlayerAid)
		{
			if(target.Side == Sides.Enemy || target.Side == Sides.EnemyAid)
			{
				return true;
			}
		}
		else
		{
			if(target.Side == Sides.Player || target.Side == Sides.PlayerAid)
			{
				return true;
			}
		}
		return false;
	}

	//* 检测暗杀成功率
	public int GetAssassinRate(Troop target)
	{
		//NTB
		int rate = 25;
		
		//* faction policy effect
		//BITD
		if(target.Faction == 2 && Informations.Instance.GetFaction(target.Faction).policyStatus[19].learned == 2)
		{
			rate -= 10;
		}
		//XUCC
		if(Faction == 8 && Informations.Instance.GetFaction(Faction).policyStatus[29].learned == 2)
		{
			rate += 10;
		}
		//FUF
		if(Faction == 12 && Informations.Instance.GetFaction(Faction).policyStatus[29].learned == 2)
		{
			rate += 10;
		}


		//* SICT
		if(unit.Commander != null && unit.Commander.talent == 39)
		{
			rate += 10;
		}
		//技能,计略
		if(unit.Commander != null && unit.Commander.SkillsContain(44))
		{
			rate += 5;
		}
		//ISS
		if(EffectListContain(50))
		{
			rate += 20;
		}

		//BCF
		int next = 20 - target.currentPower * 20 / target.MaxPower;
		// Starting from 25 with policy, commander and effect 50 adjustments, this adds a
		// missing-power bonus of up to 20: 250 of 1000 power gives 20 - 5000 / 1000 = 15. Limit 1,
		// 3 and 5 then subtract 15, 10 and 5.
		rate += next;

		//* 耐久度
		if(target.unit.Limit == 1)
		{
			rate -= 15;
		}
		else if(target.unit.Limit == 3)
		{
			rate -= 10;
		}
		else if(target.unit.Limit == 5)
		{
			rate -= 5;
		}


		// Floored at zero with no upper cap; Assassinate's roll treats 99 or more as certain.
		if(rate < 0)
		{
			rate = 0;
		}
		return rate;
	}

	//* 检测诱惑成功率
	public int GetTemptRate(Troop target)
	{
		//* CUUT
		if(EffectListContain(52))
		{
			// Effect 52 makes the tempt certain. Otherwise the rate is a base of 30 with policy,
			// commander and low-morale bonuses.
			return 100;
		}
		
		//NTB
		int rate = 30;

		//* faction policy effect
		//CTCF
		if(Faction == 9 && Informations.Instance.GetFaction(Faction).policyStatus[23].learned == 2)
		{
			rate += 10;
		}
		//FUF
		if(Faction == 12 && Informations.Instance.GetFaction(Faction).policyStatus[27].learned == 2)
		{
			rate += 10;
		}


		//* MVCCT
		if(unit.Commander != null && unit.Commander.talent == 40)
		{
			rate += 15;
		}
		//技能,计略
		if(unit.Commander != null && unit.Commander.SkillsContain(45))
		{
			rate += 5;
		}

		//BCF
		int next = 25 - target.currentMorale * 25 / target.MaxMorale;
		// Low-morale bonus of up to 25: morale 40 of 100 gives 25 - 1000 / 100 = 15.
		rate += next;

		//* 耐久度
		if(target.unit.Limit == 1)
		{
			rate -= 15;
		}
		else if(target.unit.Limit == 3)
		{
			rate -= 10;
		}
		else if(target.unit.Limit == 5)
		{
			rate -= 5;
		}


		if(rate < 0)
		{
			rate = 0;
		}
		return rate;
	}

	//* 部队转移
	public IEnumerator TroopTransfer(Point p)
	{
		// Fades out, moves to p and restores full alpha. It moves the camera for the player
		// faction, then plays the birth effect on a visible tile.
		float srR = sr.color.r;
		float srG = sr.color.g;
		float srB = sr.color.b;
		// Converts the current RGB to bytes for the fade: 1.0 gives 255 and 0.5 gives 127.
		byte srR32 = (byte)(srR * 256-1);
		byte srG32 = (byte)(srG * 256-1);
		byte srB32 = (byte)(srB * 256-1);
		for(int i = 10;i > 0;i--)
		{
			int alpha = 25 * i;
			sr.color = new Color32(srR32, srG32, srB32, (byte)alpha);
			yield return new WaitForSeconds(0.05f);
		}

		// Tile slots are updated in the same order as the other moves, so point and the board
		// agree.
		battleCtrl.GetTile(point).troop = null;
		point = p;
		battleCtrl.GetTile(p).troop = this;
		transform.localPosition = BattleController.PointToPostion(p);

		sr.color = new Color(srR, srG, srB, 1);
		//* 如果是玩家控制位置，移动相机
		if(Faction == Controller.playFaction)
		{
			yield return StartCoroutine(battleCtrl.MoveCam(BattleController.PointToPostion(p)));
			battleCtrl.CheckFog();
		}

		if(battleCtrl.GetTile(p).discover)
		{
			yield return StartCoroutine(TroopBornShow());
		}

		CheckEnemyVisible();
	}
	
	private IEnumerator CheckHitEffect(Weapon weapon, Troop target)
	{
		// Adds the weapon's effect for three ticks, then runs the three damage rolls.
		if(weapon.Effect > 0)
		{
			target.AddEffect(new TroopEffect(weapon.Effect, 3));
			yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(weapon.Effect).name));
		}	
		
		//* 设备损坏检查
		yield return StartCoroutine(target.CheckOnFire());
		yield return StartCoroutine(target.CheckThrusterFail());
		yield return StartCoroutine(target.CheckCripple());
	}
}
