/*
 * An empty state for the sample machine; its enter and exit hooks do nothing.
 */
using UnityEngine;

namespace PribeNex
{
    public class Sample_SFMState_A : FsmBaseState
    {
        #region Methods
        public override void OnEnterState(string fromState){}

        public override void OnExitState(string toState){} 
        #endregion
    }
}
