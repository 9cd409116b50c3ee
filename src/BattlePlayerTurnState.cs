using UnityEngine;
using System.Collections;

/// <summary>
/// Battle state of the player's turn while no troop is selected; the menus return to it.
/// </summary>
public class BattlePlayerTurnState : BattleState
{
}
