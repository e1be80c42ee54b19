/*
 * Lets Easy Save 2 store a Light. Write emits a fixed sequence of its settings and Read consumes
 * the same sequence in the same order, so a field added to one must be added at the same position
 * in the other. The cookie texture is optional and is preceded by a flag, and enum settings are
 * stored as ints. Reading without a target creates a new GameObject with a Light and returns that
 * Light.
 */
using UnityEngine;

namespace SceneStudio
{
    /// <summary>
    /// Light类扩展
    /// </summary>
    public class EasySaveLoadLight : ES2Type
    {
        public EasySaveLoadLight() : base(typeof(Light)) { }

        public override object Read(ES2Reader reader)
        {
            GameObject load = new GameObject();
            Light v = load.AddComponent<Light>();
            Read(reader, v);
            return v;
        }

        /*复写构建方法*/
        /// <summary>
        /// 读档方法
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="obj"></param>
        public override void Read(ES2Reader reader, object obj)
        {
            bool commonParentTag;
            Light c = (Light)obj;
            // The leading flag is consumed to keep the stream aligned, and Write always stores
            // false here.
            commonParentTag = reader.Read<bool> ();
            c.bounceIntensity = reader.Read<float> ();
            c.color = reader.Read<Color>();
            c.colorTemperature = reader.Read<float> ();
            // The cookie is read only when the flag is true, matching Write, which stores it only
            // for a non-null cookie.
            if(reader.Read<bool> ()){
                c.cookie = reader.Read<Texture>();
            }
            c.cookieSize = reader.Read<float> ();
            c.cullingMask = reader.Read<int> ();
            c.intensity = reader.Read<float> ();
            c.range = reader.Read<float> ();
            // Enums are rebuilt from their stored ints, so these casts must match the ones in
            // Write.
            c.renderMode = (LightRenderMode)reader.Read<int> ();
            c.shadowBias = reader.Read<float> ();
            c.shadowCustomResolution = reader.Read<int> ();
            c.shadowNearPlane = reader.Read<float> ();
            c.shadowNormalBias = reader.Read<float> ();
            c.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)reader.Read<int> ();
            c.shadows = (LightShadows)reader.Read<int> ();
            c.shadowStrength = reader.Read<float> ();
            c.spotAngle = reader.Read<float> ();
            c.type = (LightType)reader.Read<int> ();

        }

        /// <summary>
        /// 存档方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="writer"></param>
        public override void Write(object data, ES2Writer writer)
        {
            Light c = (Light)data;
            // Always false, and Read consumes it as its first value.
            writer.Write<bool> (false); 
            writer.Write<float> (c.bounceIntensity);
            writer.Write<Color>(c.color);
            writer.Write<float> (c.colorTemperature);
            // A light with a cookie stores true followed by the texture, and one without stores
            // only false. cookieSize follows in both cases.
            bool t = (c.cookie != null);
            writer.Write<bool> (t);
            if(t){
                writer.Write<Texture> (c.cookie);
            }
            writer.Write<float> (c.cookieSize);
            writer.Write<int> (c.cullingMask);
            writer.Write<float> (c.intensity);
            writer.Write<float> (c.range);
            writer.Write<int> ((int)c.renderMode);
            writer.Write<float> (c.shadowBias);
            writer.Write<int> (c.shadowCustomResolution);
            writer.Write<float> (c.shadowNearPlane);
            writer.Write<float> (c.shadowNormalBias);
            writer.Write<int> ((int)c.shadowResolution);
            writer.Write<int> ((int)c.shadows);
            writer.Write<float> (c.shadowStrength);
            writer.Write<float> (c.spotAngle);
            writer.Write<int> ((int)c.type);
        }
    }
}
