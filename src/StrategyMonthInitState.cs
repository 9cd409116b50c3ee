using UnityEngine;
using System.Collections;

public class StrategyMonthInitState : StrategyState
{
}
