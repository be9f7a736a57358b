/*
 * An immutable pair of a transition ID and the state it leads to; the private setters fix both at
 * construction.
 */
using UnityEngine;

namespace PribeNex
{
    /// <summary>
    /// ID for transition
    /// Target state when we do or get this transfer
    /// </summary>

    public sealed class FsmTransition
    {
        public string ID { get; private set; }
        public FsmBaseState TatgetState { get; private set; }

        public FsmTransition(string id, FsmBaseState tatgetState)
        {
            ID = id;
            TatgetState = tatgetState;
        }
    }
}
