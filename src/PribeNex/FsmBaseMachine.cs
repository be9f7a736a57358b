/*
 * Keeps a set of states keyed by stateID and switches between them, calling the old state's exit
 * hook before the new state's enter hook. States must be added with AddState before RunFSM picks
 * the first. DoTransition then moves along transitions that the current state holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PribeNex
{

    public class FsmBaseMachine<T> where T : FsmBaseState
    {
        #region Properties
        public T CurrentState { get { return _currentState; } }  
        #endregion

        #region Fields
        /// <summary>
        /// Corresponding to the current running state
        /// </summary>
        private T _currentState;

        /// <summary>
        /// T - state who we got from generic parametr
        /// string id for name state
        /// </summary>
        private Dictionary<string, T> _states;
        #endregion

        #region Constructors
        public FsmBaseMachine()
        {
            _states = new Dictionary<string, T>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// A duplicate ID is rejected with an error. InitState replaces the state's transition
        /// list, so add transitions only after this call, or they are lost.
        /// </summary>
        public void AddState(T state)
        {
            if (_states.ContainsKey(state.stateID))
            {
                Debug.LogError(string.Format("State {0} exists", state.stateID));
                return;
            }
            state.InitState(state.stateID);
            _states.Add(state.stateID, state);
        }

        public void RunFSM(T state)
        {
            ChangeState(state);
        }

        /// <summary>
        /// Needs RunFSM to have set a current state. An unknown ID leaves the current state
        /// unchanged, and GetTransition has already logged the error.
        /// </summary>
        public void DoTransition(string transitionID)
        {

            FsmTransition transition = _currentState.GetTransition(transitionID);
            if (transition != null)
            {
                ChangeState(transition.TatgetState as T);
            }
        }

        /// <summary>
        /// The exit hook gets the new ID and the enter hook gets the old one, or an empty string on
        /// the first run. A transition to the current state exits it and enters it again.
        /// </summary>
        void ChangeState(T state)
        {
            if (!_states.ContainsValue(state))
            {
                Debug.LogError(string.Format("State {0} doesn't exist", state.stateID));
                return;
            }
            string fromState = "";
            if (_currentState != null)
            {
                fromState = _currentState.stateID;
                _currentState.isActive = false;
                _currentState.OnExitState(state.stateID);
            }

            _currentState = state;
            _currentState.isActive = true;
            _currentState.OnEnterState(fromState);
        } 
        #endregion
    }
}
