/*
 * Turns Vuforia tracking callbacks into storyboard events. One node hooks every trackable known at
 * call time and keeps a single "current target" name that only a newly found target changes.
 * Another node follows one target chosen by name and fires found or lost events. A third forwards
 * the start and update events of the Vuforia behaviour. Each node must be registered before it
 * reports anything, and it stops when unregistered or cleared.
 */
using UnityEngine;
using EzStoryboard;
using EzStoryboard.Player;
using System;
using System.Collections.Generic;
using Vuforia;

namespace EzStoryboard.Nodes.Vuforia
{
	[StoryNode("Solo Trackable Events", "Vuforia")]
	public sealed class SoloTrackableEventsNode : StoryNode
	{
		/// <summary>
		/// Fires only when the name actually changes, so repeated found callbacks for the same
		/// target send OnCurrentChanged once.
		/// </summary>
		void ChangeTrackable(string name){
			if (trackableName.GenericValue != name) {
				trackableName.GenericValue = name;
				OnCurrentChanged.Send ();
			}
		}
		[NodeMember("Register",true)] public void Register () {
			// A snapshot taken at call time; trackables that appear later get no handler until
			// Register runs again.
			var trackableBehaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
			var name = "";
			foreach (var trackable in trackableBehaviours) {
				var th = new TrackableHandler ();
				// Handlers are kept so that Unregister can detach exactly the ones this node
				// attached.
				this.list.Add (th);
				th.trackableBehaviour = trackable;
				th.changeTrackable = ChangeTrackable;
				th.trackableName = trackable.TrackableName;
				trackable.RegisterTrackableEventHandler (th);

				// When several targets are already visible, the last one enumerated becomes
				// current.
				if (trackable.CurrentStatus == TrackableBehaviour.Status.DETECTED ||
				    trackable.CurrentStatus == TrackableBehaviour.Status.TRACKED ||
				    trackable.CurrentStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
					name = trackable.TrackableName;
				}
			}
			// With nothing visible the current name is left as it was, and no event fires.
			if (name != "")
				ChangeTrackable (name);
		}

		[NodeMember("Unregister",true)] public void Unregister () {
			foreach (var item in this.list) {
				item.trackableBehaviour.UnregisterTrackableEventHandler (item);
			}
			this.list.Clear ();
			// Resetting to empty fires OnCurrentChanged only if a target was current.
			ChangeTrackable ("");
		}

		List<TrackableHandler> list = new List<TrackableHandler>();

		private class TrackableHandler : ITrackableEventHandler
		{
			public string trackableName = "";
			public Action<string> changeTrackable;
			public TrackableBehaviour trackableBehaviour;

			//Vuforia
			public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
				if (newStatus == TrackableBehaviour.Status.DETECTED ||
				    newStatus == TrackableBehaviour.Status.TRACKED ||
				    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
					OnTrackingFound ();
				} else {
					OnTrackingLost ();
				}
			}
			void OnTrackingFound () {
				if (changeTrackable != null) {
					changeTrackable (trackableName);
				}
			}
			/// <summary>
			/// Losing a target leaves the current name alone. Example: A found → "A"; A lost →
			/// still "A"; B found → "B".
			/// </summary>
			void OnTrackingLost () {
			}
		}

		[NodeMember("OnCurrentChanged", true)] public NodeEvent
			OnCurrentChanged = new NodeEvent ();
		[NodeMember("CurrentTrackableName", true)] public NodeResource<string>
			trackableName = new NodeResource<string> ("");
	}

	[StoryNode("Trackable Events", "Vuforia")]
	public sealed class TrackableEventsNode : StoryNode, ITrackableEventHandler
	{
		TrackableBehaviour trackable;
		//Vuforia
		public void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
			// Any status other than these three, including a target that goes out of view, counts
			// as lost.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
			    newStatus == TrackableBehaviour.Status.TRACKED ||
			    newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
				onTrackingFound.Send ();
			} else {
				onTrackingLost.Send ();
			}
		}
		[NodeMember("Get Trackable",true)] public void GetTrackable () {
			if (trackable != null) {
				// Detaches from the previous target first, so the node follows one target at a
				// time.
				trackable.UnregisterTrackableEventHandler (this);
			}

			var trackableBehaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
			foreach (var item in trackableBehaviours) {
				// The first exact name match wins. If nothing matches, the node stays detached and
				// TrackableGameObject keeps its old value.
				if (item.TrackableName == trackableName.GenericValue) {
					trackable = item;
					trackableGameObject.GenericValue = item.gameObject;
					item.RegisterTrackableEventHandler (this);
					return;
				}
			}
		}

		[NodeMember("Clear", false)] public void Clear()
		{
			// Name and object are reset only if a target was found earlier.
			if (trackable != null) {
				trackable.UnregisterTrackableEventHandler (this);
				trackableName.GenericValue = "";
				trackableGameObject.GenericValue = null;
			}

		}

		[NodeMember("OnTrackingFound", true)] public NodeEvent
			onTrackingFound = new NodeEvent ();
		[NodeMember("OnTrackingLost", true)] public NodeEvent
			onTrackingLost = new NodeEvent ();
		[NodeMember("TrackableName", true)] public NodeProperty<string>
			trackableName = new NodeProperty<string> ("");
		[NodeMember("TrackableGameObject", false)] public NodeResource<GameObject>
			trackableGameObject = new NodeResource<GameObject> (null);
	}

	[StoryNode("VuforiaBehaviour Events","Vuforia")]
	public sealed class VuforiaBehaviourEventsNode : StoryNode
	{
		[NodeMember("Register",true)]   public void Register () {
			// OnInitialized and OnStarted both hook StartEvent, so one start sends both events, in
			// that order. Calling Register twice subscribes twice; each Unregister removes one
			// subscription of each.
			VuforiaBehaviour.Instance.StartEvent += OnInitialized;
			VuforiaBehaviour.Instance.StartEvent += OnStarted;
			VuforiaBehaviour.Instance.UpdateEvent += OnTrackablesUpdated;
		}

		[NodeMember("Unregister",true)] public void Unregister () {
			VuforiaBehaviour.Instance.StartEvent -= OnInitialized;
			VuforiaBehaviour.Instance.StartEvent -= OnStarted;
			VuforiaBehaviour.Instance.UpdateEvent -= OnTrackablesUpdated;
		}

		void OnInitialized () {
			onInitialized.Send ();
		}

		void OnStarted () {
			onStarted.Send ();
		}

		void OnTrackablesUpdated () {
			onTrackablesUpdated.Send ();
		}

		[NodeMember("OnInitialized",true)]       public NodeEvent onInitialized  = new NodeEvent ();
		[NodeMember("OnStarted",true)]        public NodeEvent onStarted      = new NodeEvent ();
		[NodeMember("OnTrackablesUpdated",true)] public NodeEvent onTrackablesUpdated = new NodeEvent ();
	}

}
