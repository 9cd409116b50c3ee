using UnityEngine;
using System.Collections;

/// <summary>
/// Battle state in which the selected player troop carries out its chosen weapon or ability action.
/// </summary>
public class BattlePlayerTroopActionState : BattleState
{
}
