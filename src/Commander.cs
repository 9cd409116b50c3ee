/*
 * Holds a commander's stats, nine skill slots, experience and star rank; each star's threshold
 * comes from StarExpTable. GetCommanderExp scales gained experience by bonuses that depend on the
 * owning faction. That faction is found by scanning active factions' fleets for this commander's
 * id. CommanderLevelUp raises the star once exp reaches the threshold, draws three new skills into
 * a report and grows military and administer. AIGetLevelUp skips the exp check, writes one skill
 * straight into an empty slot, and uses the same skill-pool and stat-growth rules.
 */
using System.Collections.Generic;
using UnityEngine;

public class Commander
{
	public int id;
	public int name;
	public int info;
	public int species;
	public int personality;
	public int needPrestige;
	public int military;
	public int administer;
	public int talent;
	public int tactics;
	public int levelUpType;
	public int flagShip;
	public int mostFaveourUnit;
	public int[] skills = new int[9];//0:未习得
	public int[] favourUnits = new int[9];
	public bool busying = false;
	public int exp = 0;
	public int star = 1;
	/// <summary>
	/// StarExpTable[star] is the total exp needed to leave that star; at star 2, exp must reach
	/// 200.
	/// </summary>
	public int[] StarExpTable = new int[] { 0, 50, 200, 550, 1000, 1600, 2200, 3000, 4000, 5000 };
	public int NextExp
	{ 
		get{
			int res = 0;
			if (star < 10)
			{
				// Remaining exp, clamped at 0: at star 3 with exp 400 this gives 550-400=150. At
				// star 10 it stays 0.
				res = StarExpTable[star] - exp;
				if (res < 0)
					res = 0;
			}
			return res;
		}
	}

	public int PersonalityDValue(int commanderId)
	{
		int p = Informations.Instance.GetCommander(commanderId).personality;
		// Personality distance wraps at 100: personalities 10 and 90 differ by 80, which folds to
		// 20.
		int dv = Mathf.Abs(personality - p);
		if (dv > 50)
			dv = 100 - dv;
		return dv;
	}

	public void GetCommanderExp(int add)
	{
		// This local shadows the field, so the stored total is updated through this.exp.
		int exp = add;
		double ratio = 1;

		//领袖：神圣饲养族 神圣主义政策
		if(FactionId == 6 && Informations.Instance.GetFaction(6).policyStatus[10].learned == 2)
		{
			// Bonuses add to one ratio rather than multiply: skill 7 plus two feature-24 planets
			// gives 1.4, so 50 exp adds 70.
			ratio += 0.15;
		}
		//领袖：元物质使徒团 启示政策
		if(FactionId == 15 && Informations.Instance.GetFaction(15).policyStatus[4].learned == 2)
		{
			ratio += 0.2;
		}
		//技能：快速学习
		if (SkillsContain(7))
		{
			ratio += 0.2;
		}
		//行星设施：指挥中心
		foreach (var pid in Informations.Instance.GetFaction(FactionId).planets)
		{
			if (Informations.Instance.GetPlanet(pid).feature == 24)
			{
				ratio += 0.1;
			}
		}

		this.exp += (int)(exp * ratio);
	}

	/// <summary>
	/// Scans from the highest faction index down to 1, skipping index 0. Returns the first active
	/// faction with a fleet led by this commander, or 0 if none. The break only leaves the fleet
	/// loop, hence the outer check.
	/// </summary>
	int FactionId
	{
		get
		{
			int res = 0;
			for (int j = Informations.factionNum - 1; j > 0; j--)
			{
				Faction f = Informations.Instance.GetFaction(j);
				if (f.active == 1 && f.fleets.Count > 0)
				{
					foreach (Fleet fleet in f.fleets)
					{
						if (fleet.commander == id)
						{
							res = j;
							break;
						}
					}
				}
				if (res > 0)
					break;
			}
			return res;
		}
	}

