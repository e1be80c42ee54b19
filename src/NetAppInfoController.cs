/*
 * Turns web responses about a user's apps into lists of AppInfoBean. Messages 9013 and 9014 carry
 * a NetMessage whose param and callback are passed to WebHelper. When the response list arrives,
 * the matching Finish method converts it, and the caller's callback receives the converted list.
 * Owned apps copy their usage fields and get Has true; free apps copy only identity and URL fields
 * and get Has false. Message 9012 is accepted but does nothing.
 */
using static RequestBean;
using static ResponseBean;
using ObdaZa;
using System;
using System.Collections.Generic;

public class NetAppInfoController : NetControllerBase
{
	private void Awake()
	{
		msgids = new ushort[3] { 9012, 9013, 9014 };
		RegisterSelf(this, msgids);
	}

	public override bool HandleMessage(MessageBase msg)
	{
		switch (msg.msgID)
		{
		case 9012:
			break;
		case 9013:
		{
			NetMessage netMessage = msg as NetMessage;
			// The param is cast with as, so a param of any other type reaches WebHelper as null.
			getAllUserApp(netMessage, netMessage.param as LoginBean, netMessage.callback);
			break;
		}
		case 9014:
		{
			NetMessage netMessage = msg as NetMessage;
			getFreeUserApp(netMessage, netMessage.param as FreeAppBean, netMessage.callback);
			break;
		}
		}
		return true;
	}

	public void getAllUserApp(MessageBase msg, LoginBean param, Action<object> callback)
	{
		// The conversion runs inside the WebHelper callback, so callback is invoked only when the
		// response arrives, not before this method returns.
		Action<List<getallUserAppBean>> back = delegate(List<getallUserAppBean> list)
		{
			callback(getAllUserAppFinish(msg, list));
		};
		WebHelper.getAllUserApp(GetInstanceID().ToString(), param, back);
	}

	private List<AppInfoBean> getAllUserAppFinish(MessageBase msg, List<getallUserAppBean> userapps)
	{
		List<AppInfoBean> list = new List<AppInfoBean>();
		for (ushort num = 0; num < userapps.Count; num++)
		{
			getallUserAppBean userApp = userapps[num];
			// Conversion stops at the first null entry or empty mid and returns only the entries
			// before it; for example, [a, b with empty mid, c] yields just a.
			if (userApp == null || string.IsNullOrEmpty(userApp.mid))
			{
				return list;
			}
			AppInfoBean appInfoBean = new AppInfoBean();
			appInfoBean.Cid = userApp.cid;
			appInfoBean.Mid = userApp.mid;
			appInfoBean.Cname = userApp.cName;
			appInfoBean.Url = userApp.url;
			appInfoBean.ActivateTime = userApp.activateTime;
			appInfoBean.LastUseTime = userApp.lastUseTime;
			appInfoBean.UseProgress = userApp.useProgress;
			appInfoBean.UsedTime = userApp.usedTime;
			appInfoBean.Openid = userApp.openid;
			appInfoBean.Other = userApp.other;
			// Has marks an app the user already owns, in contrast to the free list.
			appInfoBean.Has = true;
			list.Add(appInfoBean);
		}
		return list;
	}

	private void getFreeUserApp(MessageBase msg, FreeAppBean param, Action<object> callback)
	{
		UnityEngine.Debug.Log("getFreeUserAppBean");
		Action<List<getFreeUserAppBean>> back = delegate(List<getFreeUserAppBean> list)
		{
			UnityEngine.Debug.Log("getFreeUserAppBean = " + list.Count);
			callback(getFreeUserAppFinish(msg, list));
		};
		WebHelper.getFreeUserApp(GetInstanceID().ToString(), param, back);
	}

	private List<AppInfoBean> getFreeUserAppFinish(MessageBase msg, List<getFreeUserAppBean> freeapps)
	{
		List<AppInfoBean> list = new List<AppInfoBean>();
		for (ushort num = 0; num < freeapps.Count; num++)
		{
			getFreeUserAppBean freeApp = freeapps[num];
			// Same cut-off rule as for owned apps: the first null entry or empty mid ends the
			// list.
			if (freeApp == null || string.IsNullOrEmpty(freeApp.mid))
			{
				return list;
			}
			AppInfoBean appInfoBean = new AppInfoBean();
			appInfoBean.Cid = freeApp.cid;
			appInfoBean.Mid = freeApp.mid;
			appInfoBean.Cname = freeApp.cName;
			appInfoBean.Url = freeApp.url;
			appInfoBean.Has = false;
			list.Add(appInfoBean);
		}
		UnityEngine.Debug.Log("getFreeUserAppBean");
		return list;
	}

	public override void HandleError(MessageException e)
	{
		base.HandleError(e);
	}
}
