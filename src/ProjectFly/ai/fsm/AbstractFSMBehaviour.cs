/*
 * Base component for a finite state machine on a GameObject. Awake creates the state list and
 * calls InitStates, where subclasses register their states and pick the first one. Update runs the
 * current state each frame, SwitchState exits the old state before entering the new one, and
 * OnDestroy frees every registered state.
 */
namespace ProjectFly.ai.fsm
{
	using System.Collections.Generic;
	using UnityEngine;

	public abstract class AbstractFSMBehaviour : MonoBehaviour, IFSM, IDrawableGizmos
	{
		protected IState                 currentState;
		private   List<IState>           states;
		public    bool                   enableGizmos;
		private   GUIStyle               guiStyle;

		public bool EnableGizmos
		{
			get { return this.enableGizmos; }
			set { this.enableGizmos = value; }
		}

		/// <summary> Init all current state of this FSM system </summary>
		public virtual void InitStates() { }

		/// <summary>
		/// Ids must be unique: a state whose Id equals one already registered is silently ignored.
		/// The list is created in Awake, so registration must come from InitStates or later.
		/// </summary>
		public virtual void RegisterState(IState state)
		{
			foreach (var s in this.states)
			{
				if (s.Id.Equals(state.Id))
				{
					return;
				}
			}

			this.states.Add(state);
		}

		public virtual void SwitchState(IState state)
		{
			// Switching to the current state does nothing, so neither exit nor enter runs.
			if (state == this.currentState)
			{
				return;
			}

			// The first switch has no state to exit, so only EnterState runs.
			if (this.currentState == null)
			{
				this.currentState = state;
				this.currentState.EnterState();
				return;
				

			}
			this.currentState.ExitState();
			this.currentState = state;
			this.currentState.EnterState();
		}

		/// <summary>
		/// Fired when destroy fsm
		/// </summary>
		public virtual void DestroyStates()
		{
			if (this.states == null || this.states.Count == 0)
			{
				return;
			}

			foreach (var s in this.states)
			{
				s.FreeState();
			}
		}

		public virtual void Update()
		{
			if (this.currentState != null)
			{
				this.currentState.RunState();
			}
		}
#region UNITY FUNCTION

		public virtual void Awake()
		{
			this.states    = new List<IState>();
			this.InitStates();
			this.guiStyle=new GUIStyle();
		}

		public virtual void OnDestroy()
		{
			this.DestroyStates();
		}

		public virtual void OnDrawGizmos()
		{
		}
#endregion

	}

}
