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
	/// </summary>
	private IEnumerator CheckTradeResult(int factionId)
	{
		throw new System.NotImplementedException();
	}
}
