/*
 * Lets C# code call a Lua function, held by a registry reference in its LuaEnv, through ordinary
 * typed delegates. GetDelegateByType compares a requested delegate Type with a fixed list of exact
 * types. On a match it binds one of this bridge's instance methods. Each of those methods follows
 * the same steps on the environment's single raw Lua state: push the error handler, push the
 * function, convert and push each C# argument in parameter order, make a protected call, turn a
 * failed call into a C# exception, copy out at most one result, and reset the stack to its
 * pre-call height. Because all bridges of one environment share that stack, each method must leave
 * it as it found it when the call succeeds.
 */
using System;

using System.Collections.Generic;
using LuaAPI = XLua.LuaDLL.Lua;

namespace XLua
{
    /// <summary>
    /// Each instance wraps the one Lua reference passed to its constructor. Every invocation method
    /// below reads only the inherited luaEnv, luaReference and errorFuncRef members plus its own
    /// parameters.
    /// </summary>
    public class DelegateBridge : DelegateBridgeBase
    {
        

        /// <summary>
        /// Hands the registry reference and the owning environment to the base, which supplies the
        /// luaEnv, luaReference and errorFuncRef members used by the invocation methods. This
        /// constructor sets no other state.
        /// </summary>
        public DelegateBridge(int reference, LuaEnv luaenv)
            : base(reference, luaenv)
        {
			
        }		
        
