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
            GameObject lightObject = new GameObject();
            Light light = lightObject.AddComponent<Light>();
            Read(reader, light);
            return light;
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
            Light light = (Light)obj;
            // The leading flag is consumed to keep the stream aligned, and Write always stores
            // false here.
            commonParentTag = reader.Read<bool> ();
            light.bounceIntensity = reader.Read<float> ();
            light.color = reader.Read<Color>();
            light.colorTemperature = reader.Read<float> ();
            // The cookie is read only when the flag is true, matching Write, which stores it only
            // for a non-null cookie.
            if(reader.Read<bool> ()){
                light.cookie = reader.Read<Texture>();
            }
            light.cookieSize = reader.Read<float> ();
            light.cullingMask = reader.Read<int> ();
            light.intensity = reader.Read<float> ();
            light.range = reader.Read<float> ();
            // Enums are rebuilt from their stored ints, so these casts must match the ones in
            // Write.
            light.renderMode = (LightRenderMode)reader.Read<int> ();
            light.shadowBias = reader.Read<float> ();
            light.shadowCustomResolution = reader.Read<int> ();
            light.shadowNearPlane = reader.Read<float> ();
            light.shadowNormalBias = reader.Read<float> ();
            light.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)reader.Read<int> ();
            light.shadows = (LightShadows)reader.Read<int> ();
            light.shadowStrength = reader.Read<float> ();
            light.spotAngle = reader.Read<float> ();
            light.type = (LightType)reader.Read<int> ();

        }

        /// <summary>
        /// 存档方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="writer"></param>
        public override void Write(object data, ES2Writer writer)
        {
            Light light = (Light)data;
            // Always false, and Read consumes it as its first value.
            writer.Write<bool> (false); 
            writer.Write<float> (light.bounceIntensity);
            writer.Write<Color>(light.color);
            writer.Write<float> (light.colorTemperature);
            // A light with a cookie stores true followed by the texture, and one without stores
            // only false. cookieSize follows in both cases.
            bool hasCookie = (light.cookie != null);
            writer.Write<bool> (hasCookie);
            if(hasCookie){
                writer.Write<Texture> (light.cookie);
            }
            writer.Write<float> (light.cookieSize);
            writer.Write<int> (light.cullingMask);
            writer.Write<float> (light.intensity);
            writer.Write<float> (light.range);
            writer.Write<int> ((int)light.renderMode);
            writer.Write<float> (light.shadowBias);
            writer.Write<int> (light.shadowCustomResolution);
            writer.Write<float> (light.shadowNearPlane);
            writer.Write<float> (light.shadowNormalBias);
            writer.Write<int> ((int)light.shadowResolution);
            writer.Write<int> ((int)light.shadows);
            writer.Write<float> (light.shadowStrength);
            writer.Write<float> (light.spotAngle);
            writer.Write<int> ((int)light.type);
        }
    }
}
