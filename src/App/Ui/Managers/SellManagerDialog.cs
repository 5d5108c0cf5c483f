/*
 * Asks the player to confirm selling one manager at a given price. Setup stores the manager, the
 * price and the handler, fills the face icon, name, fixed description and formatted price, and
 * returns the dialog so the call can be chained. The sell button hands all three back to the
 * handler, including the dialog itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Common;
using Mafia.Library;
using Mafia.Library.Dialogs;
using Mafia.Library.View;

namespace Mafia.App.Ui.Managers
{
	public class SellManagerDialog : Dialog
	{
		public delegate void SellManagerHandler (SellManagerDialog dialog, Manager manager, double price);

		[SerializeField]
		private Image _faceIcon;
		[SerializeField]
		private LocalizedText _nameText;
		[SerializeField]
		private LocalizedText _priceText;
		[SerializeField]
		private LocalizedText _descriptionText;
		[SerializeField]
		private Button _sellButton;

		private Manager _manager;
		private double _price;
		private SellManagerHandler _onSellClicked;

		void Awake ()
		{
			// Reads the fields at click time, so Setup must run before the button is pressed.
			_sellButton.onClick.AddListener (() => _onSellClicked (this, _manager, _price));
		}

		public SellManagerDialog Setup (ManagersViewSetup viewSetup, Manager manager, double price, SellManagerHandler onSellClicked)
		{
			_manager = manager;
			_price = price;
			_onSellClicked = onSellClicked;

			_faceIcon.sprite = viewSetup.GetViewProperties (manager.ViewType).FaceIcon;
			// Resizes the image to the sprite's own pixel size, since face icons may differ.
			_faceIcon.SetNativeSize ();

			_nameText.SetText (manager.NameKey);
			_descriptionText.SetText ("SellManagerDialog_price_text");
			// The price is formatted by LargeNumber rather than shown as a raw double.
			_priceText.SetText (LargeNumber.ToString (price));

			return this;
		}
	}
}
