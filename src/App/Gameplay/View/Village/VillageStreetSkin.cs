/*
 * Asset holding the three sprites for one village street look: a row of houses, a single house and
 * the street. VillageStreetView picks one of these assets and copies its sprites to its renderers.
 */
using UnityEngine;

namespace Mafia.App.Gameplay.View.Village
{
    [CreateAssetMenu(fileName = "VillageStreetSkin", menuName = "Mafia/VillageStreetSkin")]
    public class VillageStreetSkin : ScriptableObject
    {
        [SerializeField] private Sprite _housesSprite;
        [SerializeField] private Sprite _oneHouseSprite;
        [SerializeField] private Sprite _streetSprite;

        public Sprite HousesSprite
        {
            get { return _housesSprite; }
        }

        public Sprite OneHouseSprite
        {
            get { return _oneHouseSprite; }
        }

        public Sprite StreetSprite
        {
            get { return _streetSprite; }
        }
    }
}
