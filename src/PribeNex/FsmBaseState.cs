/*
 * Base MonoBehaviour for one state: it holds the state's ID, an active flag that the machine sets,
 * and its outgoing transitions, looked up by ID. Subclasses implement the enter and exit hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PribeNex
{
    public abstract class FsmBaseState : MonoBehaviour
    {
        #region Fields
        [Header("Unique ID:")]
        public string stateID;
        [HideInInspector]
        public bool isActive;

        private List<FsmTransition> _transitions;
        #endregion

        #region Properties
        public List<FsmTransition> Transitions { get { return _transitions; } }
        #endregion

        #region Methods
        public void AddTransition(FsmTransition transition)
        {
            // A transition is refused if its ID or its target matches an existing one, so a state
            // holds at most one transition to a given target.
            if (_transitions.FirstOrDefault(o => o.ID == transition.ID || o.TatgetState == transition.TatgetState) != null)
            {
                Debug.LogError(string.Format("Transition {0}, exists", transition.ID));
                return;
            }
            _transitions.Add(transition);
        }

        /// <summary>
        /// Creates the list that AddTransition needs, dropping any earlier transitions.
        /// </summary>
        public void InitState(string stateID)
        {
            this.stateID = stateID;
            _transitions = new List<FsmTransition>();
        }

        public FsmTransition GetTransition(string transitionID)
        {
            FsmTransition result = _transitions.SingleOrDefault(o => o.ID == transitionID);
            if (result == null)
            {
                Debug.LogError(string.Format("{0}   --- {1} -->   (doesnt exist) ", stateID, transitionID));
                return null;
            }

            return result;
        }

        public abstract void OnEnterState(string fromState);
        public abstract void OnExitState(string toState);
        #endregion
    }
}
