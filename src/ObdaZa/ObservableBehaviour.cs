/*
 * The MonoBehaviour every bus listener derives from (through MonobehaviorListener). It is also the
 * data context of the binders (BindingBase) on its object and below: they read, set and call the
 * members of its DataInstance by name, and NotifyProperty tells them a member has a new value.
 */
using System;
using UnityEngine;

namespace ObdaZa
{
	public class ObservableBehaviour : MonoBehaviour
	{
		private object dataInstance;

		/// <summary>
		/// The object whose members the binders use: this component unless another is set.
		/// </summary>
		public object DataInstance
		{
			get { return dataInstance ?? this; }
			set
			{
				dataInstance = value;
				// A null name makes every binder read all of its members again.
				NotifyProperty (null, null);
			}
		}

		public event Action<ObservableMessage> OnBindingUpdate;

		/// <summary>
		/// Tells the binders that memberName now holds value.
		/// </summary>
		public void NotifyProperty (string memberName, object value)
		{
			var handler = OnBindingUpdate;
			if (handler == null) {
				return;
			}
			using (var message = new ObservableMessage { Sender = this, Name = memberName, Value = value }) {
				handler (message);
			}
		}
	}
}
