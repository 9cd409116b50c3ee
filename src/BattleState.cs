/// <summary>
/// Base for battle states; every state finds its BattleController on the same GameObject.
/// </summary>
public class BattleState : State
{
    protected BattleController owner;

    protected virtual void Awake()
    {
        owner = GetComponent<BattleController>();
    }
}
