using UnityEngine;
using System.Collections;

/// <summary>
/// Battle state that opens the player's turn.
/// </summary>
public class BattlePlayerTurnBeginState : BattleState
{
}
