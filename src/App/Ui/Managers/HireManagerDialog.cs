/*
 * Presents one manager candidate for hiring: Setup records the face type, name and history keys
 * and the price, fills the face icon, texts and formatted price, and returns the dialog for
 * chaining. The hire button is wired once in Awake and hands the dialog itself and those recorded
 * values to the handler, which decides what hiring does.
 */
using Mafia.App.Common;
using Mafia.Library;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Mafia.App.Ui.Managers {
	public class HireManagerDialog : Dialog {
		[SerializeField] private Image _faceIcon;
		[SerializeField] private LocalizedText _nameText;
		[SerializeField] private LocalizedText _priceText;
		[SerializeField] private LocalizedText _historyText;
		[SerializeField] private Button _hireButton;

		private ManagerViewType _viewType;
		private string _nameKey;
		private string _historyKey;
		private double _price;

		private HireManagerHandler _onHireClicked;
		
		private void Awake() {
			_hireButton.onClick.AddListener(() => {
				// The values are read at click time, so they reflect the latest Setup.
				_onHireClicked(this, _viewType, _nameKey, _historyKey, _price);
			});
		}
		
		public HireManagerDialog Setup(ManagersViewSetup viewSetup, ManagerViewType viewType, string nameKey, string historyKey, double price, 
			HireManagerHandler onHireClicked) {
			_viewType = viewType;
			_nameKey = nameKey;
			_price = price;
			_historyKey = historyKey;
			_onHireClicked = onHireClicked;
			_faceIcon.sprite = viewSetup.GetViewProperties(viewType).FaceIcon;
			// Resizes the image to the new sprite's own pixel size.
			_faceIcon.SetNativeSize();
			_nameText.SetText(nameKey);
			_historyText.SetText(historyKey);
			_priceText.SetText(LargeNumber.ToString(price));
			return this;
		}
		
		public delegate void HireManagerHandler(HireManagerDialog dialog, ManagerViewType viewType, string name,
			string history, double price);
	}
}
