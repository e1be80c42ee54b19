/*
 * Base class for one state of the machine, holding a map from transition IDs to target state IDs.
 * States are filled with AddTransition and queried by the owning machine through GetOutputState.
 * The enter, leave and copy hooks are empty by default and are called by the machine during a
 * switch. Zero is reserved on both sides of the map to mean no transition or no state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaZa
{
    /// <summary>
    /// FSM State base.
    /// </summary>
    public abstract class FSMStateBase
    {
        /// <summary>
        /// Keyed by transition ID, so each transition leads to exactly one target state.
        /// </summary>
        protected Dictionary<ushort, ushort> map = new Dictionary<ushort, ushort>();
        protected ushort stateID;
        public ushort ID
        {
            get { return stateID; }
        }

        public abstract void Reason();
        public abstract void Act();

        public void AddTransition(ushort transid, ushort stateid)
        {
            // Zero is rejected because GetOutputState returns zero to mean no mapping.
            if (transid == 0)
            {
                Debug.LogError("FSMState ERROR: NullTransition is not allowed for a real transition");
                return;
            }
            if (stateid == 0)
            {
                Debug.LogError("FSMState ERROR: NullStateID is not allowed for a real ID");
                return;
            }
            // An existing transition is kept and the new target is dropped rather than
            // overwritten.
            if (map.ContainsKey(transid))
            {
                Debug.LogError("FSMState ERROR: State " + stateID + " already has transition " + transid +
                                "Impossible to assign to another state");
                return;
            }

            map.Add(transid, stateid);
        }

        // For ids given as enums (StateID, ApplicationTranID, ...).
        public void AddTransition(System.IConvertible transid, System.IConvertible stateid)
        {
            AddTransition(transid.ToUInt16(null), stateid.ToUInt16(null));
        }

        public void DeleteTransition(ushort transid)
        {
            if (transid == 0)
            {
                Debug.LogError("FSMState ERROR: NullTransition is not allowed");
                return;
            }
            if (map.ContainsKey(transid))
            {
                map.Remove(transid);
                return;
            }
            Debug.LogError("FSMState ERROR: Transition " + transid + " passed to " + stateID + " was not on the state's transition list");
        }

        /// <summary>
        /// This method returns the new state the FSM should be if
        /// this state receives a transition 
        /// </summary>
        /// <returns>The output state.</returns>
        /// <param name="transid">Trans.</param>
        public ushort GetOutputState(ushort transid)
        {
            // Returns zero for any unknown transition, which the machine reads as no target.
            if (map.ContainsKey(transid))
            {
                return map[transid];
            }
            return 0;
        }
        public StateID getMessageID()
        {
            // Integer division rounds the ID down to the start of its block of FSMSpan before the
            // cast, e.g. 123 / 50 = 2, then 2 * 50 = 100.
            return (StateID) ((stateID / FSMDef.FSMSpan)*FSMDef.FSMSpan);
        }
        /// <summary>
        /// Called when state is entered.
        /// </summary>
        public virtual void DoEnter()
        {
        }


        /// <summary>
        /// Called when state is exited.
        /// </summary>
        public virtual void DoBeforeLeaving()
        {
        }

        /// <summary>
        /// copy some data from preState to new State
        /// </summary>
        /// <param name="state">last FSM State</param>
        public virtual void CopyStateData(FSMStateBase state)
        {

        }
    }
}
