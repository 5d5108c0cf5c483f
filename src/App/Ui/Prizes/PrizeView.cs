/*
 * Base prize view: it stores the PrizeItem it is given and exposes its serialized image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    public class PrizeView : MonoBehaviour
    {
        [SerializeField]
        protected Image _image;

        protected PrizeItem _prizeItem;

        public virtual void SetPrizeItem(PrizeItem prizeItem)
        {
            _prizeItem = prizeItem;
        }

        public Image Image => _image;
    }
}
