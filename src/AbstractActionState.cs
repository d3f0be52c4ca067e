/*
 * Base for states that receive enter, per-update and exit calls with a context.
 */
using UnityEngine;

public abstract class AbstractActionState<T> {

	public abstract void StateEnter( T context );
	public abstract void StateUpdate( T context );
	public abstract void StateExit( T context );
	
}
