using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Holds fleets sent to help during the enemy's monthly turn; starts empty.
	/// </summary>
	private List<Fleet> aidFleets = new List<Fleet>();
}
