/*
 * A state that must be built with an id, because its parameterless constructor is private.
 */
using UnityEngine;

namespace ProjectFly.ai.fsm
{
    public class BaseState : AbstractState
    {
        private BaseState()
        {

        }

        public BaseState(string id)
        {


            this.Id = id;
        }

    }

}
