/*
 * Generic state machine over an owner that is passed to every state call. Update runs the global
 * state first, then the current one. A change calls exit on the old state before enter on the new
 * one, and null clears a slot without calling enter or exit.
 */
using System;
using UnityEngine;

public class StateMachine<Type>
{

    private Type owner;

    private AbstractActionState<Type> currentState;
    private AbstractActionState<Type> previousState;
    private AbstractActionState<Type> globalState;

    public AbstractActionState<Type> CurrentState { get { return currentState; } }

    public StateMachine(Type owner)
    {
        this.owner = owner;
    }

    public void Update()
    {
        if (globalState != null)
        {
            globalState.StateUpdate(owner);
        }
        if (currentState != null)
        {
            currentState.StateUpdate(owner);
        }
    }

    public void ChangeActionState(AbstractActionState<Type> newState = null)
    {
        if (currentState != null)
        {
            currentState.StateExit(owner);
        }
        // The state left is recorded even when it is null, and a later return then logs an error.
        previousState = currentState;
        currentState = newState;
        if (currentState != null)
        {
            currentState.StateEnter(owner);
        }
    }

    public void ChangeGlobalState(AbstractActionState<Type> newState = null)
    {
        if (globalState != null)
        {
            globalState.StateExit(owner);
        }
        globalState = newState;
        if (globalState != null)
        {
            globalState.StateEnter(owner);
        }
    }

    public void ReturnToPreviousState()
    {
        if (previousState != null)
        {
            if (currentState != null)
            {
                currentState.StateExit(owner);
            }
            currentState = previousState;
            // Clearing previous allows only one step back. The state just left is not kept, so a
            // second return logs an error until another change.
            previousState = null;
            if (currentState != null)
            {
                currentState.StateEnter(owner);
            }
        }
        else
        {
            Debug.LogError("Previous State is null");
        }
    }
}
