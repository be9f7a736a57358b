/*
 * Shows how to wire the machine. Awake registers two states from this GameObject and links them
 * both ways, Start enters state A, and PerformTransition passes an enum name on as the transition
 * ID.
 */
using UnityEngine;

namespace PribeNex
{

    public class Sample_FSMMachine : MonoBehaviour
    {
        #region Fields
        FsmBaseMachine<FsmBaseState> _fsm;
        Sample_SFMState_A _state_A;
        Sample_FSMState_B _state_B; 
        #endregion

        #region Unity
        private void Awake()
        {
            _fsm = new FsmBaseMachine<FsmBaseState>();
            
            _state_A = GetComponent<Sample_SFMState_A>();
            _state_B = GetComponent<Sample_FSMState_B>();

            _fsm.AddState(_state_A);
            _fsm.AddState(_state_B);

            // Transitions come after AddState because AddState reinitializes each state's
            // transition list.
            _state_A.AddTransition(new FsmTransition(Sample_FSM_Transition.ToB.ToString(), _state_B));
            _state_B.AddTransition(new FsmTransition(Sample_FSM_Transition.ToA.ToString(), _state_A));
        }

        private void Start()
        {
            _fsm.RunFSM(_state_A);
        }
        #endregion

        public void PerformTransition(Sample_FSM_Transition transition)
        {
            // Asking for ToA while in A logs an error and stays put, since A holds only ToB.
            _fsm.DoTransition(transition.ToString()); 
        }
        
    }

    public enum Sample_FSM_Transition
    {
        ToA,
        ToB,
    }
}
