/*
 * Applies a village street skin, chosen by a robbery's skin number, to three sprite renderers.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Village
{
    public class VillageStreetView : MonoBehaviour, IRobberySkinController
    {
        [SerializeField] private SpriteRenderer _housesRenderer;
        [SerializeField] private SpriteRenderer _oneHouseRenderer;
        [SerializeField] private SpriteRenderer _streetRenderer;
        [SerializeField] private VillageStreetSkin[] _streetSkins;

        private VillageStreetSkin _streetSkin;

        public void Setup(Robbery robbery)
        {
            // The clamp keeps the index between 1 and the last element, so entry 0 is never chosen
            // and out-of-range numbers land at an end. With four skins, 0 gives 1 and 7 gives 3.
            _streetSkin = _streetSkins[Mathf.Clamp(robbery.SkinNumber, 1, _streetSkins.Length - 1)];
            UpdateView();
        }

        /// <summary>
        /// Setup must run first; the skin field is unset before that.
        /// </summary>
        public void UpdateView()
        {
            _housesRenderer.sprite = _streetSkin.HousesSprite;
            _oneHouseRenderer.sprite = _streetSkin.OneHouseSprite;
            _streetRenderer.sprite = _streetSkin.StreetSprite;
        }
    }
}
