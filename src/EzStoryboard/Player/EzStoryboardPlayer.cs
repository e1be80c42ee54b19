/*
 * Loads a storyboard graph from JSON, builds its nodes by reflection and drives them from this
 * component's Unity callbacks. Start can call Load, which reads the file directly or, for Android
 * "jar:" paths, through a WWW coroutine; both routes end in LoadJSON. LoadJSON makes two passes
 * over the nodes. The first creates each node and records its action, event, property and source
 * points by id; the second connects event links to actions and property links to sources. After
 * loading, handlers get OnInitialized and, with autoPlay, Play, and frame callbacks are forwarded
 * only while playing is true.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

using EzStoryboard;
using EzStoryboard.Nodes;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace EzStoryboard.Player
{

	public sealed class EzStoryboardPlayer : MonoBehaviour
	{

		[System.Serializable]
		private class StoryboardEvent : UnityEngine.Events.UnityEvent
		{}

		[System.Serializable]
		private class Event
		{
			public string eventName = "";
			public StoryboardEvent storyboardEvent = new StoryboardEvent();
		}

		private enum RootPath
		{
			DataPath,
			StreamingAssetsPath,
			PersistentDataPath,
			TemporaryCachePath,
			UserPath,
			Custom
		}

		[SerializeField]
		private RootPath rootPath = RootPath.StreamingAssetsPath;
		[SerializeField]
		private string storyboardPath = ".qsc";
		/// <summary>
		/// Joins the chosen Unity root folder and storyboardPath with a slash. For example,
		/// StreamingAssetsPath with "story.qsc" gives Application.streamingAssetsPath +
		/// "/story.qsc", while Custom returns storyboardPath unchanged.
		/// </summary>
		public string Path
		{
			get
			{
				string path = "";

				switch (rootPath)
				{
					case RootPath.DataPath:
						path = Application.dataPath + "/" + storyboardPath;
					break;
					case RootPath.StreamingAssetsPath:
						path = Application.streamingAssetsPath + "/" + storyboardPath;
					break;
					case RootPath.PersistentDataPath:
						path = Application.persistentDataPath + "/" + storyboardPath;
					break;
					case RootPath.TemporaryCachePath:
						path = Application.temporaryCachePath + "/" + storyboardPath;
					break;
					case RootPath.UserPath:
						path = EzStoryboardManager.Instance.UserRootPath + "/" + storyboardPath;
					break;
					case RootPath.Custom:
						path = storyboardPath;
					break;
				}

				return path;
			}
			// Assigning a path switches to Custom, so the value must be a complete path.
			set
			{
				rootPath = RootPath.Custom;
				storyboardPath = value;
			}
		}

		[SerializeField]
		private bool autoLoad = true;
		public bool AutoLoad
		{
			get {return autoLoad;}
			set {autoLoad = value;}
		}

		[SerializeField]
		private bool autoPlay = true;
		public bool AutoPlay
		{
			set {autoPlay = value;}
			get {return autoPlay;}
		}

		private bool playing = false;
		public bool IsPlaying
		{
			get {return playing;}
		}

		/// <summary>
		/// LoadJSON fills this with the OnAction method of each PlayerActionNode, and InvokeAction
		/// hands the same name to every one of them in load order.
		/// </summary>
		private List<Action<string>> actions =
			new List<Action<string>>();

		[Obsolete("Use InvokeAction(string).")]
		public void PlayerAction(String actionName)
		{
			foreach (Action<string> action in actions)
				action(actionName);
		}

		public void InvokeAction(String actionName)
		{
			foreach (Action<string> action in actions)
				action(actionName);
		}

		[SerializeField]
		private List<Event> events =
			new List<Event>();

		[SerializeField]
		private QuickUtils.QuickVarContainer variables = new QuickUtils.QuickVarContainer();

		/// <summary>
		/// Keyed by the node ids from the JSON. LoadJSON empties these maps and the handler lists
		/// first, so each load replaces the storyboard loaded before it.
		/// </summary>
		private Dictionary<string, StoryNode> nodes =
			new Dictionary<string, StoryNode>();

		private Dictionary<string, object> points =
			new Dictionary<string, object>();

		private List<IPlayerEventHandler> playerEventHandlers =
		new List<IPlayerEventHandler>();

		private List<IMonoEventHandler> monoEventHandlers =
		new List<IMonoEventHandler>();

		/// <summary>
		/// Invokes every inspector entry whose name matches exactly, so duplicate names all fire.
		/// PlayerEventNode instances receive this method through their playerEvent field.
		/// </summary>
		private void SendEvent(string eventName)
		{
			foreach (Event ev in events)
				if (ev.eventName.Equals(eventName))
					ev.storyboardEvent.Invoke();
		}

		/// <summary>
		/// On Android, streaming assets sit inside the package behind a "jar:" URL, so the file is
		/// fetched with WWW and its bytes are decoded as UTF-8 before LoadJSON.
		/// </summary>
		private IEnumerator WWWLoad(string url)
		{
			WWW www = new WWW(url);
			yield return www;

			UTF8Encoding utf8 = new UTF8Encoding();
			string qscJSON = utf8.GetString(www.bytes);
			www.Dispose();

			if (qscJSON == null)
				yield break;

			LoadJSON(qscJSON);
		}

		public void Load()
		{
			string path = Path;

      if (Application.platform == RuntimePlatform.Android && path.Length > 4 && path[0] == 'j' && path[1] == 'a' && path[2] == 'r' && path[3] == ':')
			{
				// Cancels any earlier fetch started here, so only the latest path is loaded; this
				// load then finishes in a later frame.
				StopAllCoroutines();
				StartCoroutine(WWWLoad(path));
			}
			else
			{

	      string qscJSON = QuickUtils.QuickFile.ReadFile(Path);

	      // A null result from ReadFile ends the load silently and leaves the nodes and handlers
	      // as they were.
	      if (qscJSON == null)
	        return;

	  		LoadJSON(qscJSON);

			}

    }

  	public void Load(string path)
  	{
  		Path = path;
  		Load();
  	}

	  public void LoadJSON(string qscJSON)
	  {
	  	// Expects data.canvas.nodes to be an array of nodes. Each node has an id, a type name in
	  	// name, and a points array whose entries carry id, type, name and, for events and
	  	// properties, links.
	  	JSONNode root = JSONNode.Parse(qscJSON);

	  	nodes.Clear();
	  	points.Clear();
	  	actions.Clear();
	  	playerEventHandlers.Clear();
	  	monoEventHandlers.Clear();

	  	Type actionDelegateType = typeof(EzStoryboard.StoryNode.ActionDelegate);

	  	Dictionary<string, StoryNode.NodeAction> connectable = new Dictionary<string, StoryNode.NodeAction>();
	  	Dictionary<string, StoryNode.INodeResource> sources = new Dictionary<string, StoryNode.INodeResource>();

	  	JSONNode nodeArray = root["data"]["canvas"]["nodes"];

			foreach (JSONNode node in nodeArray.Childs)
			{
				// Each node's name must be a type name that Type.GetType can resolve, for a type
				// that derives from StoryNode and has a public parameterless constructor.
				Type nodeType = Type.GetType(node["name"]);

				StoryNode storyNode =
				Activator.CreateInstance(nodeType) as StoryNode;

				nodes.Add(node["id"], storyNode);

				foreach (JSONNode point in node["points"].Childs)
				{

					string type = point["type"];

					if (type.Equals("action"))
					{

			    	// Action points bind a public method, by name, to this node instance as an
			    	// ActionDelegate. Only these points go into connectable, so event links can
			    	// target action ids only.
			    	MethodInfo method =
			    		nodeType.GetMethod(point["name"]);

			    	if (method != null)
			    	{
			    		StoryNode.NodeAction action =
			    		new StoryNode.NodeAction(
			    			Delegate.CreateDelegate(actionDelegateType, storyNode, method, false)
			    			as EzStoryboard.StoryNode.ActionDelegate
			    		);
					    
			    		points.Add(point["id"], action);

			    		connectable.Add(point["id"], action);
			    	}

			    	else
			    	{
			    		Debug.LogError("Can not found action!");
			    	}

					}

					if (type.Equals("event"))
					{

			    	FieldInfo field =
			    		nodeType.GetField(point["name"]);

			    	// Stores the NodeEvent instance that the node holds in this public field, so
			    	// adding targets in the second pass changes the node's own event.
			    	if (field != null)
			    	{
			    		StoryNode.NodeEvent ev =
			    		field.GetValue(storyNode)
			    		as StoryNode.NodeEvent;

					    points.Add(point["id"], ev);
			    	}

			    	else
			    	{
			    		Debug.LogError("Can not found event!");
			    	}

					}

					if (type.Equals("property"))
					{

			    	FieldInfo field =
			    		nodeType.GetField(point["name"]);

			    	if (field != null)
			    	{
			    		StoryNode.INodeProperty property =
			    		field.GetValue(storyNode)
			    		as StoryNode.INodeProperty;

					    points.Add(point["id"], property);

					    string define = point["define"];

					    // Sets the starting value from the JSON according to define; for example,
					    // define "System.Int32" with value "5" stores 5 through AsInt. Any other
					    // define leaves the value as the node set it.
					    switch(define)
					    {
					    	case "System.String":
					    		string str = point["value"];
					    		property.Value = str;
					    	break;
					    	case "System.Boolean":
					    		property.Value = point["value"].AsBool;
					    	break;
					    	case "System.Int32":
					    		property.Value = point["value"].AsInt;
					    	break;
					    	case "System.Single":
					    		property.Value = point["value"].AsFloat;
					    	break;
					    	case "System.Double":
					    		property.Value = point["value"].AsDouble;
					    	break;
					    }
			    	}

			    	else
			    	{
			    		Debug.LogError("Can not found property!");
			    	}

					}

					if (type.Equals("source"))
					{

			    	FieldInfo field =
			    		nodeType.GetField(point["name"]);

			    	if (field != null)
			    	{
			    		StoryNode.INodeResource resource =
			    		field.GetValue(storyNode)
			    		as StoryNode.INodeResource;

					    points.Add(point["id"], resource);
					    // Sources are kept in their own map so the second pass can look up a
					    // property's linked source by id.
					    sources.Add(point["id"], resource);
			    	}

			    	else
			    	{
			    		Debug.LogError("Can not found source!");
			    	}

					}

				}

		    // A PlayerActionNode's non-public OnAction(string) is collected so that InvokeAction
		    // can reach it from outside the graph.
		    if(nodeType.Equals(typeof(PlayerActionNode)))
		    {
		    	MethodInfo method =
		    		nodeType.GetMethod("OnAction", BindingFlags.NonPublic | BindingFlags.Instance);

		    	if( method != null )
		    	{
		    		Action<string> action =
		    		Delegate.CreateDelegate(typeof(Action<string>),
		    			storyNode, method, false)
		    		as Action<string>;

		    		actions.Add(action);
		    	}
		    	else
		    	{
		    		Debug.LogError("Can not found action!");
		    	}
		    }

				// The node's non-public playerEvent field receives SendEvent, which lets the node
				// fire this player's named inspector events.
				if(nodeType.Equals(typeof(PlayerEventNode)))
				{
					FieldInfo field =
							nodeType.GetField("playerEvent", BindingFlags.NonPublic | BindingFlags.Instance);

					Action<string> action = new Action<string>(SendEvent);

					field.SetValue(storyNode, action);
				}

				if(typeof(IPlayerEventHandler).IsAssignableFrom(nodeType))
				{
					IPlayerEventHandler handler = storyNode as IPlayerEventHandler;
					if(handler != null)
						playerEventHandlers.Add(handler);
				}

				if(typeof(IMonoEventHandler).IsAssignableFrom(nodeType))
				{
					IMonoEventHandler handler = storyNode as IMonoEventHandler;
					if(handler != null)
						monoEventHandlers.Add(handler);
				}

			}

			// This pass runs after every node exists, so links may point at points on nodes later
			// in the array. An id missing from connectable or sources throws KeyNotFoundException.
			foreach (JSONNode node in nodeArray.Childs)
			{

				foreach (JSONNode point in node["points"].Childs)
				{

					string type = point["type"];

					if (type.Equals("event"))
					{

			    	StoryNode.NodeEvent ev =
			    		points[point["id"]]
			    		as StoryNode.NodeEvent;

			   		JSONNode targets = point["links"];

			   		foreach(JSONNode target in targets.Childs)
			   		{
			   			ev.Add(
			   				connectable[target["id"]]
			   				);
			   		}

					}

					if (type.Equals("property"))
					{

			    	StoryNode.INodeProperty property =
			    		points[point["id"]]
			    		as StoryNode.INodeProperty;

			   		JSONNode targets = point["links"];

			   		foreach(JSONNode target in targets.Childs)
			   		{
			   			property.SetSource(
			   				sources[target["id"]]
			   				);
			   		}

					}

				}

			}

	  	connectable.Clear();
	  	sources.Clear();


	  	// Handlers learn of this player before any Play call; with autoPlay on, the storyboard
	  	// starts at the end of every load.
	  	foreach (IPlayerEventHandler handler in playerEventHandlers)
				handler.OnInitialized(this);

	  	if (autoPlay)
	  		Play();
	  }

		/// <summary>
		/// Play sets playing before telling handlers, so callbacks they trigger already see
		/// IsPlaying as true. Stop notifies first and clears the flag last.
		/// </summary>
		[ContextMenu("Play")]
    public void Play()
    {

    	playing = true;

    	foreach (IPlayerEventHandler handler in playerEventHandlers)
    		handler.OnStoryboardPlay();
    }

    [ContextMenu("Stop")]
    public void Stop()
    {

    	foreach (IPlayerEventHandler handler in playerEventHandlers)
    		handler.OnStoryboardStop();

    	playing = false;
    }


    /// <summary>
    /// Each Unity callback below reaches the mono handlers only while playing, so a stopped
    /// storyboard gets no frame updates.
    /// </summary>
    private void OnEnable()
    {
    	if(!playing)
    		return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.OnEnable();
    }
    private void OnDisable()
    {
		if(!playing)
			return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.OnDisable();
    }
    /// <summary>
    /// Start loads first. A synchronous load with autoPlay sets playing, so handlers also get
    /// Start; a coroutine load, or autoPlay off, skips it.
    /// </summary>
    private void Start()
    {
      if(autoLoad)
        Load();

    	if(!playing)
    		return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.Start();
    }
    private void Update()
    {
    	if(!playing)
    		return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.Update();
    }
    private void LateUpdate()
    {
		if(!playing)
			return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.LateUpdate();
    }
    private void FixedUpdate()
    {
		if(!playing)
			return;

    	foreach (IMonoEventHandler handler in monoEventHandlers)
    		handler.FixedUpdate();
    }
    private void OnDestroy()
    {
    }
	}
}
