/*
 * Holds the packet configs read from the database and keeps them in step with package install,
 * update, delete and content messages. GET_ALL_PACKET_CONFIG fills the dictionary and announces
 * each packet; later cases add tags to a packet found by an order's CreatorID and write it back
 * with DBHelper.InsertOrReplacePacketConfigInfo. Every other case indexes configs, so it needs
 * that first message to have arrived.
 */
using System.Collections.Generic;
using ObdaZa;
using UnityEngine;
using LitJson;

public class PacketDataController : DataControllerBase {

    /// <summary>
    /// Packet ID to config; null until GET_ALL_PACKET_CONFIG arrives.
    /// </summary>
    Dictionary<string, PacketResConfig> configs;

    // Use this for initialization
    void Awake ()
    {
        msgids = new ushort[] {
            ToolMessageHelper.GET_ALL_PACKET_CONFIG,
            ToolMessageHelper.PKG_INSTALL_BEGIN,
            ToolMessageHelper.PKG_INSTALL_SUCCESS,
            ToolMessageHelper.PKG_UPDATE_SUCCESS,
			ToolMessageHelper.PKG_DEL_SUCCESS,
			ToolMessageHelper.PACKET_CONTENT_RECEIVE,
            ToolMessageHelper.PKG_TO_DEL,
		    ToolMessageHelper.GET_CONTENT_BY_CONFIG
		};
        RegisterSelf(this, msgids);
        ConvertInstance();
        Debug.Log("Application.version" + Application.version);
    }

    public override bool HandleMessage(MessageBase msg)
    {
        ushort id = msg.msgID;
        switch (id)
        {

            case ToolMessageHelper.GET_ALL_PACKET_CONFIG:

                configs = DBHelper.GetPacketsDic();

                List<PacketResConfig> beans = new List<PacketResConfig>(configs.Values);
                // Each packet gets a content-config request; those already tagged with type 303
                // are also announced as loaded right away.
                foreach (PacketResConfig bean in beans)
                {
                    ObjectMessage ob_msg = new ObjectMessage(ToolMessageHelper.GET_PACKET_CONTENT_CONFIG, bean);

                    SendMsg(ob_msg);
                    if (bean.Tags.hasType(303))
                    {
                        ObjectMessage local = new ObjectMessage(ToolMessageHelper.PACKAGE_LOADED, bean);
                        SendMsg(local);
                    }
                }
                beans.Clear();

                break;
            case ToolMessageHelper.GET_CONTENT_BY_CONFIG:
                EventMessage em = (msg as EventMessage);
                string key = em.datas[0] as string;
                // The callback always gets a one-element array: the matching config, or null for
                // an empty or unknown key.
                if (!string.IsNullOrEmpty(key) && configs.ContainsKey(key))
                {
                    em.callback.Invoke(new object[] { configs[key] });
                }
                else
                {
                    em.callback.Invoke(new object[1]);
                    Debug.Log("packet configs not have this " + key);
                }
                

                break;
            case ToolMessageHelper.PKG_INSTALL_BEGIN:
                PacketVerInfo verInfo = (msg as ObjectMessage).value as PacketVerInfo;
                PacketResConfig newConfig = new PacketResConfig();
                newConfig.packetid = verInfo.packetid;
                // Any existing entry for this packet is replaced by a fresh config holding only
                // its ID, root URL and the pending-download tag.
                configs[verInfo.packetid] = newConfig;
                newConfig.url = verInfo.Rooturl;

                newConfig.Tags.AddType(new TypeBase(Config.Tag.PENDINGDOWN));
                DBHelper.InsertOrReplacePacketConfigInfo(newConfig);

                break;
            case ToolMessageHelper.PKG_INSTALL_SUCCESS:
                // The install, update and delete success cases each add one tag to a known packet
                // and save it; orders for unknown packets are ignored.
                OrderBase order = (msg as ObjectMessage).value as OrderBase;
                if (configs.ContainsKey(order.CreatorID))
                {
                    configs[order.CreatorID].Tags.AddType(new TypeBase(Config.Tag.DECOMPRESSING));
                    DBHelper.InsertOrReplacePacketConfigInfo(configs[order.CreatorID]);
                }
                break;
            case ToolMessageHelper.PKG_UPDATE_SUCCESS:
                OrderBase updorder = (msg as ObjectMessage).value as OrderBase;
                if (configs.ContainsKey(updorder.CreatorID))
                {
                    configs[updorder.CreatorID].Tags.AddType(new TypeBase(303));
                    DBHelper.InsertOrReplacePacketConfigInfo(configs[updorder.CreatorID]);
                }
                break;
            case ToolMessageHelper.PKG_DEL_SUCCESS:
                OrderBase delorder = (msg as ObjectMessage).value as OrderBase;
                if (configs.ContainsKey(delorder.CreatorID))
                {
                    configs[delorder.CreatorID].Tags.AddType(new TypeBase(Config.Tag.UPDATE));
                    DBHelper.InsertOrReplacePacketConfigInfo(configs[delorder.CreatorID]);
                }
                break;
            case ToolMessageHelper.PACKET_CONTENT_RECEIVE:
                OrderBase contentorder = (msg as ObjectMessage).value as OrderBase;
                List<InfoBase> infos = contentorder.needhandleRes;
                // Content for an unknown packet is dropped; otherwise each loaded text is parsed
                // onto the existing config, saved and announced.
                if (!configs.ContainsKey(contentorder.CreatorID))
                    break;
                for (int i = 0; i < infos.Count; i++)
                {

                    PacketResConfig config = JsonHelper.ReadPacketResConfig((infos[i] as ResloadInfo).data as string, configs[contentorder.CreatorID]);
                    DBHelper.InsertOrReplacePacketConfigInfo(config);
                    ObjectMessage ob_msg = new ObjectMessage(ToolMessageHelper.PACKAGE_LOADED, config);
                    SendMsg(ob_msg);
                }
                break;

            case ToolMessageHelper.PKG_TO_DEL:
                StringMessage dymsg = (msg as StringMessage);
                if (configs.ContainsKey(dymsg.value))
                {
                    // The config is sent with tag 304 before it leaves memory and the database, so
                    // receivers still get the full object.
                    configs[dymsg.value].Tags.AddType(new TypeBase(304));
                    SendMsg(new ObjectMessage(ToolMessageHelper.CALLBACK_RECEIVE_CONTENT, configs[dymsg.value]));
                    configs.Remove(dymsg.value);
                    DBHelper.DelPacketConfig(dymsg.value);
                }
                break;

        }



        return true;
    }
}
