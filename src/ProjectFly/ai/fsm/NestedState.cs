/*
 * A BaseState that also holds a child state in SubState.
 */
using ProjectFly.ai.fsm;
using UnityEngine;

namespace ProjectFly.ai.fsm
{
	public class NestedState : BaseState
	{
		public NestedState(string id)
			: base(id)
		{

		}

		public NestedState SubState { get; set; }

	}

}
