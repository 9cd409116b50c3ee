using UnityEngine;

/// <summary>
/// Holds the current State; ChangeState reuses or adds the state component on the same object,
/// exits the old state and enters the new one.
/// </summary>
public class StateMachine : MonoBehaviour
{
    protected State _currentState;

    public virtual State CurrentState
    {
        get { return _currentState; }
        set { Transition(value); }
    }

    public virtual T GetState<T>() where T : State
    {
        T target = GetComponent<T>();
        if (target == null)
        {
            target = gameObject.AddComponent<T>();
        }
        return target;
    }

    public virtual void ChangeState<T>() where T : State
    {
        CurrentState = GetState<T>();
    }

    protected virtual void Transition(State value)
    {
        if (_currentState == value)
        {
            return;
        }
        if (_currentState != null)
        {
            _currentState.Exit();
        }
        _currentState = value;
        if (_currentState != null)
        {
            _currentState.Enter();
        }
    }
}
