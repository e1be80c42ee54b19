/*
 * Base for save strategies bound to a target URI. The untyped Save forwards to the typed Save only
 * when the resource's runtime type fits T. Subclasses call Saved when writing is done, which
 * raises onSaved.
 */
using System;

namespace BraraRo.IV.ResourceTree.IO
{
	/// <summary>
	///  保存对象
	/// </summary>
	public abstract class SaveStrategy<T> : ISaveStrategy<T>, ISaveStrategy where T : IResourceNode
	{
		protected System.Uri uri;
		public System.Uri Uri
		{
			get
			{
				return uri;
			}
		}

		/// <summary>
		/// Starts with an empty handler, so Saved can raise the event without a null check.
		/// </summary>
		public event System.Action onSaved = () =>{};

		public SaveStrategy(System.Uri uri)
		{
			this.uri = uri;
		}

		/// <summary>
		/// 保存资源
		/// </summary>
		/// <param name="resource">Resource.</param>
		/// <param name="root">Root.</param>
		public virtual void Save(IResourceNode resource, ContainerNode root)
		{
			if (resource == null)
				return;

			// A resource of any other type is ignored silently, just like a null one.
			if (typeof(T).IsAssignableFrom(resource.GetType()))
			{
				T r = (T)resource;
				this.Save(r, root);
			}
		}

		/// <summary>
		/// 保存资源
		/// </summary>
		/// <param name="resource">Resource.</param>
		/// <param name="root">Root.</param>
		public abstract void Save(T resource, ContainerNode root);

		protected void Saved()
		{
			onSaved();
		}

	}
}
