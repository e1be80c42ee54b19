/*
 * Base scene controller that sends and registers messages through the ScenesManager singleton and
 * tracks its scene's state with an FSMSystem. The state methods use fsm, so initFSM must run
 * before RegisterState, ChangeState or getCurState. preload instantiates the listed dependency
 * listeners once. OnDestroy unregisters the message ids held in msgids.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ObdaZa
{
	/// <summary>
	/// Scene管理器
	/// <para>处理场景资源、跳转、销毁等逻辑</para>
	/// <para>检查场景依赖</para>
	/// 获取场景状态
	/// </summary>
	public class SceneControllerBase:MonobehaviorListener
	{

		public ushort[] msgids;

		public SceneBean curScene;


		public List<MonobehaviorListener> listenerLists;

		public SceneControllerBase() {
		}

		protected void preload(){
			// 实例化依赖资源；
			for (ushort i = 0; i < listenerLists.Count; i++) {				
				GameObject.Instantiate(listenerLists [i]);
			}
			// Clearing the list makes a second preload call do nothing.
			listenerLists.Clear ();

		}

		#region FSM

		FSMSystem fsm;

		protected void initFSM(){
			fsm = new FSMSystem ();
		}

		#endregion



		public void FitUIScreenOrientation(){
			
			// 修改UI方向
			var screenOrientation = curScene.screenOrientation;
			// Landscape left and right send message 15029; every other orientation, including the
			// default case, sends 15030.
			switch (screenOrientation) {
			case ScreenOrientation.Portrait:
				
				SendMsg (new MessageBase (15030));
				break;
			case ScreenOrientation.PortraitUpsideDown:
				
				SendMsg (new MessageBase (15030));
				break;
			case ScreenOrientation.LandscapeRight:
			case ScreenOrientation.LandscapeLeft:
				SendMsg (new MessageBase (15029));
				break;
			default:
				SendMsg (new MessageBase (15030));
				break;

			}
		}


		/// <summary>
		/// 状态跳转
		/// </summary>
		/// <param name="tranID">Tran identifier.</param>
		public void ChangeState(SceneTranID tranID){
			fsm.PerformTransition ((ushort)tranID);
		}

		/// <summary>
		/// Gets the state of the current.
		/// </summary>
		/// <returns>The current state.</returns>
		public ushort getCurState(){
			return fsm.CurrentStateID;
		}


		void Update(){

		}


		void OnDestroy(){
			Debug.Log ("Destory");
			// RegisterSelf does not record ids in msgids, so only ids already stored there are
			// unregistered. Passing the field itself leaves it empty.
			UnRegisterSelf (this, msgids);
			 fsm = null;
		}



		public void RegisterSelf(IMessageListener listener,  params ushort[] msgids)
		{
			Debug.Log ("add node " + name);

			Singleton<ScenesManager>.Instance.RegisterMessage(listener,msgids);

		}

		public void UnRegisterSelf(IMessageListener listener,  params ushort[] msgids)
		{
			// Removes the given ids from this.msgids before unregistering them from the manager.
			this.msgids = this.msgids.Except (msgids).ToArray();
			Singleton<ScenesManager>.Instance.UnRegisterMessage(listener,msgids);
		}

		public void RegisterState(params FSMStateBase[] states){
			fsm.AddState (states);
		}

		public void SendMsg(MessageBase msg){
			Singleton<ScenesManager>.Instance.SendMsg (msg);
		}
	}
}
