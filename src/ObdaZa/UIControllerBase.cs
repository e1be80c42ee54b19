/*
 * The base of the UI controllers: a bus listener of the UI range (UIManager) that finds its parts by
 * path (GetUI: the MsgUIBehaviour on the child at that path) and unregisters when destroyed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ObdaZa
{
	public class UIControllerBase : MonobehaviorListener
	{
		public ushort[] msgids;

		public void RegisterSelf(IMessageListener listener, params ushort[] msgids)
		{
			this.msgids = this.msgids.Union(msgids).ToArray();
			UIManager.Instance.RegisterMessage(listener, msgids);
		}

		public void UnRegisterSelf(IMessageListener listener, params ushort[] msgids)
		{
			this.msgids = this.msgids.Except(msgids).ToArray();
			UIManager.Instance.UnRegisterMessage(listener, msgids);
		}

		public void SendMsg(MessageBase msg)
		{
			UIManager.Instance.SendMsg(msg);
		}

		/// <summary>The MsgUIBehaviour of the child at path (below this object), or null.</summary>
		public MsgUIBehaviour GetUI(string path)
		{
			Transform child = transform.Find(path);
			return child == null ? null : child.GetComponent<MsgUIBehaviour>();
		}

		/// <summary>Shows a new texture in a RawImage.</summary>
		public void RefreshRawImageTexture(RawImage image, Texture2D texture)
		{
			image.texture = texture;
		}

		protected virtual void OnDestroy()
		{
			if (msgids != null)
			{
				UnRegisterSelf(this, msgids);
			}
		}
	}
}
