/*
 * OrderBase holds what every order shares: a generated id and the creator id that groups orders.
 * It also holds a next link that chains one creator's orders, the message id lists, and the
 * resources the order must handle. OrderBean is a flat record of an order's fields plus a creation
 * timestamp.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObdaZa
{
	public class OrderBase
	{

		public string tag { get; set; }

		public long id;
		public string CreatorID;
		public OrderBase next;
		public OrderType type { get; protected set; }
		//生成是否立即获取task
		public bool autoStartTask = false;
		// 自动分配tasker
		public bool autoAssignTask = true;
		public List<ushort> OrderFinishTargetMsgID = new List<ushort>();
		public List<ushort> updateOrderTargetMsgID = new List<ushort>();
		public bool needsave = false;
		public List<InfoBase> needhandleRes = new List<InfoBase>();

		public OrderBase(){
			// Each order draws its id from a new IdWorker at construction.
			id = new IdWorker ().nextId ();
			autoAssignTask = true;
		}

		/// <summary>
		/// Leaves both message id lists null, so nothing may use them after this call.
		/// </summary>
		public virtual void deleteself(){
			OrderFinishTargetMsgID.Clear ();
			updateOrderTargetMsgID.Clear ();
			OrderFinishTargetMsgID = null;
			updateOrderTargetMsgID = null;
		}

		public virtual void deleteHandleRes(InfoBase info){

			needhandleRes.Remove (info);

		}

		/// <summary>
		/// Linear search that returns the first resource with the given id, or null when none
		/// matches.
		/// </summary>
		public virtual InfoBase getInfo(long fid){
			for (ushort i = 0; i < needhandleRes.Count; i++) {
				var info = needhandleRes [i];
				if (info.id == fid) {
					return info;
				}
			}
			return null;
		}

	}




	public class OrderBean{

		public string id;
		public string tag;
		public int type;
		public float progress;
		public int autoStartTask=0;
		public string CreatorID;
		/// <summary>
		/// Local time at construction, four-digit year through seconds, with no separators.
		/// </summary>
		public string CreatedTime = DateTime.Now.ToString ("yyyyMMddHHmmss");
		public List<ushort> orderFinishMsgID, orderTaskFinishMsgID;

		public OrderBean(){			
		}


		public OrderBean(string id, string tag, int type, float progress, int autoStartTask, string CreatorID, List<ushort> orderFinishMsgID, List<ushort> orderTaskFinishMsgID )
		{
			this.id = id;
			this.tag = tag;
			this.type = type;
			this.progress = progress;
			this.autoStartTask = autoStartTask;
			this.CreatorID = CreatorID;
			this.orderFinishMsgID = orderFinishMsgID;
			this.orderTaskFinishMsgID=orderTaskFinishMsgID;

		}
	}
	





}
