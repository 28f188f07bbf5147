/*
 * Holds the current battle state. Each switch stores the new state and then runs its Start as a
 * coroutine on this component.
 */
using UnityEngine;

public abstract class StateManager : MonoBehaviour
{
    protected State currentState;

    public void SetState(State state)
    {
        currentState = state;
        StartCoroutine(currentState.Start());
    }

    public State GetState()
    {
        return currentState;
    }
}
