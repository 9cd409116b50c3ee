using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Holds fleets sent to help during the enemy's monthly turn; starts empty.
	/// </summary>
	private List<Fleet> aidFleets = new List<Fleet>();

	/// <summary>
	/// Settles a trade that random event 4 set up with the player once its month is due
	/// (tradeLog: 0 the kind, 1 the goods, 2 the outcome, 3 the due month, 4 the player's planet).
	/// The goods come back worth half, one and a half or two and a half times the gold event 4 paid
	/// for them (outcome 1, 2, 3), half as much again after a two-month voyage (kind 2). While the
	/// player still holds the planet the goods went through, the player takes a tenth of that as
	/// duty, counted in eventGold. The log is then cleared, so event 4 can come again.
	/// Text ids: 3033 + goods (1 to 7) the goods' name, 3040 + outcome the report.
	/// </summary>
	private IEnumerator CheckTradeResult(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		int[] tradeLog = faction.tradeLog;
		// The same price as event 4 charged: 2000, 3000, 4000 or 5000 by the goods id.
		int cost = 2000 + (tradeLog[1] - 1) / 2 * 1000;
		int income = cost * (2 * tradeLog[2] - 1) * (tradeLog[0] + 1) / 4;
		faction.gold += income;
		faction.tradeLog = new int[5];

		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		Planet planet = Informations.Instance.GetPlanet(tradeLog[4]);
		int duty = 0;
		if (planet.faction == Controller.playFaction)
		{
			duty = income / 10;
			player.gold += duty;
			Informations.Instance.eventGold += duty;
			owner.upUICtrl.ShowResource();
		}
		string word = LanguageCollect.Instance.GetMenuName(3040 + tradeLog[2], LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(3033 + tradeLog[1]), income.ToString(), LanguageCollect.Instance.GetMenuName(planet.name), duty.ToString());
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), word, null, true));
	}
}
