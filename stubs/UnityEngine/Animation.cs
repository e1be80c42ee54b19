// Stand-in for Unity's legacy animation: Keyframe, AnimationCurve (evaluated as Unity's Hermite
// curves), AnimationClip (curves bound to paths and properties) and the Animation component, whose
// playing clips advance every frame and move the transforms their curves name (position,
// rotation, Euler angles, scale); curves on other properties are kept but drive nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> list = new List<Keyframe>();

		public AnimationCurve(params Keyframe[] keys) { foreach (var k in keys) AddKey(k); }

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }
		public Keyframe[] keys
		{
			get { return list.ToArray(); }
			set { list.Clear(); foreach (var k in value) AddKey(k); }
		}
		public int length { get { return list.Count; } }
		public Keyframe this[int index] { get { return list[index]; } }

		/// <summary>Adds the key in time order; -1 when a key already has that time.</summary>
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			if (i < list.Count && list[i].time == key.time) return -1;
			list.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			if (list.Count == 0) return 0f;
			// Outside the keys' time range this stub gives the first or last key's value whatever
			// preWrapMode and postWrapMode say, unlike Unity, which loops or ping-pongs the curve
			// when those modes ask for it.
			if (time <= list[0].time) return list[0].value;
			Keyframe last = list[list.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (list[i].time < time) i++;
			Keyframe a = list[i - 1], b = list[i];
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
				+ (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	public sealed class AnimationClip : Object
	{
		internal class Binding
		{
			public string path, property;
			public Type type;
			public AnimationCurve curve;
		}
		internal readonly List<Binding> bindings = new List<Binding>();

		public AnimationClip() { name = ""; }

		public bool legacy { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length
		{
			get
			{
				float l = 0f;
				foreach (var b in bindings) if (b.curve.length > 0) l = Math.Max(l, b.curve[b.curve.length - 1].time);
				return l;
			}
		}

		/// <summary>Binds the curve to the property of the object at the path (replacing one bound there); a null curve removes it.</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null) bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
		}
		public void ClearCurves() { bindings.Clear(); }

		/// <summary>Flips rotation keys so each quaternion key lies on the side of the one before it.</summary>
		public void EnsureQuaternionContinuity()
		{
			foreach (var x in bindings)
			{
				string prefix = RotationPrefix(x);
				if (prefix == null || !x.property.EndsWith(".x")) continue;
				var parts = new AnimationCurve[4];
				for (int c = 0; c < 4; c++)
					parts[c] = bindings.Find(b => b.path == x.path && b.type == x.type && b.property == prefix + "xyzw"[c])?.curve;
				if (Array.IndexOf(parts, null) >= 0 || Array.Exists(parts, p => p.length != parts[0].length)) continue;
				var keys = Array.ConvertAll(parts, p => p.keys);
				for (int k = 1; k < keys[0].Length; k++)
				{
					float dot = 0f;
					for (int c = 0; c < 4; c++) dot += keys[c][k].value * keys[c][k - 1].value;
					if (dot >= 0f) continue;
					for (int c = 0; c < 4; c++)
					{
						keys[c][k].value = -keys[c][k].value;
						keys[c][k].inTangent = -keys[c][k].inTangent;
						keys[c][k].outTangent = -keys[c][k].outTangent;
					}
				}
				for (int c = 0; c < 4; c++) parts[c].keys = keys[c];
			}
		}

		static string RotationPrefix(Binding b)
		{
			if (b.type != typeof(Transform)) return null;
			int dot = b.property.LastIndexOf('.');
			string p = dot < 0 ? b.property : b.property.Substring(0, dot + 1);
			return p == "m_LocalRotation." || p == "localRotation." ? p : null;
		}

		/// <summary>Puts the transforms under root where the curves have them at the time.</summary>
		internal void Sample(GameObject root, float time)
		{
			var rotated = new List<Transform>();
			foreach (var b in bindings)
			{
				if (b.type != typeof(Transform)) continue;
				Transform t = root.transform.Find(b.path ?? "");
				int dot = b.property.LastIndexOf('.');
				if (t == null || dot < 0) continue;
				string property = b.property.Substring(0, dot).Replace("m_", "");
				int c = "xyzw".IndexOf(b.property[b.property.Length - 1]);
				float v = b.curve.Evaluate(time);
				switch (property.ToLowerInvariant())
				{
					case "localposition": { Vector3 p = t.localPosition; p[c] = v; t.localPosition = p; break; }
					case "localscale": { Vector3 s = t.localScale; s[c] = v; t.localScale = s; break; }
					case "localeulerangles":
					case "localeuleranglesraw":
					case "localeulerangleshint": { Vector3 e = t.localEulerAngles; e[c] = v; t.localEulerAngles = e; break; }
					case "localrotation":
						{
							Quaternion q = t.localRotation;
							if (c == 0) q.x = v; else if (c == 1) q.y = v; else if (c == 2) q.z = v; else q.w = v;
							t.localRotation = q;
							if (!rotated.Contains(t)) rotated.Add(t);
							break;
						}
				}
			}
			foreach (var t in rotated)
			{
				Quaternion q = t.localRotation;
				float n = (float)Math.Sqrt(Quaternion.Dot(q, q));
				if (n > 0f) t.localRotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
			}
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The component that advances every playing animation each frame, made on first use.
		class Runner : MonoBehaviour
		{
			void Update()
			{
				foreach (var a in playing.ToArray())
				{
					if (a == null) { playing.Remove(a); continue; }
					a.Advance(Time.deltaTime);
				}
			}
		}

		static readonly List<Animation> playing = new List<Animation>();
		readonly List<AnimationState> states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return states.Exists(s => s.enabled); } }
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) throw new NullReferenceException("AddClip: the clip is null");
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { owner = this, name = newName, clip = clip, wrapMode = clip.wrapMode });
		}

		public bool Play() { return clip != null && Play(states.Find(s => s.clip == clip)?.name ?? clip.name); }
		/// <summary>Plays the named clip from its state's time, stopping the others.</summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var s in states) if (s != state) s.enabled = false;
			state.enabled = true;
			// Clips advance only through the Runner on a GameObject named [Animation], which the
			// first Play makes when no object of that name is found, and which outlives scene
			// loads; Unity advances them inside the engine.
			if (GameObject.Find("[Animation]") == null)
			{
				playing.Clear();
				var go = new GameObject("[Animation]");
				go.AddComponent<Runner>();
				DontDestroyOnLoad(go);
			}
			if (!playing.Contains(this)) playing.Add(this);
			return true;
		}
		/// <summary>Stops every clip and rewinds it.</summary>
		public void Stop()
		{
			foreach (var s in states) { s.enabled = false; s.time = 0f; }
			playing.Remove(this);
		}
		/// <summary>Puts the objects where the enabled clips have them now.</summary>
		public void Sample()
		{
			foreach (var s in states) if (s.enabled) s.clip.Sample(gameObject, s.time);
		}

		void Advance(float dt)
		{
			if (!isActiveAndEnabled) return;
			// Each enabled state is sampled in turn, so a later state overwrites the transforms an
			// earlier one set, unlike Unity, which blends enabled states by their weights.
			foreach (var s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				float length = s.length;
				if (mode == WrapMode.Loop && length > 0f) s.clip.Sample(gameObject, Mathf.Repeat(s.time, length));
				else if (mode == WrapMode.PingPong && length > 0f) { float t = Mathf.Repeat(s.time, 2f * length); s.clip.Sample(gameObject, t > length ? 2f * length - t : t); }
				else
				{
					s.clip.Sample(gameObject, Mathf.Clamp(s.time, 0f, length));
					if (mode != WrapMode.ClampForever && (s.time >= length || s.time < 0f)) { s.enabled = false; s.time = 0f; }
				}
			}
			if (!isPlaying) playing.Remove(this);
		}
	}
}
