/*
 * View for one tile that shows a CustomTileViewItem's cover image, page name, figure number and
 * selected marker. SetData hides the tile when the data is null. It then binds the item through
 * the Item property, which moves the OnChange subscription from the old item to the new one, and
 * copies the fields into whichever UI references are set. UpdateView only clears the view when no
 * item is bound, and OnDestroy drops the last subscription.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace SubScene{
	/// <summary>
	/// CustomTileView component.
	/// </summary>
	public class CustomTileViewComponent : ListViewItem, IViewData<CustomTileViewItem>
	{
		[SerializeField]
		public Image CoverIcon;
		[SerializeField]
		public Text PageName;
		[SerializeField]
		public Text FigureNumber;
		[SerializeField]
		public GameObject SelectedSignal;

		private CustomTileViewItem item;
		/// <summary>
		/// Item data.
		/// </summary>
		public CustomTileViewItem Item {
			get {
				return item;
			}
			set {
				// Unsubscribing from the old item stops it from updating this view after the tile
				// is rebound.
				if (item != null)
				{
					item.OnChange -= UpdateView;
				}
				item = value;
				if (item != null)
				{
					item.OnChange += UpdateView;
				}

				UpdateView ();
			}
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="item">CustomTileViewItem.</param>
		public void SetData(CustomTileViewItem item){
			gameObject.SetActive (item != null);
			Item = item;
			if(Item == null)
			{
				if (CoverIcon != null)
				{
					CoverIcon.sprite = null;
				}
				if (PageName != null)
				{
					PageName.text = string.Empty;
				}
				if (FigureNumber != null)
				{
					FigureNumber.text = string.Empty;
				}

				return;
			}

			if (CoverIcon != null)
			{
				CoverIcon.sprite = Item.CoverIcon;
			}
			if (PageName != null)
			{
				PageName.text = Item.PageName;
			}
			if (FigureNumber != null)
			{
				// A missing value, or the exact text "FigureNumber", is written back to the item
				// as an empty string before it is shown.
				if (string.IsNullOrEmpty(Item.FigureNumber) || Item.FigureNumber.Equals ("FigureNumber")) {
					Item.FigureNumber = "";
				}
				FigureNumber.text = Item.FigureNumber;
			}
			if (SelectedSignal != null) {
				SelectedSignal.SetActive (Item.IsSelected);
			}
		}

		/// <summary>
		/// Update item view.
		/// </summary>
		protected virtual void UpdateView()
		{
			if (Item == null)
			{
				if (CoverIcon != null)
				{
					CoverIcon.sprite = null;
				}
				if (PageName != null)
				{
					PageName.text = string.Empty;
				}
				if (FigureNumber != null)
				{
					FigureNumber.text = string.Empty;
				}
				if (SelectedSignal != null)
				{
					SelectedSignal.SetActive (false);
				}
				return;
			}
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (item != null)
			{
				item.OnChange -= UpdateView;
			}
		}
	}
}
