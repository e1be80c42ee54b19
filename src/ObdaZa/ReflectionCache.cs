/*
 * Builds one array of public members per Type and keeps it in a static dictionary, so later
 * lookups reuse it instead of calling GetMembers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Type = System.Type;

namespace ObdaZa
{
    /// <summary>
    /// 反射缓存
    /// </summary>
    public class ReflectionCache 
    {

        public Type Type;
        public MemberInfo[] Members;

        static Dictionary<Type, ReflectionCache> Cache = new Dictionary<Type, ReflectionCache>();

        public ReflectionCache(Type t)
        {
            Type = t;
            // GetMembers with no flags returns only public members, both instance and static.
            Members = t.GetMembers().ToArray();
        }

        public MemberInfo GetMember(string name)
        {
            // Linear search that returns the first member with exactly this name, or null;
            // overloaded methods share a name, so only one of them is found.
            return Members.FirstOrDefault(o => o.Name == name);
        }

        public static ReflectionCache Get<T>()
        {
            return Get(typeof(T));
        }

        public static ReflectionCache Get(Type type)
        {
            // The first call for a type builds and stores its entry, and later calls return that
            // same object.
            if(Cache.ContainsKey(type))
            {
                return Cache[type];
            }

            Cache.Add(type, new ReflectionCache(type));
            return Cache[type];
        }

    }
}
