/*
 * One state with a settable string Id and enter, run, exit and free hooks.
 */
using UnityEngine;

public interface IState
{
	string Id
	{		
		get;set;
	}

	void EnterState();

	void RunState();

	void ExitState();

	void FreeState();
}
