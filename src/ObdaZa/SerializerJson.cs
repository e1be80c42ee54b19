/*
 * Turns objects into JSON text and back with Unity's JsonUtility, through one shared instance.
 * Serializing failures are rethrown; deserializing calls straight through.
 */
using UnityEngine;
using System;

namespace ObdaZa
{
    public class SerializerJson : ISerializer
    {
        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        public static readonly SerializerJson instance = new SerializerJson();
        private SerializerJson() { }

        // 序列化成Json
        public string Serialize<T>(T obj, bool readableOutput = false) where T : class, new()
        {
            try
            {
                return JsonUtility.ToJson(obj, readableOutput);
            }
            catch (Exception ex)
            {
                // Wraps the failure in a plain Exception carrying the original's full text.
                throw new Exception(ex.ToString());
            }
        }

        // 从Json反序列化
        public T Deserialize<T>(string json) where T : class, new()
        {
            return JsonUtility.FromJson<T>(json);
        }
    }
}
