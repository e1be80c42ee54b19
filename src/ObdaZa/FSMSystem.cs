/*
 * Drives a set of states, holding the current one and switching between them by transition ID.
 * States are registered with AddState, which enters the first one when the machine starts empty.
 * PerformTransition asks the current state for the target ID, finds that state in the list, and
 * runs leave, copy and enter in that order. State IDs must be unique within the list, and zero is
 * never a valid ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObdaZa
{
    /// <summary>
    /// FSM system.
    /// </summary>
    public class FSMSystem
    {
        private ushort currentStateID;
        /// <summary>
        /// Gets the current state ID.
        /// </summary>
        /// <value>当前状态.</value>
        public ushort CurrentStateID
        {
            get { return currentStateID; }
        }

        private FSMStateBase currentState;
        /// <summary>
        /// Gets the current state.
        /// </summary>
        /// <value>当前状态.</value>
        public FSMStateBase CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// Registered states, searched linearly by ID; set to null by release.
        /// </summary>
        private List<FSMStateBase> statelist;
        /// <summary>
        /// Initializes a new instance of the <see cref="ObdaZa.FSMSystem"/> class.
        /// </summary>
        public FSMSystem()
        {
            statelist = new List<FSMStateBase>();
        }

        /// <summary>
        /// Adds the state to the state map.
        /// </summary>
        /// <param name="states">States.</param>
        public void AddState(params FSMStateBase[] states)
        {
            FSMStateBase firstState = null;
            if (states == null)
            {
                Debug.LogError("FSM ERROR: Null reference is not allowed");
                return;
            }
            // The first state of the batch becomes current only when nothing was registered before
            // this call.
            if (statelist.Count == 0)
            {
                firstState = states[0];
            }
            for (ushort i = 0; i < states.Length;i++)
            {
                AddState(states[i]);
            }

            // The start state is entered only after the whole batch is in the list, so its DoEnter
            // can already rely on the others being registered.
            if (firstState != null)
            {
                currentState = firstState;
                currentStateID = firstState.ID;
                firstState.DoEnter();
            }

        }

        /// <summary>
        /// A state whose ID is already present is skipped with an error, so the first registration
        /// for an ID wins.
        /// </summary>
        private void AddState(FSMStateBase s)
        {
            // Check if this state was already added to the list
            for (int i = 0; i < statelist.Count; i++)
            {
                if (statelist[i].ID == s.ID)
                {
                    Debug.LogError("FSM ERROR: Impossible to add state " + s.ID +
                                   " because state has already been added");
                    return;
                }
            }

            statelist.Add(s);
        }

        /// <summary>
        /// Deletes the state from the list
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void DeleteState(ushort id)
        {
            // Zero is the reserved no-state ID and can never match a real state.
            if (id == 0)
            {
                Debug.LogError("FSM ERROR: NullStateID is not allowed for a real state");
                return;
            }

            // Search the List and delete the state if it's inside it
            for (int i = 0; i < statelist.Count; i++)
            {
                if (statelist[i].ID == id)
                {
                    // Only the first match is removed; removing the current state does not change
                    // currentState.
                    statelist.Remove(statelist[i]);
                    return;
                }
            }
            Debug.LogError("FSM ERROR: Impossible to delete state " + id +
                           ". It was not on the list of states");
        }

        /// <summary>
        /// This method places the FSM in a new state.
        /// </summary>
        /// <param name="transid">Trans.</param>
        public void PerformTransition(ushort transid)
        {
            if (transid == 0)
            {
                Debug.LogError("FSM ERROR: NullTransition is not allowed for a real transition");
            }

            // Check if the currentState has the transition passed as argument
            ushort id = currentState.GetOutputState(transid);
            // Zero comes back from GetOutputState when the current state has no mapping for this
            // transition, so the machine stays where it is.
            if (id == 0)
            {
                Debug.LogWarning("FSM Warning: State " + currentStateID + " does not have a target state " + " for transition " + transid);
                return;
            }

            // Update the currentStateID and currentState
            currentStateID = id;
            // The target is looked up by ID in the registered list, so the transition map holds
            // only IDs, not state objects.
            foreach (FSMStateBase targetState in statelist)
            {
                if (targetState.ID == currentStateID)
                {
                    // Do the post processing state before leaving the current one...
                    currentState.DoBeforeLeaving();
                    // The new state copies from the old one after the old has run its leave hook
                    // and before the new one is entered.
                    targetState.CopyStateData(currentState);

                    // Change the currentState to the new state
                    currentState = targetState;

                    // Do the post processing state before entering to the new one
                    currentState.DoEnter();
                    // IDs are unique, so the search can stop at the first match.
                    break;
                }
            }
        }

        /// <summary>
        /// Release FSM
        /// </summary>
        public void release()
        {
            // Once this has run the list is null, so the machine must not be used again.
            for (int i = 0; i < statelist.Count; i++)
                statelist[i] = null;
            statelist.Clear();
            statelist = null;
        }
    }
}
