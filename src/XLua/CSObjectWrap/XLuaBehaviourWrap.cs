/*
 * Exposes XLuaBehaviour to Lua through native callbacks that take the Lua state pointer and return
 * how many values they leave on the Lua stack. __Register must run first on a state. It builds the
 * instance tables (one method, three getters, three setters) and the class table whose constructor
 * is __CreateInstance. Every callback finds the ObjectTranslator for that state to move objects
 * between C# and Lua. Each callback catches C# exceptions and raises them as Lua errors, so
 * failures reach the script as ordinary errors.
 */
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;

using System;
using UnityEngine;
using XLua;
using DG.Tweening;
using UnityEngine.UI;

namespace XLua.CSObjectWrap
{
	using Utils = XLua.Utils;
    public class XLuaBehaviourWrap 
    {
        /// <summary>
        /// Must run with the state that will later call these functions, because the translator is
        /// looked up by that state.
        /// </summary>
        public static void __Register(RealStatePtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(XLuaBehaviour);
			// The 0, 1, 3, 3 counts match what is registered below: no metamethods, one method,
			// three getters and three setters.
			Utils.BeginObjectRegister(type, L, translator, 0, 1, 3, 3, -1);
			
			Utils.RegisterFunc(L, Utils.METHOD_IDX, "RegisterScript", _m_RegisterScript);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "luaScript", _g_get_luaScript);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "injections", _g_get_injections);
			Utils.RegisterFunc(L, Utils.GETTER_IDX, "scriptEnv", _g_get_scriptEnv);
            
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "luaScript", _s_set_luaScript);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "injections", _s_set_injections);
			Utils.RegisterFunc(L, Utils.SETTER_IDX, "scriptEnv", _s_set_scriptEnv);
            
			Utils.EndObjectRegister(type, L, translator, null, null,
			    null, null, null);

		    // Sets __CreateInstance as the function that runs when scripts call the class table.
		    Utils.BeginClassRegister(type, L, __CreateInstance, 1, 0, 0);
			
			
            
			Utils.EndClassRegister(type, L, translator);
        }

        /// <summary>
        /// The attribute marks this static method as a native-callable Lua C function, so it can be
        /// used as a callback when ahead-of-time compiled.
        /// </summary>
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int __CreateInstance(RealStatePtr L)
        {
            
			try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Calling a table through its __call metamethod passes the table itself first, so
                // XLuaBehaviour() gives a stack of 1, while XLuaBehaviour(x) gives 2 and falls
                // through to the argument error below.
                if(LuaAPI.lua_gettop(L) == 1)
                {
                    
                    XLuaBehaviour __cl_gen_ret = new XLuaBehaviour();
					translator.Push(L, __cl_gen_ret);
                    return 1;
                }
                
            }
            catch(Exception __gen_e) {
                // The exception text, including its stack trace, is appended so the Lua error
                // shows the C# cause.
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            
            // Reached only when the argument count check fails.
            return LuaAPI.luaL_error(L, "invalid arguments to XLuaBehaviour constructor!");
            
        }
        
		
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _m_RegisterScript(RealStatePtr L)
        {
		    try {
            
			    ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Index 1 is the receiver, filled in when scripts use colon syntax such as
                // obj:RegisterScript().
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
            
                
                {
                    
                    gen_to_be_invoked.RegisterScript(  );
                    
                    
                    
                    // Returns 0 because no results are pushed back to Lua.
                    return 0;
                }
                
            }
            catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_luaScript(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                // The field value is pushed as a Lua value, and a null field arrives in Lua as
                // nil.
                translator.Push(L, gen_to_be_invoked.luaScript);
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            // Returns 1 because only the pushed value is returned. The error path above has
            // already left the function.
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_injections(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.injections);
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _g_get_scriptEnv(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                translator.Push(L, gen_to_be_invoked.scriptEnv);
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 1;
        }
        
        
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_luaScript(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                // Index 2 holds the assigned value. GetObject converts it to a TextAsset, and a
                // value of the wrong type makes the cast throw, which is reported as a Lua error.
                gen_to_be_invoked.luaScript = (UnityEngine.TextAsset)translator.GetObject(L, 2, typeof(UnityEngine.TextAsset));
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_injections(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                // The Lua value must convert to an InjectionParam array, or the cast exception
                // turns into a Lua error.
                gen_to_be_invoked.injections = (XLua.InjectionParam[])translator.GetObject(L, 2, typeof(XLua.InjectionParam[]));
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            return 0;
        }
        
        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        static int _s_set_scriptEnv(RealStatePtr L)
        {
		    try {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                XLuaBehaviour gen_to_be_invoked = (XLuaBehaviour)translator.FastGetCSObj(L, 1);
                // Replaces the stored environment table with the assigned LuaTable.
                gen_to_be_invoked.scriptEnv = (XLua.LuaTable)translator.GetObject(L, 2, typeof(XLua.LuaTable));
            } catch(Exception __gen_e) {
                return LuaAPI.luaL_error(L, "c# exception:" + __gen_e);
            }
            // Setters return no values to Lua.
            return 0;
        }
        
		
		
		
		
    }
}
