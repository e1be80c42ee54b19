using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ObdaZa
{
	public class ApplicationManager :MsgManagerBase<ApplicationManager>
	{
		public void SendMsg (MessageBase msg)
		{
			if (msg.getMessageID () == MessageID.ApplicationMsg) {
				HandleMessage(msg);
			}else{
				MessageCenter.Instance.SendMsg(msg);
			}
		}

		public override bool HandleError (MessageException me)
		{
			SendMsg(new ObjectMessage(12006,me));
			return base.HandleError (me);
		}
	}

	public class ApplicationController : MonobehaviorListener
	{
		public ushort[] msgids;
		public SceneBean nextScene;
		public SceneBean curScene;
		public Action onScreenOrientationChangeBegin;
		public Action onScreenOrientationChangeEnd;

		FSMSystem fsm;

		void Update(){
			fsm.CurrentState.Reason();
			fsm.CurrentState.Act();
		}
		protected void initFSM(){
			fsm = new FSMSystem();
		}

		public void ChangeState(ApplicationTranID tranID){
			#if UNITY_EDITOR
			string log="ChangeState ";
			if(curScene!=null)
				log+="from scene:"+curScene.name;
			if(nextScene!=null)
				log+=" to scene:"+nextScene.name;
			Debug.Log (log);
			#endif
			fsm.PerformTransition ((ushort)tranID);
		}

		public ushort getCurState(){
			return 	fsm.CurrentStateID;
		}

		public void RegisterState(params FSMStateBase[] states){
			fsm.AddState(states);
		}

		public void RegisterSelf (IMessageListener listener, params ushort[] msgids)
		{
			this.msgids=this.msgids.Union(msgids).ToArray();
			Singleton<ApplicationManager>.Instance.RegisterMessage (listener, msgids);
		}
		
		public void UnRegisterSelf (IMessageListener listener, params ushort[] msgids)
		{
			this.msgids=this.msgids.Except(msgids).ToArray();
			Singleton<ApplicationManager>.Instance.UnRegisterMessage (listener, msgids);
		}

		public void SendMsg(MessageBase msg){
			Singleton<ApplicationManager>.Instance.SendMsg (msg);
		}

		public virtual void LoadSceneAsync()
		{
			StartCoroutine(_LoadSceneAsync());
		}
		IEnumerator _LoadSceneAsync(){
			yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (curScene.name,UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

		public void ChangeScreenOrientation(){
			if(onScreenOrientationChangeBegin!=null){
				onScreenOrientationChangeBegin();
			}
			StartCoroutine(_checkScreenOrientation());
		}
		IEnumerator _checkScreenOrientation(){
			while(Screen.orientation!=nextScene.screenOrientation){
				if(nextScene.forceScreenOrientation){
					Debug.Log("forceScreenOrientation");
					Screen.orientation=nextScene.screenOrientation;
				}
				Debug.LogWarning(Screen.orientation);
				yield return null;
			}
			if(onScreenOrientationChangeEnd!=null){
				Debug.LogWarning("onScreenOrientationChangeEnd");
				onScreenOrientationChangeEnd();
			}
			StopCoroutine(_checkScreenOrientation());

		}

		void OnDestroy(){
			if(msgids!=null){
				UnRegisterSelf(this,msgids);
			}
		}
	}
}
