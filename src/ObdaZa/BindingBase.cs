/*
 * The binder base (ButtonBinder, ButtonParameter, ImageBinder, InputFieldBinder) and its
 * BindingInfo. A binder's Context is the nearest ObservableBehaviour on its object or a parent;
 * SetValue sets a field or property of the context's DataInstance, or calls a method, by member
 * name, and GetValue reads one. Each BindingInfo field with an Action gets the member's value
 * when the binder is enabled and whenever the context notifies that member.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ObdaZa
{
	public class BindingBase : MonoBehaviour
	{
		/// <summary>
		/// Which members a binding may name: values (fields, properties) or commands (methods).
		/// </summary>
		[Flags]
		public enum BindingFilter
		{
			Properties = 1,
			Commands = 2
		}

		private ObservableBehaviour context;
		private List<BindingInfo> infos;

		public ObservableBehaviour Context
		{
			get
			{
				if (context == null) {
					context = GetComponentInParent<ObservableBehaviour> ();
				}
				return context;
			}
		}

		public virtual void Init ()
		{
		}

		protected virtual void OnEnable ()
		{
			Init ();
			if (Context == null) {
				return;
			}
			Context.OnBindingUpdate += OnBindingUpdate;
			Refresh ();
		}

		protected virtual void OnDisable ()
		{
			if (context != null) {
				context.OnBindingUpdate -= OnBindingUpdate;
			}
		}

		private void OnBindingUpdate (ObservableMessage message)
		{
			if (message.Name == null) {
				Refresh ();
				return;
			}
			foreach (BindingInfo info in GetInfos ()) {
				if (info.Action != null && info.MemberName == message.Name) {
					info.Action (message.Value);
				}
			}
		}

		// Pushes the current value of each bound member to its Action.
		private void Refresh ()
		{
			foreach (BindingInfo info in GetInfos ()) {
				if (info.Action != null && !string.IsNullOrEmpty (info.MemberName)) {
					info.Action (GetValue (info.MemberName));
				}
			}
		}

		private List<BindingInfo> GetInfos ()
		{
			if (infos == null) {
				infos = new List<BindingInfo> ();
				foreach (FieldInfo field in GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (field.FieldType == typeof(BindingInfo)) {
						var info = field.GetValue (this) as BindingInfo;
						if (info != null) {
							infos.Add (info);
						}
					}
				}
			}
			return infos;
		}

		/// <summary>
		/// The value of the DataInstance member memberName (field, property, or method without
		/// parameters that returns one), or null when there is none.
		/// </summary>
		public object GetValue (string memberName)
		{
			object instance;
			MemberInfo member = FindMember (memberName, out instance);
			if (member == null) {
				return null;
			}
			switch (member.MemberType) {
			case MemberTypes.Field:
				return ((FieldInfo)member).GetValue (instance);
			case MemberTypes.Property:
				var property = (PropertyInfo)member;
				return property.CanRead ? property.GetValue (instance, null) : null;
			case MemberTypes.Method:
				var method = (MethodInfo)member;
				if (method.GetParameters ().Length == 0 && method.ReturnType != typeof(void)) {
					return method.Invoke (instance, null);
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Sets the DataInstance field or property memberName to value, or calls the method of that
		/// name (with value when it takes one parameter).
		/// </summary>
		public void SetValue (string memberName, object value)
		{
			object instance;
			MemberInfo member = FindMember (memberName, out instance);
			if (member == null) {
				return;
			}
			switch (member.MemberType) {
			case MemberTypes.Field:
				var field = (FieldInfo)member;
				field.SetValue (instance, ConvertValue (value, field.FieldType));
				break;
			case MemberTypes.Property:
				var property = (PropertyInfo)member;
				if (property.CanWrite) {
					property.SetValue (instance, ConvertValue (value, property.PropertyType), null);
				}
				break;
			case MemberTypes.Method:
				var method = (MethodInfo)member;
				ParameterInfo[] parameters = method.GetParameters ();
				if (parameters.Length == 0) {
					method.Invoke (instance, null);
				} else if (parameters.Length == 1) {
					method.Invoke (instance, new object[] { ConvertValue (value, parameters [0].ParameterType) });
				} else {
					Debug.LogError ("Binding " + memberName + ": a method with " + parameters.Length + " parameters cannot be bound");
				}
				break;
			}
		}

		private MemberInfo FindMember (string memberName, out object instance)
		{
			instance = null;
			if (string.IsNullOrEmpty (memberName) || Context == null) {
				return null;
			}
			instance = Context.DataInstance;
			if (instance == null) {
				return null;
			}
			MemberInfo[] members = instance.GetType ().GetMember (memberName);
			MemberInfo member = members.Length > 0 ? members [0] : null;
			if (member == null) {
				Debug.LogWarning ("Binding: " + instance.GetType ().Name + " has no member " + memberName);
			}
			return member;
		}

		private static object ConvertValue (object value, Type type)
		{
			if (value == null) {
				return type.IsValueType ? Activator.CreateInstance (type) : null;
			}
			if (type.IsInstanceOfType (value)) {
				return value;
			}
			if (type.IsEnum) {
				return value is string ? Enum.Parse (type, (string)value) : Enum.ToObject (type, value);
			}
			if (type == typeof(string)) {
				return value.ToString ();
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom (type)) {
				return Convert.ChangeType (value, type);
			}
			return value;
		}
	}

	/// <summary>
	/// One bindable slot of a binder: BindingName is its label, MemberName the DataInstance member
	/// it is bound to, Filters and FilterTypes which members fit, Action receives new values, and
	/// ShouldShow tells an editor whether the slot applies.
	/// </summary>
	[Serializable]
	public class BindingInfo
	{
		public string BindingName;
		public string MemberName;
		public BindingBase.BindingFilter Filters;
		[NonSerialized]
		public Type[] FilterTypes;
		[NonSerialized]
		public Action<object> Action;
		[NonSerialized]
		public Func<bool> ShouldShow;
	}
}