        /// <summary>
        /// Calls the referenced Lua function with one integer and discards any results.
        /// Action&lt;int&gt;, UnityAction&lt;int&gt; and PCMSetPositionCallback all bind here
        /// because each is a void delegate taking a single int.
        /// </summary>
        public void __Gen_Delegate_Imp0(Int32 p0)
        {
            
            // Raw state of the owning environment. Every push and the call below work on this one
            // stack, so the index arithmetic that follows is relative to its current top.
            IntPtr L = luaEnv.rawL;
            // The code treats the returned value as the stack index of the error handler it just
            // placed. The rest of the method depends on this: the function lands at errFunc + 1,
            // arguments sit above it, and errFunc - 1 is the height before this call. For example,
            // with 4 values already on the stack, errFunc is 5, the function is at 6 and the
            // integer at 7.
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            // The function must go on before its arguments, because lua_pcall expects the callee
            // directly below the values it is given.
            LuaAPI.lua_getref(L, luaReference);
            // This single push is the one argument that the 1 in the lua_pcall below counts. A
            // mismatch between pushes and that count would shift which value Lua treats as the
            // function.
            LuaAPI.xlua_pushinteger(L, p0);
            
            
            
            // Runs the function in protected mode with errFunc as message handler, 1 argument and
            // 0 results. A nonzero status means the Lua code raised an error. The error value then
            // sits on top, and the exception helper is given errFunc - 1, the height the stack had
            // before this call.
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            // On success pcall has already popped the function and its argument, leaving only the
            // handler above the old top. Setting the top to errFunc - 1 removes it, so in the
            // example above the stack goes back to 4 values.
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The same steps with one Boolean pushed as a Lua boolean. Both Action&lt;bool&gt; and
        /// UnityAction&lt;bool&gt; bind here.
        /// </summary>
        public void __Gen_Delegate_Imp1(Boolean p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushboolean(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Passes the whole object array as one Lua argument rather than spreading its elements.
        /// That is why lua_pcall is told 1 argument however long the array is.
        /// </summary>
        public void __Gen_Delegate_Imp2(object[] p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            // The translator is fetched only in methods that push a parameter the raw push calls
            // cannot handle directly.
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs Action&lt;object&gt;. The value can be of any runtime type and goes through
        /// PushAny, like the other object- and interface-typed parameters in this class.
        /// </summary>
        public void __Gen_Delegate_Imp3(object p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The parameterless shape: only the function is pushed. Action, UnityAction and the
        /// OnEvent delegate type matched in GetDelegateByType all bind here.
        /// </summary>
        public void __Gen_Delegate_Imp4()
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            
            
            
            
            // 0 arguments and 0 results. Whatever the Lua function returns is dropped by pcall
            // itself, so nothing extra is left above the handler.
            if (LuaAPI.lua_pcall(L, 0, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// One string argument pushed with lua_pushstring. Action&lt;string&gt; and
        /// UnityAction&lt;string&gt; bind here.
        /// </summary>
        public void __Gen_Delegate_Imp5(String p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushstring(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Two arguments, pushed left to right, so Lua receives the WWW object first and the string
        /// second. The 2 passed to lua_pcall has to match these two pushes.
        /// </summary>
        public void __Gen_Delegate_Imp6(UnityEngine.WWW p0, String p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            LuaAPI.lua_pushstring(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The float goes through lua_pushnumber, which takes a double, so it widens implicitly.
        /// For example, 0.1f arrives in Lua as about 0.100000001490116, not as exactly 0.1. The int
        /// follows as the second argument.
        /// </summary>
        public void __Gen_Delegate_Imp7(Single p0, Int32 p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushnumber(L, p0);
            LuaAPI.xlua_pushinteger(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Pointer event data is a class, so it goes through the translator's Push rather than
        /// PushAny.
        /// </summary>
        public void __Gen_Delegate_Imp8(UnityEngine.EventSystems.PointerEventData p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Same one-argument shape for the LeanFinger parameter type. It is matched only when the
        /// exact Action type of that parameter is requested.
        /// </summary>
        public void __Gen_Delegate_Imp9(Lean.LeanFinger p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Vector2 is a struct and goes through the translator's dedicated PushUnityEngineVector2
        /// rather than a general Push. Action&lt;Vector2&gt; and UnityAction&lt;Vector2&gt; bind
        /// here.
        /// </summary>
        public void __Gen_Delegate_Imp10(UnityEngine.Vector2 p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushUnityEngineVector2(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The float is widened to double for lua_pushnumber, as in the float/int method above.
        /// Action&lt;float&gt; and UnityAction&lt;float&gt; bind here.
        /// </summary>
        public void __Gen_Delegate_Imp11(Single p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushnumber(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;BaseEventData&gt;, with the event data passed as a single
        /// translated object.
        /// </summary>
        public void __Gen_Delegate_Imp12(UnityEngine.EventSystems.BaseEventData p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// This method and the sixteen that follow have the same shape, backing
        /// ExecuteEvents.EventFunction&lt;T&gt;. The handler, typed as an interface, goes through
        /// PushAny, then the BaseEventData goes through Push, and Lua receives them in that order.
        /// Only the first parameter type differs. Each T still needs its own method, because an
        /// EventFunction&lt;IPointerExitHandler&gt; cannot bind to a method whose first parameter
        /// is IPointerEnterHandler.
        /// </summary>
        public void __Gen_Delegate_Imp13(UnityEngine.EventSystems.IPointerEnterHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            // Interface-typed argument, so PushAny is used rather than a typed Push overload.
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IPointerExitHandler&gt; variant, with the same argument order and
        /// conversions as the method above.
        /// </summary>
        public void __Gen_Delegate_Imp14(UnityEngine.EventSystems.IPointerExitHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IPointerDownHandler&gt; variant: handler through PushAny, event data
        /// through Push.
        /// </summary>
        public void __Gen_Delegate_Imp15(UnityEngine.EventSystems.IPointerDownHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IPointerUpHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp16(UnityEngine.EventSystems.IPointerUpHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IPointerClickHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp17(UnityEngine.EventSystems.IPointerClickHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IInitializePotentialDragHandler&gt; variant of the same two-argument
        /// call.
        /// </summary>
        public void __Gen_Delegate_Imp18(UnityEngine.EventSystems.IInitializePotentialDragHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IBeginDragHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp19(UnityEngine.EventSystems.IBeginDragHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IDragHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp20(UnityEngine.EventSystems.IDragHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IEndDragHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp21(UnityEngine.EventSystems.IEndDragHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IDropHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp22(UnityEngine.EventSystems.IDropHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IScrollHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp23(UnityEngine.EventSystems.IScrollHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IUpdateSelectedHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp24(UnityEngine.EventSystems.IUpdateSelectedHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;ISelectHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp25(UnityEngine.EventSystems.ISelectHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IDeselectHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp26(UnityEngine.EventSystems.IDeselectHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;IMoveHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp27(UnityEngine.EventSystems.IMoveHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;ISubmitHandler&gt; variant of the same two-argument call.
        /// </summary>
        public void __Gen_Delegate_Imp28(UnityEngine.EventSystems.ISubmitHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// EventFunction&lt;ICancelHandler&gt; variant and the last of the handler/event-data
        /// methods.
        /// </summary>
        public void __Gen_Delegate_Imp29(UnityEngine.EventSystems.ICancelHandler p0, UnityEngine.EventSystems.BaseEventData p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs InputField.OnValidateInput and is the only method here that returns a Char. A
        /// string, an int and a Char go to Lua, and one value comes back as the Char to return.
        /// </summary>
        public System.Char __Gen_Delegate_Imp30(String p0, Int32 p1, Char p2)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushstring(L, p0);
            LuaAPI.xlua_pushinteger(L, p1);
            // Char converts implicitly to int here, so Lua sees the character code as a number,
            // not a one-letter string. For example, 'A' is passed as 65.
            LuaAPI.xlua_pushinteger(L, p2);
            
            
            
            // 3 arguments and exactly 1 result. pcall pads a missing result with nil and drops any
            // extras, so exactly one value sits at errFunc + 1 afterwards.
            if (LuaAPI.lua_pcall(L, 3, 1, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            // The single result has taken the function's old slot, just above the handler. It is
            // read as an integer and cast to Char, so a Lua return of 66 yields 'B'. It has to be
            // copied out before the settop below discards it.
            Char __gen_ret = (Char)LuaAPI.xlua_tointeger(L, errFunc + 1);
            // Removes the handler and the result together, restoring the pre-call height before
            // the copied value is returned.
            LuaAPI.lua_settop(L, errFunc - 1);
            return __gen_ret;
        }
        /// <summary>
        /// Backs AsyncCallback. The IAsyncResult interface argument goes through PushAny.
        /// </summary>
        public void __Gen_Delegate_Imp31(System.IAsyncResult p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs Func&lt;ILayoutElement, float&gt;: one interface argument in, one number out.
        /// lua_tonumber gives 0 for a result Lua cannot convert to a number, including nil.
        /// </summary>
        public System.Single __Gen_Delegate_Imp32(UnityEngine.UI.ILayoutElement p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.PushAny(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 1, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            // The result at errFunc + 1 is narrowed to float by the cast. For example, 1.5
            // survives exactly, while 0.1 becomes the nearest float.
            Single __gen_ret = (Single)LuaAPI.lua_tonumber(L, errFunc + 1);
            LuaAPI.lua_settop(L, errFunc - 1);
            return __gen_ret;
        }
        /// <summary>
        /// Backs AudioClip.PCMReaderCallback. The float array is passed as one value through Push,
        /// not element by element. Nothing is read back after the call.
        /// </summary>
        public void __Gen_Delegate_Imp33(Single[] p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs VideoPlayer.EventHandler, passing only the player object.
        /// </summary>
        public void __Gen_Delegate_Imp34(UnityEngine.Video.VideoPlayer p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs VideoPlayer.ErrorEventHandler: the player, then the message string via
        /// lua_pushstring.
        /// </summary>
        public void __Gen_Delegate_Imp35(UnityEngine.Video.VideoPlayer p0, String p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            LuaAPI.lua_pushstring(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs VideoPlayer.TimeEventHandler: the player, then a double pushed as-is through
        /// lua_pushnumber.
        /// </summary>
        public void __Gen_Delegate_Imp36(UnityEngine.Video.VideoPlayer p0, Double p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            LuaAPI.lua_pushnumber(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs VideoPlayer.FrameReadyEventHandler. The Int64 goes through lua_pushint64, not the
        /// lua_pushnumber used for doubles elsewhere in this class.
        /// </summary>
        public void __Gen_Delegate_Imp37(UnityEngine.Video.VideoPlayer p0, Int64 p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            LuaAPI.lua_pushint64(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The Scene struct and the LoadSceneMode enum both go through translator Push, Scene
        /// first, matching UnityAction&lt;Scene, LoadSceneMode&gt;.
        /// </summary>
        public void __Gen_Delegate_Imp38(UnityEngine.SceneManagement.Scene p0, UnityEngine.SceneManagement.LoadSceneMode p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;Scene&gt;, passing one Scene.
        /// </summary>
        public void __Gen_Delegate_Imp39(UnityEngine.SceneManagement.Scene p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;Scene, Scene&gt;: two scenes pushed in parameter order, so the
        /// first C# argument is Lua's first parameter.
        /// </summary>
        public void __Gen_Delegate_Imp40(UnityEngine.SceneManagement.Scene p0, UnityEngine.SceneManagement.Scene p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            translator.Push(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// One ObservableMessage object pushed through the translator, backing the Action of that
        /// type.
        /// </summary>
        public void __Gen_Delegate_Imp41(ObdaZa.ObservableMessage p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs the readJsonFinish delegate. The whole Dictionary&lt;string, string&gt; is pushed
        /// as a single value, so Lua receives one argument.
        /// </summary>
        public void __Gen_Delegate_Imp42(System.Collections.Generic.Dictionary<String, String> p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs Action&lt;int, object&gt;: the int through the raw integer push, then the object
        /// through PushAny, in that order.
        /// </summary>
        public void __Gen_Delegate_Imp43(Int32 p0, object p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.xlua_pushinteger(L, p0);
            translator.PushAny(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs Func&lt;bool&gt;: no arguments, one result. lua_toboolean follows Lua truth, so
        /// only nil and false read as false and 0 reads as true. A Lua function that returns
        /// nothing yields nil after pcall's padding, and so false.
        /// </summary>
        public System.Boolean __Gen_Delegate_Imp44()
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            
            
            
            if (LuaAPI.lua_pcall(L, 0, 1, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            // Copied out before settop, which would otherwise discard the result along with the
            // handler.
            Boolean __gen_ret = LuaAPI.lua_toboolean(L, errFunc + 1);
            LuaAPI.lua_settop(L, errFunc - 1);
            return __gen_ret;
        }
        /// <summary>
        /// Backs Action&lt;Exception&gt;, pushing the exception object through the translator.
        /// </summary>
        public void __Gen_Delegate_Imp45(System.Exception p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;AudioClip&gt;, with one translated clip argument.
        /// </summary>
        public void __Gen_Delegate_Imp46(UnityEngine.AudioClip p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// The double is pushed unchanged. UnityAction&lt;double&gt; and Action&lt;double&gt; both
        /// bind here.
        /// </summary>
        public void __Gen_Delegate_Imp47(Double p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushnumber(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;GameObject&gt;, with one translated object argument.
        /// </summary>
        public void __Gen_Delegate_Imp48(UnityEngine.GameObject p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;Texture&gt;, with one translated object argument.
        /// </summary>
        public void __Gen_Delegate_Imp49(UnityEngine.Texture p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs UnityAction&lt;Transform&gt;, with one translated object argument.
        /// </summary>
        public void __Gen_Delegate_Imp50(UnityEngine.Transform p0)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            ObjectTranslator translator = luaEnv.translator;
            LuaAPI.lua_getref(L, luaReference);
            translator.Push(L, p0);
            
            
            
            if (LuaAPI.lua_pcall(L, 1, 0, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            LuaAPI.lua_settop(L, errFunc - 1);
        }
        /// <summary>
        /// Backs Func&lt;double, double, double&gt;: two numbers in, one number out. For example, a
        /// Lua function returning the sum of its arguments, called with 1.5 and 2, returns 3.5. A
        /// result that is not convertible to a number reads as 0.
        /// </summary>
        public System.Double __Gen_Delegate_Imp51(Double p0, Double p1)
        {
            
            IntPtr L = luaEnv.rawL;
            int errFunc = LuaAPI.load_error_func(L, errorFuncRef);
            LuaAPI.lua_getref(L, luaReference);
            LuaAPI.lua_pushnumber(L, p0);
            LuaAPI.lua_pushnumber(L, p1);
            
            
            
            if (LuaAPI.lua_pcall(L, 2, 1, errFunc) != 0) 
                luaEnv.ThrowExceptionFromError(errFunc - 1);
            
            // Reading at errFunc + 1 works because the one requested result took the function's
            // slot, directly above the handler.
            Double __gen_ret = (Double)LuaAPI.lua_tonumber(L, errFunc + 1);
            LuaAPI.lua_settop(L, errFunc - 1);
            return __gen_ret;
        }
        
		/// <summary>
		/// Initialised as a zero-length array. An array cannot grow, so it holds no bridges unless
		/// the field itself is replaced.
		/// </summary>
		internal static DelegateBridge[] DelegateBridgeList = new DelegateBridge[] {} ;
		
		/// <summary>
		/// The initializer sets false, then the static constructor sets true. Any outside read
		/// first triggers type initialization, so it sees true unless some code has assigned the
		/// field.
		/// </summary>
		public static bool Gen_Flag = false;
		static DelegateBridge()
		{
			Gen_Flag = true;
		}
		/// <summary>
		/// Returns a new delegate of the requested type bound to this instance, so invoking it
		/// calls this bridge's Lua function. Matching uses exact Type equality, checked top to
		/// bottom, with no subtype or signature matching. An unlisted type, including one derived
		/// from a listed type, gets null. Each call allocates a fresh delegate.
		/// </summary>
		public override Delegate GetDelegateByType(Type type)
		{
			// Action<int>, UnityAction<int> and PCMSetPositionCallback share Imp0 because each is
			// void with one int parameter. The same reuse applies below wherever several types map
			// to one method.
			if (type == typeof(System.Action<System.Int32>))
			{
				return new System.Action<System.Int32>(__Gen_Delegate_Imp0);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<System.Int32>))
			{
				return new UnityEngine.Events.UnityAction<System.Int32>(__Gen_Delegate_Imp0);
			}
			// Binds to Imp0 only because this delegate type also takes a single int and returns
			// void.
			if (type == typeof(UnityEngine.AudioClip.PCMSetPositionCallback))
			{
				return new UnityEngine.AudioClip.PCMSetPositionCallback(__Gen_Delegate_Imp0);
			}
			if (type == typeof(System.Action<System.Boolean>))
			{
				return new System.Action<System.Boolean>(__Gen_Delegate_Imp1);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<System.Boolean>))
			{
				return new UnityEngine.Events.UnityAction<System.Boolean>(__Gen_Delegate_Imp1);
			}
			if (type == typeof(System.Action<System.Object[]>))
			{
				return new System.Action<System.Object[]>(__Gen_Delegate_Imp2);
			}
			if (type == typeof(System.Action<System.Object>))
			{
				return new System.Action<System.Object>(__Gen_Delegate_Imp3);
			}
			if (type == typeof(System.Action))
			{
				return new System.Action(__Gen_Delegate_Imp4);
			}
			if (type == typeof(UnityEngine.Events.UnityAction))
			{
				return new UnityEngine.Events.UnityAction(__Gen_Delegate_Imp4);
			}
			// This delegate type binds to the parameterless Imp4, so it must take no arguments and
			// return void.
			if (type == typeof(ObdaZa.SenseBehaviourHandler.OnEvent))
			{
				return new ObdaZa.SenseBehaviourHandler.OnEvent(__Gen_Delegate_Imp4);
			}
			if (type == typeof(System.Action<System.String>))
			{
				return new System.Action<System.String>(__Gen_Delegate_Imp5);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<System.String>))
			{
				return new UnityEngine.Events.UnityAction<System.String>(__Gen_Delegate_Imp5);
			}
			if (type == typeof(System.Action<UnityEngine.WWW, System.String>))
			{
				return new System.Action<UnityEngine.WWW, System.String>(__Gen_Delegate_Imp6);
			}
			if (type == typeof(System.Action<System.Single, System.Int32>))
			{
				return new System.Action<System.Single, System.Int32>(__Gen_Delegate_Imp7);
			}
			if (type == typeof(System.Action<UnityEngine.EventSystems.PointerEventData>))
			{
				return new System.Action<UnityEngine.EventSystems.PointerEventData>(__Gen_Delegate_Imp8);
			}
			if (type == typeof(System.Action<Lean.LeanFinger>))
			{
				return new System.Action<Lean.LeanFinger>(__Gen_Delegate_Imp9);
			}
			if (type == typeof(System.Action<UnityEngine.Vector2>))
			{
				return new System.Action<UnityEngine.Vector2>(__Gen_Delegate_Imp10);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.Vector2>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.Vector2>(__Gen_Delegate_Imp10);
			}
			if (type == typeof(System.Action<System.Single>))
			{
				return new System.Action<System.Single>(__Gen_Delegate_Imp11);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<System.Single>))
			{
				return new UnityEngine.Events.UnityAction<System.Single>(__Gen_Delegate_Imp11);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.EventSystems.BaseEventData>(__Gen_Delegate_Imp12);
			}
			// Each EventFunction<T> gets its own method, because T fixes the first parameter type
			// and a method for one handler interface cannot bind to another.
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerEnterHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerEnterHandler>(__Gen_Delegate_Imp13);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerExitHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerExitHandler>(__Gen_Delegate_Imp14);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerDownHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerDownHandler>(__Gen_Delegate_Imp15);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerUpHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerUpHandler>(__Gen_Delegate_Imp16);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerClickHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IPointerClickHandler>(__Gen_Delegate_Imp17);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IInitializePotentialDragHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IInitializePotentialDragHandler>(__Gen_Delegate_Imp18);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IBeginDragHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IBeginDragHandler>(__Gen_Delegate_Imp19);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDragHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDragHandler>(__Gen_Delegate_Imp20);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IEndDragHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IEndDragHandler>(__Gen_Delegate_Imp21);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDropHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDropHandler>(__Gen_Delegate_Imp22);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IScrollHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IScrollHandler>(__Gen_Delegate_Imp23);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IUpdateSelectedHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IUpdateSelectedHandler>(__Gen_Delegate_Imp24);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ISelectHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ISelectHandler>(__Gen_Delegate_Imp25);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDeselectHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IDeselectHandler>(__Gen_Delegate_Imp26);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IMoveHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.IMoveHandler>(__Gen_Delegate_Imp27);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ISubmitHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ISubmitHandler>(__Gen_Delegate_Imp28);
			}
			if (type == typeof(UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ICancelHandler>))
			{
				return new UnityEngine.EventSystems.ExecuteEvents.EventFunction<UnityEngine.EventSystems.ICancelHandler>(__Gen_Delegate_Imp29);
			}
			// Binds Imp30, whose Char result is the value this delegate returns.
			if (type == typeof(UnityEngine.UI.InputField.OnValidateInput))
			{
				return new UnityEngine.UI.InputField.OnValidateInput(__Gen_Delegate_Imp30);
			}
			if (type == typeof(System.AsyncCallback))
			{
				return new System.AsyncCallback(__Gen_Delegate_Imp31);
			}
			if (type == typeof(System.Func<UnityEngine.UI.ILayoutElement, System.Single>))
			{
				return new System.Func<UnityEngine.UI.ILayoutElement, System.Single>(__Gen_Delegate_Imp32);
			}
			// PCMReaderCallback takes a float array, which matches Imp33's single parameter.
			if (type == typeof(UnityEngine.AudioClip.PCMReaderCallback))
			{
				return new UnityEngine.AudioClip.PCMReaderCallback(__Gen_Delegate_Imp33);
			}
			if (type == typeof(UnityEngine.Video.VideoPlayer.EventHandler))
			{
				return new UnityEngine.Video.VideoPlayer.EventHandler(__Gen_Delegate_Imp34);
			}
			if (type == typeof(UnityEngine.Video.VideoPlayer.ErrorEventHandler))
			{
				return new UnityEngine.Video.VideoPlayer.ErrorEventHandler(__Gen_Delegate_Imp35);
			}
			if (type == typeof(UnityEngine.Video.VideoPlayer.TimeEventHandler))
			{
				return new UnityEngine.Video.VideoPlayer.TimeEventHandler(__Gen_Delegate_Imp36);
			}
			if (type == typeof(UnityEngine.Video.VideoPlayer.FrameReadyEventHandler))
			{
				return new UnityEngine.Video.VideoPlayer.FrameReadyEventHandler(__Gen_Delegate_Imp37);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode>(__Gen_Delegate_Imp38);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene>(__Gen_Delegate_Imp39);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.Scene>(__Gen_Delegate_Imp40);
			}
			if (type == typeof(System.Action<ObdaZa.ObservableMessage>))
			{
				return new System.Action<ObdaZa.ObservableMessage>(__Gen_Delegate_Imp41);
			}
			// Bound to Imp42. This only compiles because the delegate takes one Dictionary<string,
			// string> and returns void.
			if (type == typeof(ObdaZa.readJsonFinish))
			{
				return new ObdaZa.readJsonFinish(__Gen_Delegate_Imp42);
			}
			if (type == typeof(System.Action<System.Int32, System.Object>))
			{
				return new System.Action<System.Int32, System.Object>(__Gen_Delegate_Imp43);
			}
			if (type == typeof(System.Func<System.Boolean>))
			{
				return new System.Func<System.Boolean>(__Gen_Delegate_Imp44);
			}
			if (type == typeof(System.Action<System.Exception>))
			{
				return new System.Action<System.Exception>(__Gen_Delegate_Imp45);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.AudioClip>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.AudioClip>(__Gen_Delegate_Imp46);
			}
			// UnityAction<double> and Action<double> both map to Imp47. The order of these two
			// checks does not matter, since the types are distinct.
			if (type == typeof(UnityEngine.Events.UnityAction<System.Double>))
			{
				return new UnityEngine.Events.UnityAction<System.Double>(__Gen_Delegate_Imp47);
			}
			if (type == typeof(System.Action<System.Double>))
			{
				return new System.Action<System.Double>(__Gen_Delegate_Imp47);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.GameObject>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.GameObject>(__Gen_Delegate_Imp48);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.Texture>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.Texture>(__Gen_Delegate_Imp49);
			}
			if (type == typeof(UnityEngine.Events.UnityAction<UnityEngine.Transform>))
			{
				return new UnityEngine.Events.UnityAction<UnityEngine.Transform>(__Gen_Delegate_Imp50);
			}
			// The last listed type. Anything not matched by this point falls through to null.
			if (type == typeof(System.Func<System.Double, System.Double, System.Double>))
			{
				return new System.Func<System.Double, System.Double, System.Double>(__Gen_Delegate_Imp51);
			}
			// Null tells the caller this bridge has no method for the requested type. No exception
			// is raised here.
			return null;
		}
    }
}
