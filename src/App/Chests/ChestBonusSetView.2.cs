using Mafia.App.Gameplay.Model.Bonuses;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Chests
{
    public class ChestBonusSetView : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private Image _fullImage;

        #endregion Variables

        #region Methods

        /// <summary>
        /// Only the set's full image is shown here; the individual bonus images are not used.
        /// </summary>
        public void Setup(BonusSetData setData)
        {
            _fullImage.sprite = setData.FullImage;
        }

        #endregion Methods
    }
}
