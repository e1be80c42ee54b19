/*
 * Routes messages between listeners. MessageCenter is a scene object that initialises and ticks
 * each frame the singleton managers, and it forwards a message to the manager for its category.
 * MsgManagerBase and MsgManagerMono each keep, per message id, a chain of MessageNodeBase sorted
 * by listener priority, and they hand a message to each node in turn. A false result becomes a
 * MessageException, which is handled according to the message's errorPriority; MessageCenter's
 * HandleError override turns such failures into new error messages sent back through routing.
 * Registration needs init to have run first. MsgTransction sends a batch through MessageCenter
 * after a check.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Remoting.Messaging;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Object = System.Object;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace ObdaZa
{
	public class MessageCenter : MsgManagerMono
	{
		
		private static readonly object padlock = new object ();
		private static MessageCenter g_this;
		public List<GameObject> preloads;
		public List<GameObject> OnFinishActiveList;
		
		/// <summary>
		/// Destory has an empty body, so Exit only clears the static reference. The next Instance
		/// access then instantiates a fresh MessageCenter prefab.
		/// </summary>
		public static void Exit(){
			g_this.Destory();
			g_this = null;
		}
		/// <summary>
		/// g_this is filled in by Awake while the prefab is being instantiated. Instance returns
		/// whatever Awake stored, so it stays null if the prefab carries no MessageCenter
		/// component.
		/// </summary>
		public static MessageCenter Instance
		{
			get
			{
				if (g_this == null)
				{
					lock (padlock)
					{
						UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MessageCenter"));
					}
				}
				return g_this;
			}
		}
		

		void Destory ()
		{
		}

		void Awake ()
		{
			// Awake runs during Instantiate, which is how Instance finds the new object. init then
			// builds the routing table and starts the managers.
			g_this = GetComponent<MessageCenter>();
			init();
		}

		// Use this for initialization
		void Start ()
		{
			// Registers this object for ids 1 and 2, the two cases its HandleMessage switches on.
			ushort[] msgids = new ushort[]{ 1, 2 };
			RegisterMessage(this, msgids);
			
		}
		
		// Update is called once per frame
		void Update ()
		{
			// Ticks every manager singleton from this one MonoBehaviour, in this fixed order, once
			// per frame.
			Singleton<DownloadManager>.Instance.Update();
			Singleton<ResourceManager>.Instance.Update();
			Singleton<NetManager>.Instance.Update();
			Singleton<DataManager>.Instance.Update();
			Singleton<ApplicationManager>.Instance.Update();
			Singleton<ScenesManager>.Instance.Update();
			Singleton<UserInfoManager>.Instance.Update();
			Singleton<UIManager>.Instance.Update();
			Singleton<ErrorManager>.Instance.Update();
			Singleton<HotfixManager>.Instance.Update();
			Singleton<IAPManager>.Instance.Update();
		}
		
		public override void init ()
		{
			// The order matters. base.init creates this object's dictionary and parents it under
			// MessageSystem, and each manager's init runs next. Only then are preloaded prefabs
			// instantiated and listed objects activated, so they find every manager already
			// initialised.
			base.init ();
			initManager();
			preload();
			onfinishActive();
		}

		void initManager ()
		{
			Singleton<DownloadManager>.Instance.init();
			Singleton<ResourceManager>.Instance.init();
			Singleton<NetManager>.Instance.init();
			Singleton<DataManager>.Instance.init();
			Singleton<ApplicationManager>.Instance.init();
			Singleton<ScenesManager>.Instance.init();
			Singleton<UserInfoManager>.Instance.init();
			Singleton<UIManager>.Instance.init();
			Singleton<ErrorManager>.Instance.init();
			Singleton<HotfixManager>.Instance.init();
			Singleton<IAPManager>.Instance.init();
			Singleton<ViewModelManager>.Instance.init();
		}
		
		void preload(){
			// Each prefab is instantiated at the origin. The list is then cleared so that a later
			// init does not instantiate the prefabs again.
			for(ushort i=0;i<preloads.Count;i++){
				GameObject.Instantiate(preloads[i],Vector3.zero,Quaternion.identity);
			}
			preloads.Clear();
		}
		
		void onfinishActive(){
			// Activation comes after all managers are initialised, and the list is cleared
			// afterwards for the same reason as in preload.
			for(ushort i=0;i<OnFinishActiveList.Count;i++){
				OnFinishActiveList[i].SetActive(true);
			}
			OnFinishActiveList.Clear();
		}
		
		public override bool HandleMessage (MessageBase msg)
		{
			// Id 1 carries another message in ContextMessage.value, which is unwrapped and routed
			// by its category. Id 2 is accepted with no action. Returning true means this listener
			// never reports a failure.
			switch (msg.msgID) {
				case 1:
					SendMsg (((ContextMessage)msg).value);
					break;
				case 2:
					
					break;
			}
			
			return true;
		}
		
		
		public void SendMsg (MessageBase msg)
		{
			// Routes by the category that getMessageID returns to the matching manager singleton.
			// CenterMsg and any category not listed here are dropped without an error.
			switch (msg.getMessageID ()) {
			case MessageID.DownMsg:
				Singleton<DownloadManager>.Instance.SendMsg (msg);
				break;
			case MessageID.ResourceMsg:
				Singleton<ResourceManager>.Instance.SendMsg (msg);
				break;
			case MessageID.NetMsg:
				Singleton<NetManager>.Instance.SendMsg (msg);
				break;
			case MessageID.DataMsg:
				Singleton<DataManager>.Instance.SendMsg (msg);
				break;
			case MessageID.ApplicationMsg:
				Singleton<ApplicationManager>.Instance.SendMsg (msg);
				break;
			case MessageID.SceneMsg:
				Singleton<ScenesManager>.Instance.SendMsg (msg);
				break;
			case MessageID.UserMsg:
				Singleton<UserInfoManager>.Instance.SendMsg (msg);
				break;
			case MessageID.UIMsg:
				Singleton<UIManager>.Instance.SendMsg (msg);
				break;
			case MessageID.HotfixMsg:
				Singleton<HotfixManager>.Instance.SendMsg (msg);
				break;
			case MessageID.ErrorMsg:
				Singleton<ErrorManager>.Instance.SendMsg (msg);
				break;
			case MessageID.IAPMsg:
				Singleton<IAPManager>.Instance.SendMsg (msg);
				break;
			case MessageID.ViewModelMsg:
				Singleton<ViewModelManager>.Instance.SendMsg (msg);
				break;
			case MessageID.CenterMsg:
				
				break;
			}
		}

		public override bool HandleError (MessageException me)
		{
			// Maps the category of the message that failed to that category's error message id. It
			// then sends an ObjectMessage carrying the exception back through SendMsg, where the
			// new id's own category decides its destination. CenterMsg and unlisted categories
			// leave the id at 0.
			ushort errorMsgId = 0x0;
			switch (me.errorentry.errormsg.getMessageID ()) {
			case MessageID.DownMsg:
				errorMsgId = (ushort)DownloadMSG.Msg_Down_Error;
				break;
			case MessageID.CenterMsg:
				
				break;
			case MessageID.ResourceMsg:
				errorMsgId = (ushort)ResourceMSG.Msg_Res_Error;
				break;
			case MessageID.NetMsg:
				errorMsgId = 12013;
				break;
			case MessageID.DataMsg:
				errorMsgId = (ushort)DataMSG.Msg_Data_Error;
				break;
			case MessageID.ApplicationMsg:
				errorMsgId = 12006;
				break;
			case MessageID.SceneMsg:
				errorMsgId = 12010;
				break;
			case MessageID.UserMsg:
				errorMsgId = 12008;
				break;
			case MessageID.UIMsg:
				errorMsgId = 12011;
				break;
			case MessageID.HotfixMsg:
				errorMsgId = 12014;
				break;
			case MessageID.IAPMsg:
				errorMsgId = 12015;
				break;
			case MessageID.ViewModelMsg:
				errorMsgId = 12016;
				break;
			}
			SendMsg(new ObjectMessage( errorMsgId,me));
			// The base returns false, and HandleMessage passes that value on for the exception and
			// system priorities.
			return base.HandleError (me);
		}
		
		public override int MessagePriority ()
		{
			return base.MessagePriority ();
		}
	}

	public class MessageDef
	{
		public const ushort MsgSpan = 3000;

		// Scene controllers (21000 block). The *_START ids are SSID.LOADAPP, which
		// BrowserApplicationInitState sends with the new SceneBean after each scene load; only
		// one scene controller is alive then.
		public const ushort MAINSCENE_START = SSID.LOADAPP;
		public const ushort MAINSCENE_INIT = 21010;
		public const ushort MAINSCENE_PAUSE = 21012;
		public const ushort MAINSCENE_RESUME = 21013;
		public const ushort MAINSCENE_CHANGE = 21014;
		public const ushort MAINSCENE_EXIT = 21015;
		public const ushort BROWSERSCENE_START = SSID.LOADAPP;
		public const ushort BROWSERSCENE_INIT = 21020;
		public const ushort BROWSERSCENE_PAUSE = 21022;
		public const ushort BROWSERSCENE_RESUME = 21023;
		public const ushort BROWSERSCENE_CHANGE = 21024;
		public const ushort BROWSERSCENE_EXIT = 21025;
		public const ushort EXTENDSCENE_START = SSID.LOADAPP;
		public const ushort EXTENDSCENE_INIT = 21030;
		public const ushort EXTENDSCENE_PAUSE = 21032;
		public const ushort EXTENDSCENE_RESUME = 21033;
		public const ushort EXTENDSCENE_CHANGE = 21034;
		public const ushort EXTENDSCENE_EXIT = 21035;

		// Resource tasks (ResourceTaskCtrl, 6000 block), laid out as ResDownloadCtrl's 3001-3009.
		public const ushort RESOURCETASK_CTRL_CREATE = 6001;
		public const ushort RESOURCETASK_START = 6002;
		public const ushort RESOURCETASK_PAUSE = 6003;
		public const ushort RESOURCETASK_STOP = 6004;
		public const ushort RESOURCETASK_DISPOSE_ALL = 6005;
		public const ushort RESOURCETASK_CTRL_LOADED = 6008;
		public const ushort RESOURCETASK_ERROR = 6009;

		// Sub-app resources (SubAppResCtrl), beside ApplicationResCtrl's 6028-6031.
		public const ushort SUBAPP_CTRL_LOADXLUAB = 6032;
		public const ushort SUBAPP_CTRL_LOADAB = 6033;
		public const ushort SUBAPP_CTRL_LOADSCENE = 6034;
		// SubAppDataController sends each listed SubAppBean on raw 6037 to load its config.
		public const ushort SUBAPP_CTRL_UPDATEAB = 6037;
		// UpdatePanelUI sends the SubAppBean to install on raw 6038 (MessageTypeID.ADDDOWNTHEQUEUE).
		public const ushort SUBAPP_CTRL_CREATEINSTALL = 6038;
		// SubAppResCtrl's order targets are the ones ApplicationResCtrl's twin orders use:
		// config loaded -> 18020 (PacketDataController.PACKET_CONTENT_RECEIVE), xlua bundle
		// loaded -> 30003 (XluaHotfixCtrl), install list update -> 6020 (PacketResCtrl), config
		// data update -> 18086 (SubAppDataController).
		public const ushort SUBAPP_CTRL_FINISHCONFIG = 18020;
		public const ushort SUBAPP_CTRL_FINISHXLUAB = 30003;
		public const ushort UPDATE_SUBAPP = 6020;
		public const ushort UPDATE_CONFIGDATA = 18086;

		// Load orders (ResLoadOrderCtrl, 18000 block), laid out as StreamDownOrderCtrl's
		// 18044-18053. OrderCenterController dispatches a ResLoadOrder on 18061, which is
		// RESLOAD_ORDER_HANDLE.
		public const ushort RESLOAD_ORDER_CREATE = 18054;
		public const ushort RESLOAD_ORDER_START = 18055;
		public const ushort RESLOAD_ORDER_STOP = 18056;
		public const ushort RESLOAD_ORDER_PAUSE = 18057;
		public const ushort RESLOAD_ORDER_DISPOSE_ALL = 18058;
		public const ushort RESLOAD_ORDER_DISPOSE = 18059;
		public const ushort RESLOAD_ORDER_HANDLE = 18061;
		public const ushort RESLOAD_ORDER_UPDATE = 18062;

		// Modify orders (ResModifyOrderCtrl), the same layout from 18064; OrderCenterController
		// dispatches a ResModifyOrder on 18071, which is RESMODIFY_ORDER_HANDLE.
		public const ushort RESMODIFY_ORDER_CREATE = 18064;
		public const ushort RESMODIFY_ORDER_START = 18065;
		public const ushort RESMODIFY_ORDER_STOP = 18066;
		public const ushort RESMODIFY_ORDER_PAUSE = 18067;
		public const ushort RESMODIFY_ORDER_DISPOSE_ALL = 18068;
		public const ushort RESMODIFY_ORDER_DISPOSE = 18069;
		public const ushort RESMODIFY_ORDER_HANDLE = 18071;
		public const ushort RESMODIFY_ORDER_UPDATE = 18072;

		// What the order controllers tell OrderCenterController, as ResDownloadOrderCtrl does
		// with raw ids: a disposed order's CreatorID (18027) and a finished order (18026, which
		// also starts its next order).
		public const ushort RESMODIFY_ORDER_FINISH = 18027;
		public const ushort ORDER_ALL_RELEASE = 18026;
	}

	/// <summary>
	/// One entry in a per-id chain of listeners. The priority is read from the listener only once,
	/// here, so a listener whose MessagePriority changes later keeps its old place in any chain it
	/// has already joined.
	/// </summary>
	public class MessageNodeBase
	{
		public IMessageListener listener;
		public MessageNodeBase next;
		public int MessageNodePriority { get; set; }

		public MessageNodeBase (IMessageListener mlistener)
		{
			listener = mlistener;
			this.MessageNodePriority = mlistener.MessagePriority ();
			next = null;
		}
	}

	public class MonobehaviorListener:ObservableBehaviour, IMessageListener
	{
		#region IMessageListener implementation

		/// <summary>
		/// Returning true by default means a listener that does not override this method never
		/// triggers the error path.
		/// </summary>
		public virtual bool HandleMessage (MessageBase msg)
		{
			return true;
		}
		#endregion
		public virtual int MessagePriority ()
		{
			return 0;
		}

		public void ConvertInstance(){
			this.gameObject.AddComponent<InstanceMonoBehavior> ();
		}
	}

	public class MsgManagerBase<T> : Singleton<T>, IMessageListener,IMessageError where T : class,new ()
	{
		/// <summary>
		/// Maps each message id to the head of a chain of nodes sorted by ascending
		/// MessageNodePriority. It is null until init runs, so registering or dispatching before
		/// init throws NullReferenceException.
		/// </summary>
		private Dictionary<ushort, MessageNodeBase> nodeTrees;

		public virtual void init ()
		{
			nodeTrees = new Dictionary<ushort, MessageNodeBase> ();
		}

		public virtual void Update()
		{

		}
		
		public void RegisterMessage (IMessageListener listener, params ushort[] msgids)
		{
			if (listener == null) {
				Debug.LogError ("add listener = null");
				return;
			}
			// Each id gets its own new node. Registering the same listener twice for one id
			// creates two nodes, so that listener receives the message twice.
			for (ushort i = 0; i < msgids.Length; i++) {
				ushort msgid = msgids [i];
				MessageNodeBase node = new MessageNodeBase (listener);
				RegisterMessage (node, msgid);
			}
		}

		public void RegisterMessage (MessageNodeBase node, ushort msgid)
		{
			if (node == null) {
				Debug.LogError ("add node = null");
				return;
			}

			// Keeps the chain sorted by ascending priority and puts a new node after any existing
			// nodes of equal priority. For example, chain 0,5 plus 3 becomes 0,3,5; adding another
			// 5 gives 0,3,5,5; and adding -1 makes it the new head.
			if (!nodeTrees.ContainsKey (msgid)) {
				nodeTrees.Add (msgid, node);
			} else {
				MessageNodeBase nextNode = nodeTrees [msgid];
				if (nextNode.MessageNodePriority > node.MessageNodePriority) {
					node.next = nextNode;
					nodeTrees [msgid] = node;
				} else {
					while (nextNode.next != null) {
						if (nextNode.next.MessageNodePriority > node.MessageNodePriority) {
							if (nextNode.next != null) {
								node.next = nextNode.next;
							}
							nextNode.next = node;
							return;
						}
						nextNode = nextNode.next;
					}
					nextNode.next = node;
				}
			}
		}

		public void UnRegisterMessage (IMessageListener listener, params ushort[] msgids)
		{
			for (ushort i = 0; i < msgids.Length; i++) {
				UnRegisterMessage (listener, msgids [i]);
			}
		}

		public void UnRegisterMessage (IMessageListener listener, ushort msgid)
		{
			// A matching head is dropped by moving the head to its successor, or by removing the
			// id when the head was the only node. Otherwise the loop stops on the node just before
			// the first match and unlinks it. Only the first node for that listener is removed.
			if (!nodeTrees.ContainsKey (msgid)) {
				Debug.LogError ("UnRegisterMessage Error: nodes is not exits this msgid = " + msgid);
				return;
			}
			MessageNodeBase node = nodeTrees [msgid];
			if (node.listener == listener) {
				if (node.next == null) {
					nodeTrees.Remove (msgid);
				} else {
					MessageNodeBase next = node.next;
					nodeTrees [msgid] = next;
					node = null;
				}
				return;
			}
			while (node.next != null && node.next.listener != listener) {
				node = node.next;
			}
			MessageNodeBase removed = node.next;
			if (removed != null) {
				node.next = node.next.next;
				removed = null;
			} else {
				Debug.LogError ("UnRegisterMessage Error: nodes is not exits this listener msgid= " + msgid);
			}
		}
		#region IMessageListener implementation

		public virtual bool HandleMessage (MessageBase msg)
		{
			// An id with no listeners logs an error and returns false without calling HandleError.
			if (!nodeTrees.ContainsKey (msg.msgID)) {
				Debug.LogError ("nodeTrees is not exits this msgid" + msg.msgID);
				return false;
			}

			MessageNodeBase current = nodeTrees [msg.msgID];

			// Delivers the message to each node in priority order. In the synchronous case, a
			// false return becomes a MessageException that is caught right here. A
			// MessageException thrown by the listener keeps its own error entry if it has one, and
			// other exception types are not caught here.
			do {
				MessageException me = null;
				try {
					if (msg.isAsync) {
						MessageDelegate<MessageBase> messagedelegate = new MessageDelegate<MessageBase> (current.listener.HandleMessage);
						// In the asynchronous case, the listener runs through BeginInvoke and the
						// loop moves on without waiting. Failures then surface only in
						// AsyncHandleMsgCallBack and never take the error path below.
						messagedelegate.BeginInvoke (msg, new AsyncCallback (AsyncHandleMsgCallBack), msg);
					} else {
						if (!current.listener.HandleMessage (msg)) {
							Debug.Log ("message false!");
							throw new MessageException ();
						}
					}
				} catch (MessageException e) {
					if (e.errorentry == null) {
						ErrorHandleEntry entry = new ErrorHandleEntry ();
						entry.errormsg = msg;
						e.errorentry = entry;
					}
					me = e;
				} 
	
				if (me != null) {
					// ignore moves on to the next listener, and warning reports the error and then
					// moves on. exception and system stop delivery to the remaining listeners and
					// return HandleError's result.
					switch (msg.errorPriority) {
					case ErrorPriority.ignore:
						break;
					case ErrorPriority.warning:
						me.errorentry.errornode = current;
						HandleError (me);
						break;
					case ErrorPriority.exception:
						me.errorentry.errornode = current;
						return HandleError (me);
					case ErrorPriority.system:
						me.errorentry.errornode = current;
						return HandleError (me);
					}
				}
					     
				current = current.next;
			}
			while (current != null);
			return true;
		}
		#endregion
		
		public virtual int MessagePriority ()
		{
			return 0;
		}

		public MessageNodeBase GetMessageNode (ushort msgid, IMessageListener listener)
		{
			if (!nodeTrees.ContainsKey (msgid)) {
				return null;
			}
			MessageNodeBase node = nodeTrees [msgid];
			while (node != null) {
				if (node.listener == listener) {
					return node;
				} else {
					node = node.next;
				}
			}	
			return null;
		}

		public virtual bool HandleError (MessageException me)
		{
			return false;
        }

		/// <summary>
		/// Runs when a BeginInvoke call completes, on a thread-pool thread rather than the caller's
		/// thread. A false result with a priority other than ignore goes to HandleError and skips
		/// msg.callback; otherwise the callback receives the result. Because each listener in the
		/// chain completes separately, this happens once per listener.
		/// </summary>
		void AsyncHandleMsgCallBack(IAsyncResult asyncResult){
			AsyncResult res = (AsyncResult)asyncResult;
			bool result = ((MessageDelegate<MessageBase>)(res.AsyncDelegate)).EndInvoke (res);
			MessageBase msg = (MessageBase)res.AsyncState;
			
			if (!result && msg.errorPriority!=ErrorPriority.ignore) {
				MessageException me = new MessageException ();
				ErrorHandleEntry entry = new ErrorHandleEntry ();
				entry.errormsg = msg;
				me.errorentry = entry;
				
				HandleError(me);
				return;
			}
			if (msg.callback != null) {
				msg.callback (result);
			}
		}
	}

	public class MsgManagerMono : MonobehaviorListener,IMessageError
	{
		private Dictionary<ushort, MessageNodeBase> nodeTrees;

		/// <summary>
		/// Besides creating the dictionary, it finds the MessageSystem object, or instantiates it
		/// from Resources, and parents this component's transform under it.
		/// </summary>
		public virtual void init()
		{
			nodeTrees = new Dictionary<ushort, MessageNodeBase>();
			GameObject messageSystem=GameObject.Find("MessageSystem");
			if (messageSystem == null) {
				messageSystem = Instantiate (Resources.Load ("Prefabs/MessageSystem")) as GameObject;
			}
			this.transform.parent=messageSystem.transform;
		}

		public void RegisterMessage(IMessageListener listener, params ushort[] msgids)
		{
			if (listener == null) {
				Debug.LogError("add listener = null");
				return;
			}
			for (ushort i = 0; i < msgids.Length; i++) {
				ushort msgid = msgids[i];
				MessageNodeBase node = new MessageNodeBase (listener);
				RegisterMessage(node, msgid);
			}
		}
		
		public void RegisterMessage(MessageNodeBase node, ushort msgid)
		{
			if (node == null) {
				Debug.LogError("add node = null");
				return;
			}

			if (!nodeTrees.ContainsKey(msgid)) {
				nodeTrees.Add(msgid, node);
			} else {
				MessageNodeBase nextNode = nodeTrees[msgid];
				if (nextNode.MessageNodePriority > node.MessageNodePriority) {
					node.next = nextNode;
					nodeTrees[msgid] = node;
				} else {
					while (nextNode.next != null) {
						if (nextNode.next.MessageNodePriority > node.MessageNodePriority) {
							if (nextNode.next != null) {
								node.next = nextNode.next;
							}
							nextNode.next = node;
							return;
						}
						nextNode = nextNode.next;
					}
					nextNode.next = node;
				}
			}
		}
		
		public void UnRegisterMessage(IMessageListener listener, params ushort[] msgids)
		{
			for (ushort i = 0; i < msgids.Length; i++) {
				UnRegisterMessage(listener, msgids[i]);
			}
		}

		public void UnRegisterMessage(IMessageListener listener, ushort msgid)
		{
			if (!nodeTrees.ContainsKey(msgid)) {
				Debug.LogError("UnRegisterMessage Error: nodes is not exits this msgid = " + msgid);
				return;
			}
			MessageNodeBase node = nodeTrees[msgid];
			if (node.listener == listener) {
				if (node.next == null) {
					nodeTrees.Remove(msgid);
				} else {
					MessageNodeBase next = node.next;
					nodeTrees[msgid] = next;
					node = null;
				}
				return;
			}
			while (node.next != null && node.next.listener != listener) {
				node = node.next;
			}
			MessageNodeBase removed = node.next;
			if (removed != null) {
				node.next = node.next.next;
				removed = null;
			} else {
				Debug.LogError("UnRegisterMessage Error: nodes is not exits this listener msgid= " + msgid);
			}
		}
		#region IMessageListener implementation
		/// <summary>
		/// The dispatch is the same as in MsgManagerBase, except that async messages run each
		/// listener on a new thread started through ThreadsHelper, named by a fresh IdWorker id.
		/// </summary>
		public override bool HandleMessage(MessageBase msg)
		{
			if(!nodeTrees.ContainsKey(msg.msgID)){
				Debug.LogError("nodeTrees is not exits this msgid"+msg.msgID);
				return false;
			}

			MessageNodeBase current = nodeTrees[msg.msgID];

			do
			{
				Debug.Log("msg name = "+msg.msgID);
				MessageException me = null;
				try{
					if(msg.isAsync){
						// current is declared outside the loop and moves on after this iteration,
						// so the lambda captures a separate copy. Without it, a thread could see a
						// later node or null.
						MessageNodeBase node = current;
						ThreadsHelper.StartThread(new IdWorker().nextId().ToString(),()=>{
							bool result = node.listener.HandleMessage(msg);
							if(!result && msg.errorPriority!=ErrorPriority.ignore)
							{
								Debug.Log("message false!");
								// A failure is handed to ThreadsHelper.QueueOnMainThread, which
								// builds the error entry and calls HandleError. When the listener
								// succeeds, msg.callback runs on the worker thread itself.
								ThreadsHelper.QueueOnMainThread(()=>{
									MessageException ae = new MessageException();
									ErrorHandleEntry aentry = new ErrorHandleEntry();
									aentry.errormsg = msg;
									aentry.errornode = node;
									ae.errorentry = aentry;
									HandleError(ae);
								});
								return;
							}
							if(msg.callback!=null){
								msg.callback(result);
							}
						},true);
					}else{
						if(!current.listener.HandleMessage(msg))
						{
							Debug.Log("message false!");
							throw new MessageException();
						}
					}
				}catch(MessageException e)
				{
					if(e.errorentry==null){
						ErrorHandleEntry entry = new ErrorHandleEntry();
						entry.errormsg =msg;
						e.errorentry = entry;
					}
					me = e;
				}

				if(me!=null){
					switch(msg.errorPriority)
					{
					case ErrorPriority.ignore:
						break;
					case ErrorPriority.warning:
						me.errorentry.errornode = current;
						HandleError(me);
						break;
					case ErrorPriority.exception:
						me.errorentry.errornode = current;
						return HandleError(me);
					case ErrorPriority.system:
						me.errorentry.errornode = current;
						return HandleError(me);
					}
				}

				current = current.next;
			}while(current!=null);

			return true;
		}
		#endregion
		
		public override int MessagePriority()
		{
			return 0;
		}



		public MessageNodeBase GetMessageNode(ushort msgid,IMessageListener listener){
			if(!nodeTrees.ContainsKey(msgid)){
				return null;
			}
			MessageNodeBase node =nodeTrees[msgid];
			while(node!=null){
				if(node.listener==listener){
					return node;
				}else{
					node=node.next;
				}
			}	
			return null;
		}

		/// <summary>
		/// The default false is what HandleMessage returns for the exception and system priorities
		/// unless a subclass overrides this method.
		/// </summary>
		public virtual bool HandleError (MessageException me)
        {
			return false;
        }
	}

	/// <summary>
	/// Holds a batch of messages that Start sends in order through MessageCenter. With the default
	/// onFinish the queue is cleared and set to null, so the transaction can run only once.
	/// </summary>
	public class MsgTransction{
		public List<MessageBase> messageQueen;
		public string id;
		public bool allow = true;
		public Action onCheck;
		public Action onFinish;

		public MsgTransction(){
			messageQueen = new List<MessageBase>();
			onCheck = ()=>{};
			onFinish = ()=>{Destory();};
		}
		public void AddMessage(params MessageBase[] messages){
			messageQueen.AddRange(messages);
		}

		public void Start(){
			// onCheck runs first and may set allow to false. In that case no message is sent, but
			// onFinish still runs.
			onCheck();
			if(!allow)
			{
				onFinish();
				return;
			}
			for(int i=0;i<messageQueen.Count;i++){
				MessageBase msg= messageQueen[i];
				MessageCenter.Instance.SendMsg(msg);
			}
			onFinish();
		}

		void Destory(){
			messageQueen.Clear();
			messageQueen = null;
		}
	}

	

	/// <summary>
	/// Holds a sender, a name and a value; Dispose only clears those three fields. CastValue is a
	/// plain cast, so a wrong type throws InvalidCastException.
	/// </summary>
	public class ObservableMessage : IDisposable
	{
		/// <summary>
		/// 发送者
		/// </summary>
		[SerializeField]
		public object  Sender;

		/// <summary>
		/// 名字
		/// </summary>
		[SerializeField]
		public string  Name;

		/// <summary>
		/// 值
		/// </summary>
		[SerializeField]
		public object  Value;

		/// <summary>
		/// 取结果
		/// </summary>
		public T CastValue<T> () { return (T)Value; }

		#region IDisposable Members

		/// <summary>
		/// Clean it up for return
		/// </summary>
		public void Dispose()
		{
			Name = null;
			// The chained assignment sets both Value and Sender to null.
			this.Value =
			this.Sender = null;
		}
		#endregion
		/// <summary>
		/// 返回值描述
		/// </summary>
		public override string ToString () { return string.Concat ("BindingMessage -", Name, ":", Value); }
	}

}
