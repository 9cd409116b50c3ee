using UnityEngine;
using System.Collections;

public class StrategyMainState : StrategyState
{
}
