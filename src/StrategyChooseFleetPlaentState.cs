using UnityEngine;
using System.Collections;

public class StrategyChooseFleetPlaentState : StrategyState
{
}
