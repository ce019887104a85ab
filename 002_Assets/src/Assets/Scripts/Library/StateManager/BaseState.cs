/*
 * Base for states that a StateManager enters, exits and assigns itself to.
 */
using UnityEngine;

public abstract class BaseState : MonoBehaviour
{
	[HideInInspector]
	public StateManager manager;

	public abstract void OnEnterState();
	public abstract void OnExitState();
}