	public void AIGetLevelUp()
	{
		star++;
		List<int> rand = new List<int>();
		List<int> intRand = new List<int>();
		List<int> extRand = new List<int>();
		for (int i = 1; i <= Informations.commanderSkillNum; ++i)
		{
			if (!Informations.Instance.GetCommanderSkill(i).interior)
			{
				// Skills 44 and 45 join the pools only for factions 8 or 12 and 9 or 12
				// respectively.
				if (i == 44)
				{
					if (FactionId == 8 || FactionId == 12)
					{
						extRand.Add(i);
						rand.Add(i);
					}
				}
				else if (i == 45)
				{
					if (FactionId == 9 || FactionId == 12)
					{
						extRand.Add(i);
						rand.Add(i);
					}
				}
				else
				{
					extRand.Add(i);
					rand.Add(i);
				}
			}
			else
			{
				intRand.Add(i);
				rand.Add(i);
			}
		}

		// Owned skills are dropped from the pools as the loop walks. The first empty slot gets a
		// random pick from the non-interior pool (type 1), the interior pool (type 2) or either,
		// then the loop ends. With nine full slots, no skill is added.
		for (int i = 0; i < 9; ++i)
		{
			if (skills[i] > 0)
			{
				rand.Remove(skills[i]);
				if (extRand.Contains(skills[i]))
					extRand.Remove(skills[i]);
				else if(intRand.Contains(skills[i]))
					intRand.Remove(skills[i]);
			}
			else
			{
				if (levelUpType == 1)
				{
					skills[i] = extRand[Random.Range(0, extRand.Count)];
				}
				else if (levelUpType == 2)
				{
					skills[i] = intRand[Random.Range(0, intRand.Count)];
				}
				else
				{
					skills[i] = rand[Random.Range(0, rand.Count)];
				}
				break;
			}
		}
		// Growth is a random bonus below stat/15 plus a fixed amount per levelUpType: military 45
		// gives 0 to 2, plus 3 for type 1.
		int dMilitary = Random.Range(0, Mathf.RoundToInt(military / 15));
		int dAdminister = Random.Range(0, Mathf.RoundToInt(administer / 15));
		switch (levelUpType)
		{
			case 1:
				dMilitary += 3;
				++dAdminister;
				break;
			case 2:
				++dMilitary;
				dAdminister += 3;
				break;
			case 3:
				dMilitary += 2;
				dAdminister += 2;
				break;
			case 4:
				dMilitary += 4;
				dAdminister += 4;
				break;
		}
		military += dMilitary;
		administer += dAdminister;
	}

	public CommanderLevelUpReport CommanderLevelUp()
	{
		// Only one star is gained per call, so a large exp surplus needs repeated calls; null
		// means no level-up is due.
		if (star < 10 && exp >= StarExpTable[star])
		{
			star++;
			List<int> rand = new List<int>();
			List<int> intRand = new List<int>();
			for (int i = 1; i <= Informations.commanderSkillNum; ++i)
			{
				if (!Informations.Instance.GetCommanderSkill(i).interior)
				{
					if (i == 44)
					{
						if (FactionId == 8 || FactionId == 12)
						{
							rand.Add(i);
						}
					}
					else if (i == 45)
					{
						if (FactionId == 9 || FactionId == 12)
						{
							rand.Add(i);
						}
					}
					else
					{
						rand.Add(i);
					}
				}
				else
				{
					intRand.Add(i);
				}
			}

			for (int i = 0; i < 9; ++i)
			{
				if (skills[i] > 0)
				{
					if (rand.Contains(skills[i]))
						rand.Remove(skills[i]);
					else if(intRand.Contains(skills[i]))
						intRand.Remove(skills[i]);
				}
			}
			// Slot 0 is non-interior, slot 1 is interior for type 2 and non-interior otherwise,
			// slot 2 is interior. Each pick is removed from its pool, so the three differ.
			int[] newSkills = new int[3];
			int index = Random.Range(0, rand.Count);
			newSkills[0] = rand[index];
			rand.RemoveAt(index);
			if (levelUpType == 2)
			{
				index = Random.Range(0, intRand.Count);
				newSkills[1] = intRand[index];
				intRand.RemoveAt(index);
			}
			else
			{
				index = Random.Range(0, rand.Count);
				newSkills[1] = rand[index];
				rand.RemoveAt(index);
			}
			index = Random.Range(0, intRand.Count);
			newSkills[2] = intRand[index];
			intRand.RemoveAt(index);

			// The report records stats from before the growth applied below.
			CommanderLevelUpReport report = new CommanderLevelUpReport() { commanderId = id, oldMilitary = military, oldAdminister = administer, newSkills=newSkills };
			int dMilitary = Random.Range(0, Mathf.RoundToInt(military / 15));
			int dAdminister = Random.Range(0, Mathf.RoundToInt(administer / 15));
			switch (levelUpType)
			{
				case 1:
					dMilitary += 3;
					++dAdminister;
					break;
				case 2:
					++dMilitary;
					dAdminister += 3;
					break;
				case 3:
					dMilitary += 2;
					dAdminister += 2;
					break;
				case 4:
					dMilitary += 4;
					dAdminister += 4;
					break;
			}
			military += dMilitary;
			administer += dAdminister;
			return report;
		}
		else
			return null;
	}

	/// <summary>
	/// Empty slots hold 0, so SkillsContain(0) is true while any slot is empty.
	/// </summary>
	public bool SkillsContain(int skill)
	{
		bool res = false;
		for(int i = 0; i < 9; ++i)
		{
			if(skills[i] == skill)
			{
				return true;
			}
		}
		return res;
	}
}

public class CommanderLevelUpReport
{
	public int commanderId;
	public int oldMilitary;
	public int oldAdminister;
	public int[] newSkills;
}
