#if UNITY_5_5_OR_NEWER 
#pragma warning disable 0219
using UnityEngine;
namespace BraraRo.IV
{
	public class EasySaveLoadLight : ES2Type
	{
		public override object Read (ES2Reader reader)
		{
			var gO = new GameObject();
			var obj = gO.AddComponent<Light> ();
			Read (reader, obj);
			return obj;
		}

		public override void Read (ES2Reader reader, object obj)
		{
			var objToLoad = (Light)obj;
			var hasMonoBehaviour = reader.Read<bool>();
			objToLoad.bounceIntensity = reader.Read<float>();
			objToLoad.color = reader.Read<Color>();
			objToLoad.colorTemperature = reader.Read<float>();
			var hasCookie = reader.Read<bool>();
			if(hasCookie) {
				objToLoad.cookie = reader.Read<Texture>();
			}
			objToLoad.cookieSize = reader.Read<float>();
			objToLoad.cullingMask = reader.Read<int>();
			objToLoad.intensity = reader.Read<float>();
			objToLoad.range = reader.Read<float>();
			objToLoad.renderMode = (LightRenderMode)reader.Read<int>();
			objToLoad.shadowBias = reader.Read<float>();
			objToLoad.shadowCustomResolution = reader.Read<int>();
			objToLoad.shadowNearPlane = reader.Read<float>();
			objToLoad.shadowNormalBias = reader.Read<float>();
			objToLoad.shadowResolution = (UnityEngine.Rendering.LightShadowResolution)reader.Read<int>();
			objToLoad.shadows = (LightShadows)reader.Read<int>();
			objToLoad.shadowStrength = reader.Read<float>();
			objToLoad.spotAngle = reader.Read<float>();
			objToLoad.type = (LightType)reader.Read<int>();

		}

		public override void Write (object data, ES2Writer writer)
		{
			var objectToSave = (Light)data;
			writer.Write(false);
			writer.Write(objectToSave.bounceIntensity);
			writer.Write(objectToSave.color);
			writer.Write(objectToSave.colorTemperature);
			var hasCookie = objectToSave.cookie != null;
			writer.Write(hasCookie);
			if(hasCookie) {
				writer.Write(objectToSave.cookie);
			}
			writer.Write(objectToSave.cookieSize);
			writer.Write(objectToSave.cullingMask);
			writer.Write(objectToSave.intensity);
			writer.Write(objectToSave.range);
			writer.Write((int)objectToSave.renderMode);
			writer.Write(objectToSave.shadowBias);
			writer.Write(objectToSave.shadowCustomResolution);
			writer.Write(objectToSave.shadowNearPlane);
			writer.Write(objectToSave.shadowNormalBias);
			writer.Write((int)objectToSave.shadowResolution);
			writer.Write((int)objectToSave.shadows);
			writer.Write(objectToSave.shadowStrength);
			writer.Write(objectToSave.spotAngle);
			writer.Write((int)objectToSave.type);
		}

		public EasySaveLoadLight () : base(typeof(Light))
		{
		}
	}
}
#endif
