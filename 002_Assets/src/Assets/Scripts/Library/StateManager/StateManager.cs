/*
 * Holds one current BaseState and swaps it out. The old state is told it is exiting, the new one
 * gets this manager and is told it is entering, then a static event reports the pair. Overloads
 * build the new state from a type or a prefab as a child of this object. The Tidy variants destroy
 * the previous state's GameObject.
 */
using UnityEngine;

[AddComponentMenu("Melrera/State/Manager")]
public class StateManager : MonoBehaviour
{
	public delegate void StateChanged(BaseState previous, BaseState next);
	/// <summary>
	/// The event is static, so subscribers hear the switches made by every manager.
	/// </summary>
	public static event StateChanged OnStateChanged;
	
	public BaseState current;
	
	public void Start()
	{
		// current must be assigned before Start runs.
		current.manager = this;
		current.OnEnterState();
	}
	
	/// <summary>
	/// Switch State takes no responsibility over the prefabs instantiated, and expects that you will handle
	/// the lifetime of your old instance.
	/// </summary>
	public BaseState SwitchState(BaseState newState)
	{
		BaseState previous = current;
		current.OnExitState();
		current = newState;
		current.manager = this;
		current.OnEnterState();
		
		if (OnStateChanged != null)
		{
			OnStateChanged(previous, current);
		}
		
		return previous;
	}
	
	public void SwitchStateAndTidy(BaseState newState)
	{
		GameObject oldState = SwitchState(newState).gameObject;
		Destroy(oldState);
	}
	
	public BaseState SwitchState<T>() where T : BaseState
	{
		GameObject newState = new GameObject(typeof(T).Name);
		newState.transform.parent = transform;
		return SwitchState(newState.AddComponent<T>());
	}
	
	public void SwitchStateAndTidy<T>() where T : BaseState
	{
		GameObject newState = new GameObject(typeof(T).Name);
		newState.transform.parent = transform;
		SwitchStateAndTidy(newState.AddComponent<T>());
	}
	
	public BaseState SwitchState(GameObject prefab)
	{
		GameObject iPrefab = Instantiate(prefab) as GameObject;
		iPrefab.transform.parent = transform;
		return SwitchState(iPrefab.GetComponent<BaseState>());
	}
	
	public void SwitchStateAndTidy(GameObject prefab)
	{
		GameObject oldState = SwitchState(prefab).gameObject;
		Destroy(oldState);
	}
}
