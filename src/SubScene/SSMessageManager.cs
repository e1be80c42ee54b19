/*
 * Routes named C# events to handlers. ReceiveMessage wraps an event in an SSMessage, appends it to
 * a linked list and dispatches it at once, and HandleMessage removes it again after its handler
 * runs. Model loads are relayed through the LoadModel event and studio data goes to
 * StudioDataManager. Warnings go to the Unity log, and errors are shown by running a Lua chunk in
 * XLuaLoader's environment.
 */
using XLua;
using UnityEngine;
using UnityEngine.Events;
using SceneStudio;
using DalvoRia;
using System.Collections.Generic;
using System.Linq;

namespace SubScene
{
    public class SSMessageManager : SSSingleton<SSMessageManager>
    {
        #region 属性
        /// <summary>
        /// Messages that are currently being handled, with the last entry used to number the next
        /// one.
        /// </summary>
        private LinkedList<SSMessage> messageLinkedList;

        public StringEvent LoadModel = new StringEvent();
        #endregion

        #region 与SSTCP之外的c#脚本交互
        private List<string> fileList;

        protected SSMessageManager()
        {
            messageLinkedList = new LinkedList<SSMessage>();

            // The seed message gives ReceiveMessage a Last entry to read on its first call.
            SSMessage message = new SSMessage();
            message.ID = 0;

            messageLinkedList.AddFirst(message);
        }

        ///<summary>接收c#消息</summary>
        public void ReceiveMessage(string eventName, object value = null, GameObject gameObject = null)
        {
            SSMessage message = new SSMessage();
            // Because ++ is postfix, the new message takes the last entry's ID and that entry's
            // counter then rises. With only the seed (ID 0) present, the message gets 0 and the
            // seed becomes 1.
            message.ID = messageLinkedList.Last.Value.ID++;
            message.gameObject = gameObject;
            message.EventName = eventName;
            message.Value = value;
            messageLinkedList.AddAfter(messageLinkedList.Last, message);

            // Handling is synchronous, so LoadModel listeners run before ReceiveMessage returns.
            HandleMessage(message);
        }

        ///<summary>处理c#发来的消息</summary>
        void HandleMessage(SSMessage message)
        {
            // Cases that read Value cast it to string, so callers must pass a string or null
            // there.
            switch (message.EventName)
            {
                case "LoadModel":
                    LoadModel.Invoke((string)message.Value);
                    break;
                case "LoadStudioData":
                    LoadStudioData((string)message.Value);
                    break;
                case "DataLoadedCompleted":
                    CSharpCallLua("DataLoadedCompleted");
                    break;
                case "ThrowWarningException":
                    ThrowWarningException((string)message.Value);
                    break;
                case "ThrowErrorException":
                    CSharpCallLua("ThrowErrorException", (string)message.Value);
                    break;
                case "Clear":
                    // Drops every LoadModel listener and every listed message but the seed, which
                    // numbers the next one.
                    LoadModel.RemoveAllListeners();
                    while (messageLinkedList.Count > 1) messageLinkedList.RemoveLast();
                    break;
                default:
                    // Unknown names are reported through the Lua error path, with the name
                    // attached.
                    CSharpCallLua("ThrowErrorException", "UnkonwnEventName:" + message.EventName);
                    break;
            }
            // Remove finds the message by value, and after Clear it is already gone, so nothing is
            // removed.
            messageLinkedList.Remove(message);
        }

        ///<summary>加载Studio数据(无Gameview的部分)</summary>
        void LoadStudioData(string wwwPath)
        {
            Singleton<StudioDataManager>.Instance.Load(wwwPath);
        }

        ///<summary>抛出警告异常</summary>
        void ThrowWarningException(string warningException)
        {
            Debug.LogWarning(warningException);
        }
        #endregion

        #region 与Lua交互
        ///<summary>C#调用Lua函数</summary>
        [CSharpCallLua]
        void CSharpCallLua(string name, string content = "")
        {
            string luaChunk = "";
            if (name == "UnkonwnEventName" || name == "ThrowErrorException")
            {
                Debug.LogError(content);
                // The chunk stores the escaped text as ErrorContent through _Global, then
                // activates LuaBehavior_Error under the ErrorController object.
                luaChunk = @"_Global:SetData('ErrorContent','" + EscapeLuaString(content) + @"')CS.UnityEngine.GameObject.Find('ErrorController').transform:Find('LuaBehavior_Error').gameObject:SetActive(true)";
            }

            // The environment is a table of the loader's own LuaEnv that falls back to its globals
            // (CS among them); _Global inside the chunk is the XLuaLoader instance.
            LuaEnv luaEnv = XLuaLoader.Instance.luaEnv;
            LuaTable scriptEnv = luaEnv.NewTable();
            LuaTable meta = luaEnv.NewTable();
            meta.Set("__index", luaEnv.Global);
            scriptEnv.SetMetaTable(meta);
            scriptEnv.Set("_Global", XLuaLoader.Instance);
            XLuaLoader.Instance.luaEnv.DoString(luaChunk, "LuaBehaviour", scriptEnv);

            Debug.Log("[CSharpCallLua] has called!");
        }

        ///<summary>转义Lua单引号字符串内容</summary>
        static string EscapeLuaString(string value)
        {
            if (value == null)
            {
                return "";
            }
            // Backslashes are doubled first so that those added for quotes and line breaks are not
            // doubled again. The text it's becomes it\'s and a newline becomes \n, which keeps
            // everything inside one single-quoted Lua string.
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }
        #endregion
    }

    /// <summary>
    /// Carries one event: its number, an optional source object, the event name and its payload.
    /// </summary>
    class SSMessage
    {
        private int _id;
        private GameObject _gameObject;
        private string _eventName;
        private object _value;

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public GameObject gameObject
        {
            get
            {
                return _gameObject;
            }
            set
            {
                _gameObject = value;
            }
        }
        public string EventName
        {
            get
            {
                return _eventName;
            }
            set
            {
                _eventName = value;
            }
        }
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }
}
