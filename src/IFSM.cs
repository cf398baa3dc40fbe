/*
 * State machine contract for creating, registering, switching to and destroying IState objects.
 */
using UnityEngine;

public interface IFSM
{
	void InitStates();

	void RegisterState(IState state);

	void SwitchState(IState state);

	void DestroyStates();
}
