/*
 * An abstract player state that adds a PlayerFsmMachine field and four hooks subclasses must
 * implement: pause, resume, update and fixed update.
 */
using UnityEngine;

namespace PribeNex
{
    public abstract class PlayerFsmState : FsmBaseState
    {
        public PlayerFsmMachine fsm;

        public abstract void OnPauseState();
        public abstract void OnResumeState();

        public abstract void OnUpdateState();
        public abstract void OnFixedUpdateState();
    }
}
