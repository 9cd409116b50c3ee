using UnityEngine;

/// <summary>
/// A state of a StateMachine: it adds its listeners on entering and removes them on leaving.
/// </summary>
public class State : MonoBehaviour
{
    public virtual void Enter()
    {
        AddListeners();
    }

    public virtual void Exit()
    {
        RemoveListeners();
    }

    protected virtual void AddListeners()
    {
    }

    protected virtual void RemoveListeners()
    {
    }
}
