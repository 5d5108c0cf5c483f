/*
 * Map marker that shows a location as locked or unlocked and sells it on tap. Start reads the
 * purchase flag and the location data; SetPurchased swaps the sprite material and toggles the
 * LocationButton on the same object. A tap on an unpurchased marker opens either a
 * not-enough-money dialog or a purchase confirmation. Confirming buys the location, charges the
 * price, plays a sound and forwards the tap to the LocationButton so the location opens at once.
 */
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Gameplay.View
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Collider2D))]
    public class MapMarkerPurchaseView : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private LocationType _locationType;
        [SerializeField] private LocationDataContainer _locationDataContainer;
        [SerializeField] private Material _lockedMaterial;
        private Material _unlockedMaterial;
        private LocationData _locationData;
        private bool _purchased;

        private void Awake()
        {
            // The renderer's material at load is kept as the unlocked look, because SetPurchased
            // overwrites the material.
            _unlockedMaterial = GetComponent<SpriteRenderer>().sharedMaterial;
        }

        private void Start()
        {
            SetPurchased(LocationUtils.GetLocation(_locationType).Purchased);
            _locationData = _locationDataContainer.Get(_locationType);
        }

        protected virtual void SetPurchased(bool purchased)
        {
            _purchased = purchased;

            var spriteRenderer = GetComponent<SpriteRenderer>();
            spriteRenderer.material = purchased ? _unlockedMaterial : _lockedMaterial;

            // A LocationButton must be on the same GameObject; it is read here but not listed in
            // RequireComponent.
            var locationButton = GetComponent<LocationButton>();
            locationButton.Interactable = purchased;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Taps on a purchased marker are left to the LocationButton.
            if (_purchased)
            {
                return;
            }

            if (PlayerState.GetMoneyCount() < _locationData.LocationPrice)
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowOneButtonDialog(
                    "",
                    new object[0],
                    "Map_location_no_money_for_location_message",
                    new object[] { LargeNumber.ToString(_locationData.LocationPrice) },
                    null);
                return;
            }

            FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog(
                "",
                new object[0],
                "Map_location_buy_location_message",
                new object[] { LargeNumber.ToString(_locationData.LocationPrice) },
                () =>
                {
                    // Money is checked again on confirm because the balance can change while the
                    // dialog is open.
                    if (PlayerState.GetMoneyCount() < _locationData.LocationPrice)
                    {
                        var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                        dialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message", () => dialogsContainer.ShowPremShopDialog(0.32f));
                        return;
                    }

                    // Ownership is recorded first, then the price is deducted, then the marker is
                    // refreshed. The last call passes null event data to open the location
                    // immediately.
                    LocationUtils.BuyLocation(_locationData);
                    PlayerState.AppendMoneyCount(-_locationData.LocationPrice);

                    Context.SoundPlayer.PlaySound(
                        "buy", AudioMixerController.MasterMixerGroup.SFXCONST, .25f);
                    SetPurchased(true);
                    GetComponent<LocationButton>().OnPointerDown(null);
                },
                null);
        }
    }
}
