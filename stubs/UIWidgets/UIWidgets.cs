// Stand-in for the UIWidgets plug-in's list parts: ObservableList (a list that tells of its changes),
// IObservable items, ListViewItem components and TileViewCustom, which keeps one component per item
// (copies of DefaultItem under Container, given their item through IViewData.SetData) and raises
// OnSelect/OnDeselect with the item's index and component. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
	public delegate void OnChange();

	/// <summary>An item that tells its view when it changes.</summary>
	public interface IObservable
	{
		event OnChange OnChange;
	}

	/// <summary>A view component that shows one item.</summary>
	public interface IViewData<T>
	{
		void SetData(T item);
	}

	public static class Extensions
	{
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
		{
			foreach (var item in source) action(item);
		}
	}

	/// <summary>A list that raises OnChange after each change, or once at EndUpdate for changes made after BeginUpdate.</summary>
	public class ObservableList<T> : IList<T>
	{
		readonly List<T> items = new List<T>();
		int updating;
		bool changed;

		public event OnChange OnChange;

		public ObservableList() { }

		void Changed()
		{
			if (updating > 0) { changed = true; return; }
			if (OnChange != null) OnChange();
		}

		public void BeginUpdate() { updating++; }
		public void EndUpdate()
		{
			if (updating > 0) updating--;
			if (updating == 0 && changed) { changed = false; Changed(); }
		}

		public T this[int index] { get { return items[index]; } set { items[index] = value; Changed(); } }
		public int Count { get { return items.Count; } }
		public bool IsReadOnly { get { return false; } }
		public void Add(T item) { items.Add(item); Changed(); }
		public void Insert(int index, T item) { items.Insert(index, item); Changed(); }
		public bool Remove(T item) { bool removed = items.Remove(item); if (removed) Changed(); return removed; }
		public void RemoveAt(int index) { items.RemoveAt(index); Changed(); }
		public void Clear() { items.Clear(); Changed(); }
		public bool Contains(T item) { return items.Contains(item); }
		public int IndexOf(T item) { return items.IndexOf(item); }
		public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
		public void ForEach(Action<T> action) { items.ToArray().ForEach(action); }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>The component that shows one item of a list or tile view.</summary>
	public class ListViewItem : MonoBehaviour
	{
		/// <summary>The index of the item shown, -1 when none.</summary>
		public int Index = -1;

		protected virtual void OnDestroy() { }
	}

	[Serializable]
	public class ListViewBaseEvent : UnityEvent<int, ListViewItem> { }

	/// <summary>A tile view of TItem shown by TComponent copies of DefaultItem, with single selection.</summary>
	public class TileViewCustom<TComponent, TItem> : MonoBehaviour where TComponent : ListViewItem
	{
		[SerializeField]
		public TComponent DefaultItem;
		[SerializeField]
		public Transform Container;

		public ListViewBaseEvent OnSelect = new ListViewBaseEvent();
		public ListViewBaseEvent OnDeselect = new ListViewBaseEvent();

		readonly List<TComponent> components = new List<TComponent>();
		ObservableList<TItem> dataSource;
		bool inited;

		public int SelectedIndex { get; private set; } = -1;

		public ObservableList<TItem> DataSource
		{
			get
			{
				if (dataSource == null) DataSource = new ObservableList<TItem>();
				return dataSource;
			}
			set
			{
				if (dataSource != null) dataSource.OnChange -= UpdateView;
				dataSource = value;
				dataSource.OnChange += UpdateView;
				UpdateView();
			}
		}

		protected virtual void Awake() { Init(); }

		public virtual void Init()
		{
			if (inited) return;
			inited = true;
			if (Container == null) Container = transform;
			if (DefaultItem != null) DefaultItem.gameObject.SetActive(false);
		}

		/// <summary>Shows every item in a component, made from DefaultItem when there are too few; the rest are hidden.</summary>
		void UpdateView()
		{
			if (DefaultItem == null) return;
			Init();
			while (components.Count < dataSource.Count) components.Add(Instantiate(DefaultItem, Container));
			for (int i = 0; i < components.Count; i++)
			{
				var component = components[i];
				bool shown = i < dataSource.Count;
				component.Index = shown ? i : -1;
				component.gameObject.SetActive(shown);
				var view = component as IViewData<TItem>;
				if (shown && view != null) view.SetData(dataSource[i]);
			}
			if (SelectedIndex >= dataSource.Count) SelectedIndex = -1;
		}

		TComponent ComponentAt(int index) { return index < components.Count ? components[index] : null; }

		/// <summary>Selects the item, deselecting the one selected before.</summary>
		public void Select(int index)
		{
			if (index < 0 || index >= DataSource.Count || index == SelectedIndex) return;
			if (SelectedIndex >= 0) Deselect(SelectedIndex);
			SelectedIndex = index;
			OnSelect.Invoke(index, ComponentAt(index));
		}

		public void Deselect(int index)
		{
			if (index != SelectedIndex) return;
			SelectedIndex = -1;
			OnDeselect.Invoke(index, ComponentAt(index));
		}
	}
}
