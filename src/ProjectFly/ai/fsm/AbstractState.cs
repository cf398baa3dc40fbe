/*
 * A state whose enter, run and exit steps each call an optional delegate and do nothing when it is
 * unset. FreeState clears all three delegates so the state no longer holds its callbacks.
 */
namespace ProjectFly.ai.fsm
{

	public class AbstractState : IState
	{
		/// <summary>
		/// The owner sets this after construction, as TestBossAI does.
		/// </summary>
		public SimpleGameDelegate OnEnterState;
										   
		public SimpleGameDelegate OnDuringState;
										   
		public SimpleGameDelegate OnExitState;
		private string _id;
							   
		public string Id
		{
			get { return this._id; }
			set { this._id = value; }
		}

		public virtual void EnterState()
		{
			if (this.OnEnterState != null)
			{
				this.OnEnterState();
			}
		}

		public virtual void RunState()
		{
			if (this.OnDuringState != null)
			{
				this.OnDuringState();
			}
		}

		public virtual void ExitState()
		{
			if (this.OnExitState != null)
			{
				this.OnExitState();
			}
		}

		public virtual void FreeState()
		{
			if (this.OnEnterState != null)
			{
				this.OnEnterState = null;
			}

			if (this.OnDuringState != null)
			{
				this.OnDuringState = null;
			}
			if (this.OnExitState != null)
			{
				this.OnExitState = null;
			}
		}
	}

}
