using UnityEngine;
using System.Collections;

/// <summary>
/// Battle state showing the troop data panel of the selected troop.
/// </summary>
public class BattleTroopDataUIState : BattleState
{
}
