// Stand-in for UnityEngine.GameObject: components, activation and look-ups by name and path.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool selfActive = true;
		internal Scene owner;
		internal bool awake;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			Engine.Place(this);
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			components.Add(new Transform { go = this });
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return transform.root.gameObject.owner; } }
		/// <summary>
		/// Any string is accepted here, and CompareTag just compares the strings, while Unity
		/// reports an error when a tag that is not defined in the project is set or compared.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool CompareTag(string t) { return tag == t; }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get { return selfActive && (transform.parent == null ? Engine.IsLive(this) : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			bool now = activeInHierarchy;
			if (!was && now) Engine.Awaken(this);
			else if (was && !now) Engine.Disable(this);
		}

		internal void MoveToScene(Scene s)
		{
			if (transform.parent != null) return;
			Engine.Detach(this);
			owner = s;
			Engine.Attach(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType.IsSubclassOf(typeof(Transform)) && components[0].GetType() == componentType)
				return components[0];
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			if (componentType.Assembly != typeof(GameObject).Assembly) FillSerialized(c, 0);
			if (c is Transform) { components[0] = c; ((Transform)c).CopyFrom(transform); return c; }
			components.Add(c);
			if (awake && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		// As Unity's serializer does, a new script's serialized fields hold empty strings, arrays, lists
		// and serializable objects rather than null.
		static void FillSerialized(object o, int depth)
		{
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
						&& ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object v = Activator.CreateInstance(ft);
						FillSerialized(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (var c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var all = GetComponentsInChildren(type, includeInactive);
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.GetComponents(type));
			foreach (var child in go.transform.children) Collect(child.gameObject, type, includeInactive, found);
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		/// <summary>
		/// This walk also searches inactive objects and returns their components, whereas Unity's
		/// GetComponentInParent by default passes over components on inactive GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var found = new List<Component>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(typeof(T)));
			return found.ConvertAll(c => (T)(object)c).ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in GetComponentsInChildren(typeof(MonoBehaviour), false)) any |= Engine.Call(c, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		internal bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (var c in components.ToArray()) if (c is MonoBehaviour) any |= Engine.Call(c, methodName, value);
			return any;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var go in Engine.AllRoots())
			{
				if (!go.activeInHierarchy) continue;
				if (go.name == parts[0] && parts.Length == 1) return go;
				if (go.name == parts[0])
				{
					var t = go.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			if (name.Contains("/")) return null;
			foreach (var go in Engine.AllSceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal GameObject CloneHierarchy(Dictionary<object, object> map)
		{
			var copy = new GameObject(name, true);
			copy.selfActive = selfActive;
			copy.tag = tag;
			copy.layer = layer;
			copy.isStatic = isStatic;
			copy.hideFlags = hideFlags;
			map[this] = copy;
			var t = transform;
			Transform ct = copy.transform;
			if (t.GetType() != typeof(Transform))
			{
				ct = (Transform)Activator.CreateInstance(t.GetType(), true);
				ct.go = copy;
				copy.components[0] = ct;
			}
			ct.CopyFrom(t);
			map[t] = ct;
			for (int i = 1; i < components.Count; i++)
			{
				if (components[i].destroyed) continue;
				var c = (Component)Activator.CreateInstance(components[i].GetType(), true);
				c.go = copy;
				copy.components.Add(c);
				map[components[i]] = c;
			}
			foreach (var child in t.children)
			{
				var cc = child.gameObject.CloneHierarchy(map);
				cc.transform.parentT = ct;
				ct.children.Add(cc.transform);
			}
			return copy;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool live = activeInHierarchy;
			if (live) Engine.Disable(this);
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (var c in components.ToArray()) c.Dispose(awake);
			if (transform.parent != null) transform.parent.children.Remove(transform);
			else Engine.Detach(this);
			destroyed = true;
		}
	}
}
