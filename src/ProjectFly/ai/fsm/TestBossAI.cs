/*
 * Sample machine with three states that each log when entered. The active state also logs on every
 * frame while it is current. InitStates registers the states and switches to not_active, so its
 * enter log appears during Awake.
 */
using ProjectFly.ai.fsm;
using UnityEngine;

namespace ProjectFly.ai.fsm
{
	public class TestBossAI : AbstractFSMBehaviour
	{
		public override void InitStates()
		{
			base.InitStates();
			var normalMove = new BaseState("not_active");
			var chaseState = new BaseState("attack");
			var nestedState = new BaseState("active");

			RegisterState(normalMove);
			RegisterState(nestedState);
			RegisterState(chaseState);

			normalMove.OnEnterState = () =>
			{
				Debug.Log("Enter not active state");
			};
			
			nestedState.OnEnterState = () =>
			{
				Debug.Log("Enter active state");
			};

			nestedState.OnDuringState = () =>
			{
				Debug.Log("During active State");
			};

			chaseState.OnEnterState = () =>
			{
				Debug.Log("Enter attack state");
			};

			this.SwitchState(normalMove);
		}
	}
}
