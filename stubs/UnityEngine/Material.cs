// Stand-in for UnityEngine.Material and Shader: a material's shader and its named textures (with
// offset and scale), colours, floats, tags, keywords and render queue as data; nothing is drawn.
// Shader.Find knows every shader name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum MaterialGlobalIlluminationFlags { None = 0, RealtimeEmissive = 1, BakedEmissive = 2, EmissiveIsBlack = 4, AnyEmissive = 3 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		readonly List<string> keywords = new List<string>();

		// For Object.Instantiate, which copies the fields into a new material.
		Material() { }
		public Material(Shader shader)
		{
			if (shader == null) throw new ArgumentNullException("shader");
			this.shader = shader;
			name = "";
		}
		public Material(Material source) : this(source.shader)
		{
			name = source.name;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.tags) tags[p.Key] = p.Value;
			keywords.AddRange(source.keywords);
			renderQueue = source.renderQueue;
			globalIlluminationFlags = source.globalIlluminationFlags;
		}

		public Shader shader { get; set; }
		/// <summary>
		/// This stays 2000 until it is set, whatever the shader, whereas Unity's renderQueue reads
		/// the shader's own queue when the material does not override it.
		/// </summary>
		public int renderQueue { get; set; } = 2000;
		public MaterialGlobalIlluminationFlags globalIlluminationFlags { get; set; } = MaterialGlobalIlluminationFlags.EmissiveIsBlack;

		/// <summary>Whether the material holds a value under that property name.</summary>
		public bool HasProperty(string propertyName)
		{
			// Only values set on this material count here, while Unity answers from the properties
			// the shader declares, so a declared but unset shader property gives false in this
			// stub.
			return textures.ContainsKey(propertyName) || offsets.ContainsKey(propertyName) || scales.ContainsKey(propertyName)
				|| colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName);
		}

		static T Get<T>(Dictionary<string, T> d, string key, T otherwise) { T v; return d.TryGetValue(key, out v) ? v : otherwise; }
		public Texture GetTexture(string name) { return Get(textures, name, null); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(offsets, name, Vector2.zero); }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureScale(string name) { return Get(scales, name, Vector2.one); }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Color GetColor(string name) { return Get(colors, name, new Color(0, 0, 0, 0)); }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public float GetFloat(string name) { return Get(floats, name, 0f); }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public void SetInt(string name, int value) { floats[name] = value; }

		public void SetOverrideTag(string tag, string val) { tags[tag] = val; }

		public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum RenderQueue { Background = 1000, Geometry = 2000, AlphaTest = 2450, GeometryLast = 2500, Transparent = 3000, Overlay = 4000 }
	public enum LightShadowResolution { FromQualitySettings = -1, Low = 0, Medium = 1, High = 2, VeryHigh = 3 }
}
