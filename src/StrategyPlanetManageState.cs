using UnityEngine;
using System.Collections;

public class StrategyPlanetManageState : StrategyState
{
}
