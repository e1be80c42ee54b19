/*
 * Storyboard nodes that each do one small job when the editor triggers one of their methods. A
 * trigger reads values from input properties (via GenericValue), writes a result to a property or
 * resource, and then sends an output event so that nodes wired to it run next. The copy, parse,
 * join and convert nodes finish in one call. The setter and UI nodes must first cache a component
 * in a "Get" step before they can use it. The listener nodes share the static SharedEvent list,
 * joining it when the storyboard plays and leaving when it stops. The timer advances once per
 * frame through its Update callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DalvoRia;
using EzStoryboard;
using EzStoryboard.Player;
using System;
using System.Collections.Generic;

namespace EzStoryboard.Nodes
{
	[StoryNode("Set Bool Value", "Set Resource")]
	public sealed class SetBoolNode : StoryNode
	{
		[NodeMember("Set", true)] public void Set ()
		{
			// The value is written before Finished is sent, so nodes wired to Finished already
			// read the copied value.
			toValue.GenericValue = fromValue.GenericValue;
			finished.Send ();
		}
		[NodeMember("Finished", true)] public NodeEvent finished = new NodeEvent ();
		[NodeMember("From", true)] public NodeProperty<bool> fromValue = new NodeProperty<bool>(false);
		[NodeMember("To", true)] public NodeProperty<bool> toValue = new NodeProperty<bool>(false);
	}

	[StoryNode("Set Float Value", "Set Resource")]
	public sealed class SetFloatNode : StoryNode
	{
		[NodeMember("Set", true)] public void Set ()
		{
			// Same copy-then-notify order as the bool node, with both ends defaulting to 0.
			toValue.GenericValue = fromValue.GenericValue;
			finished.Send ();
		}
		[NodeMember("Finished", true)] public NodeEvent finished = new NodeEvent ();
		[NodeMember("From", true)] public NodeProperty<float> fromValue = new NodeProperty<float>(0f);
		[NodeMember("To", true)] public NodeProperty<float> toValue = new NodeProperty<float>(0f);
	}

	[StoryNode("Set Int Value", "Set Resource")]
	public sealed class SetIntNode : StoryNode
	{
		[NodeMember("Set", true)] public void Set ()
		{
			// Same copy-then-notify order, so a chain such as Set → Finished → UIText.UpdateUI
			// shows the new number.
			toValue.GenericValue = fromValue.GenericValue;
			finished.Send ();
		}
		[NodeMember("Finished", true)] public NodeEvent finished = new NodeEvent ();
		[NodeMember("From", true)] public NodeProperty<int> fromValue = new NodeProperty<int>(0);
		[NodeMember("To", true)] public NodeProperty<int> toValue = new NodeProperty<int>(0);
	}

	[StoryNode("Set String Value", "Set Resource")]
	public sealed class SetStringNode : StoryNode
	{
		[NodeMember("Set", true)] public void Set ()
		{
			// Copies only the reference; strings are immutable, so later changes to From do not
			// reach To.
			toValue.GenericValue = fromValue.GenericValue;
			finished.Send ();
		}
		[NodeMember("Finished", true)] public NodeEvent finished = new NodeEvent ();
		[NodeMember("From", true)] public NodeProperty<string> fromValue = new NodeProperty<string>("");
		[NodeMember("To", true)] public NodeProperty<string> toValue = new NodeProperty<string>("");
	}

	[StoryNode("Bool Setter", "Dynamic")]
	public sealed class BoolSetterNode : StoryNode
	{
		/// <summary>
		/// Stays null until GetSetter runs, so Set depends on GetSetter having been triggered first
		/// on an object that carries a BoolSetter.
		/// </summary>
		BoolSetter setter;
		[NodeMember("GetSetter",true)] public void GetSetter () {
			// Each call replaces the cached component, so pointing the node at another object
			// takes a new GetSetter call before Set.
			setter = gameObject.GenericValue.GetComponent<BoolSetter>();
		}
		[NodeMember("Set",true)]      public void Set () {
			// Passes the current Value at the moment Set fires; later changes to Value are not
			// forwarded until Set runs again.
			setter.Set(value.GenericValue);
		}
		[NodeMember("GameObject", true)]   public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);
		[NodeMember("Value",true)]      public NodeProperty<bool> value = new NodeProperty<bool>(false);
	}

	[StoryNode("String Setter", "Dynamic")]
	public sealed class StringSetterNode : StoryNode
	{
		/// <summary>
		/// Filled only by GetSetter; Set uses whatever component was cached last.
		/// </summary>
		StringSetter setter;
		[NodeMember("GetSetter",true)] public void GetSetter () {
			setter = gameObject.GenericValue.GetComponent<StringSetter>();
		}
		[NodeMember("Set",true)]      public void Set () {
			setter.Set(value.GenericValue);
		}
		[NodeMember("GameObject", true)]   public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);
		[NodeMember("Value",true)]      public NodeProperty<string> value = new NodeProperty<string>("*.*");
	}

	[StoryNode("Transform Setter", "Dynamic")]
	public sealed class TransformSetterNode : StoryNode
	{
		/// <summary>
		/// Cached the same way as the other setters; the "Transform" input is a GameObject whose
		/// TransformSetter component is looked up.
		/// </summary>
		TransformSetter setter;
		[NodeMember("GetSetter",true)] public void GetSetter () {
			setter = gameObject.GenericValue.GetComponent<TransformSetter>();
		}
		[NodeMember("Set",true)] public void Set () {
			setter.Set(value.GenericValue);
		}
		[NodeMember("Transform", true)]   public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);
		[NodeMember("Value",true)]  public NodeProperty<Transform> value = new NodeProperty<Transform>(null);
	}
	
	#region SharedEvent

	/// <summary>
	/// A single process-wide broadcast channel: the list is static, so every listener node in every
	/// running storyboard receives every message and filters by name itself.
	/// </summary>
	public class SharedEvent
	{
		public static List<Action<string,string>> listeners = new List<Action<string,string>> ();

		public static void SendMessage (string name, string message)
		{
			// Delivery is synchronous and follows registration order; null entries are skipped
			// rather than removed.
			foreach (var item in listeners) {
				if (item != null)
					item (name,message);
			}
		}
	}

	[StoryNode("SharedEvent Listener", "SharedEvent")]
	public sealed class SharedEventListenerNode : StoryNode, IPlayerEventHandler
	{
		Action<string,string> handler;

		/// <summary>
		/// One delegate is built once so that the same instance is added on play and removed on
		/// stop, letting Remove find the entry that Add put in.
		/// </summary>
		public void OnInitialized (EzStoryboardPlayer player)
		{
			handler = new Action<string,string> (EventHandler);
		}

		public void OnStoryboardPlay ()
		{
			// Each play adds another entry, so playing twice without a stop would make one message
			// fire OnEvent twice; List.Remove drops only the first match.
			SharedEvent.listeners.Add (handler);
		}
		public void OnStoryboardStop ()
		{
			SharedEvent.listeners.Remove (handler);
		}


		void EventHandler (string name, string msg)
		{
			// string.Equals is an exact ordinal match, so a sender using "Door" does not reach a
			// listener named "door". The message text is ignored here.
			if (name.Equals (this.name.GenericValue)) {
				onEvent.Send ();
			}
		}

		[NodeMember ("OnEvent", true)] public NodeEvent
			onEvent = new NodeEvent ();
		[NodeMember("Event Name", true)] public NodeProperty<string>
			name = new NodeProperty<string> ("default");
	}

	[StoryNode("SharedEventParameter Listener", "SharedEvent")]
	public class SharedEventListenerParameterNode : StoryNode, IPlayerEventHandler
	{
		Action<string,string> handler;

		public void OnInitialized (EzStoryboardPlayer player)
		{
			// Same single-delegate pattern as the plain listener, so play and stop add and remove
			// the same entry.
			handler = new Action<string,string> (EventHandler);
		}

		public void OnStoryboardPlay ()
		{
			SharedEvent.listeners.Add (handler);
		}
		public void OnStoryboardStop ()
		{
			SharedEvent.listeners.Remove (handler);
		}


		void EventHandler (string name, string msg)
		{
			if (name.Equals (this.name.GenericValue)) {

				// The parameter is stored before OnEvent fires, so nodes triggered by OnEvent read
				// this message, not the previous one.
				this.msg.GenericValue = msg;

				onEvent.Send ();
			}
		}

		[NodeMember ("OnEvent", true)] public NodeEvent
			onEvent = new NodeEvent ();
		[NodeMember("Event Name", true)] public NodeProperty<string>
			name = new NodeProperty<string> ("default");
		[NodeMember("Parameter", true)] public NodeResource<string>
			msg = new NodeResource<string> ("default");
	}

	[StoryNode("SharedEvent Sender", "SharedEvent")]
	public sealed class SharedEventSenderNode : StoryNode
	{
		/// <summary>
		/// Broadcasts the name with an empty message; parameter listeners with a matching name
		/// still fire and store that empty string.
		/// </summary>
		[NodeMember("Send", true)] public void OnStoryboardStop ()
		{
			SharedEvent.SendMessage (name.GenericValue, "");
		}
		[NodeMember("Event Name", true)] public NodeProperty<string>
			name = new NodeProperty<string> ("default");
	}

	[StoryNode("SharedEventParameter Sender", "SharedEvent")]
	public class SharedEventSenderParameterNode : StoryNode
	{
		[NodeMember("Send", true)] public void OnStoryboardStop ()
		{
			// Both listener kinds with a matching name fire; only the parameter listener keeps the
			// Parameter text.
			SharedEvent.SendMessage (name.GenericValue, parameter.GenericValue);
		}
		[NodeMember("Event Name", true)] public NodeProperty<string>
			name = new NodeProperty<string> ("default");
		[NodeMember("Parameter", true)] public NodeProperty<string>
			parameter = new NodeProperty<string> ("default");
	}

	#endregion

	[StoryNode("LinkString","String")]
	public sealed class LinkStringNode : StoryNode
	{
		[NodeMember("Link",true)] public void Link () {
			// Joins the five inputs in order; C# concatenation treats null as empty. Example:
			// A="Score: ", B="12", C–E="" gives "Score: 12".
			result.GenericValue = s1.GenericValue + s2.GenericValue + s3.GenericValue + s4.GenericValue + s5.GenericValue;
			finished.Send();
		}
		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("A",true)]     public NodeProperty<string> s1 = new NodeProperty<string>("");
		[NodeMember("B",true)]     public NodeProperty<string> s2 = new NodeProperty<string>("");
		[NodeMember("C",false)]    public NodeProperty<string> s3 = new NodeProperty<string>("");
		[NodeMember("D",false)]    public NodeProperty<string> s4 = new NodeProperty<string>("");
		[NodeMember("E",false)]    public NodeProperty<string> s5 = new NodeProperty<string>("");
		[NodeMember("Result",true)]  public NodeResource<string> result = new NodeResource<string>("");
	}

	[StoryNode("ParseTo Float","String")]
	public sealed class ParseToFloatNode : StoryNode
	{
		[NodeMember("Parse",true)] public void Do () {
			float result = 0f;
			// float.TryParse follows the current culture, so "1.5" may fail where the comma is the
			// decimal separator. On failure Result keeps its earlier value and only Failed fires.
			// Example: "3.25" → 3.25 then Finished; "abc" → Failed.
			if  (float.TryParse(resource.GenericValue, out result)) {
				this.result.GenericValue = result;
				finished.Send();
			} else {
				failed.Send();
			}
		}
		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("Failed",true)]  public NodeEvent failed = new NodeEvent();
		[NodeMember("From",true)]  public NodeProperty<string> resource = new NodeProperty<string>("");
		[NodeMember("Result",true)]  public NodeResource<float> result = new NodeResource<float>(0f);
	}

	[StoryNode("ParseTo Int","String")]
	public sealed class ParseToIntNode : StoryNode
	{
		[NodeMember("Parse",true)] public void Do () {
			int result = 0;
			// Accepts whole numbers within int range only: "42" → 42 then Finished; "3.5" or
			// "99999999999" → Failed, and Result is left unchanged.
			if  (int.TryParse(resource.GenericValue, out result)) {
				this.result.GenericValue = result;
				finished.Send();
			} else {
				failed.Send();
			}
		}
		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("Failed",true)]    public NodeEvent failed = new NodeEvent();
		[NodeMember("From",true)]      public NodeProperty<string> resource = new NodeProperty<string>("");
		[NodeMember("Result",true)]    public NodeResource<int> result = new NodeResource<int>(0);
	}

	[StoryNode("Timer", "Time")]
	public sealed class TimerNode : StoryNode, IMonoEventHandler
	{
		/// <summary>
		/// Clears the elapsed time and runs; Start, by contrast, resumes from where Pause left it.
		/// </summary>
		[NodeMember("Restart", true)] public void Restart () {
			now = 0f;
			playing = true;
			nowtime.GenericValue = now;
		}
		[NodeMember("Start", true)] public void Start () {
			playing = true;
			nowtime.GenericValue = now;
		}
		[NodeMember("Pause", true)] public void Pause () {
			playing = false;
			nowtime.GenericValue = now;
		}
		/// <summary>
		/// Stops and clears the elapsed time, then sends Canceled; Finished is not sent.
		/// </summary>
		[NodeMember("Cancel", true)] public void Cancel () {
			now = 0f;
			playing = false;
			nowtime.GenericValue = now;
			canceled.Send();
		}
		/// <summary>
		/// Empty frame callback, separate from the Start trigger above, which the editor calls
		/// explicitly.
		/// </summary>
		void IMonoEventHandler.Start () {}
		void IMonoEventHandler.Update () {
			if (playing) {
				// Time.deltaTime follows Time.timeScale, so a paused or slowed game slows the
				// timer too.
				now += Time.deltaTime;
				nowtime.GenericValue = now;
				// The check runs after adding the frame time, so the timer can overshoot by up to
				// one frame. Example: Time=2 at 60 fps ends on the first frame where the sum
				// reaches 2 (about frame 120). A Time of 0 or below ends on the next frame.
				if (now >= time.GenericValue) {
					playing = false;
					now = 0f;
					// Now Time is reset to 0 before Finished fires, so nodes triggered by Finished
					// read 0, not the full duration.
					nowtime.GenericValue = now;
					finished.Send();
				}
			}
		}
		public void LateUpdate(){}
		public void FixedUpdate(){}
		public void OnEnable(){}
		public void OnDisable(){}

		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("Canceled",true)]  public NodeEvent canceled = new NodeEvent();
		[NodeMember("Time",true)]	   public NodeProperty<float> time = new NodeProperty<float>(2f);
		[NodeMember("Now Time",true)]  public NodeResource<float> nowtime = new NodeResource<float>(0f);

		/// <summary>
		/// Run state, changed only by the four triggers and by Update on completion.
		/// </summary>
		private bool playing = false;
		private float now = 0f;
	}

	[StoryNode("Float ToString","ToString")]
	public sealed class FloatToStringNode : StoryNode
	{
		[NodeMember("ToString",true)] public void Do () {
			// float.ToString uses the current culture, matching what ParseToFloatNode expects in
			// that same culture.
			result.GenericValue = resource.GenericValue.ToString();
			finished.Send();
		}
		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("From",true)]  public NodeProperty<float> resource = new NodeProperty<float>(0f);
		[NodeMember("Result",true)]  public NodeResource<string> result = new NodeResource<string>("");
	}

	[StoryNode("Int ToString","ToString")]
	public sealed class IntToStringNode : StoryNode
	{
		[NodeMember("ToString",true)] public void Do () {
			result.GenericValue = resource.GenericValue.ToString();
			finished.Send();
		}
		[NodeMember("Finished",true)]  public NodeEvent finished = new NodeEvent();
		[NodeMember("From",true)]      public NodeProperty<int> resource = new NodeProperty<int>(0);
		[NodeMember("Result",true)]    public NodeResource<string> result = new NodeResource<string>("");
	}

	#region UnityUIs

	[StoryNode("UIButton","UnityUI")]
	public sealed class UIButtonNode : StoryNode
	{
		Button button;
		[NodeMember("GetUI",true)] public void GetUI () {
			button = gameObject.GenericValue.GetComponent<Button> ();
			// Each GetUI call adds another listener, so calling it twice on one button makes a
			// single click send OnClick twice.
			button.onClick.AddListener (OnClick);
		}
		void OnClick(){ onClick.Send ();}

		[NodeMember("GameObject",true)] public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);
		[NodeMember("OnClick",true)]    public NodeEvent onClick = new NodeEvent();
	}

	[StoryNode("UIText","UnityUI")]
	public sealed class UITextNode : StoryNode
	{
		Text uiText;
		[NodeMember("GetUI",true)] public void GetUI () {
			uiText = gameObject.GenericValue.GetComponent<Text> ();
		}

		[NodeMember("UpdateUI",true)] public void UpdateUI () {
			// Does nothing until GetUI has found a Text component; GetComponent yields null on
			// objects without one.
			if (uiText != null) {
				uiText.text = text.GenericValue;
			}
		}

		[NodeMember("GameObject",true)] public NodeProperty<GameObject> gameObject = new NodeProperty<GameObject>(null);
		[NodeMember("Text",true)]       public NodeProperty<string> text = new NodeProperty<string>("");
	}

	#endregion

}
