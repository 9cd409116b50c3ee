/// <summary>
/// Base for the strategy map states. In Awake it takes the StrategyController on the same
/// GameObject as owner, which the subclasses use for all UI and game access.
/// </summary>
public class StrategyState : State
{
    protected StrategyController owner;
    protected virtual void Awake()
    {
        this.owner = base.GetComponent<StrategyController>();
    }
}
