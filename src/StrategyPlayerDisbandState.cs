using UnityEngine;
using System.Collections;

public class StrategyPlayerDisbandState : StrategyState
{
}
