using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Prizes
{
    /// <summary>
    /// Base for prize views; stores the prize and exposes the icon image that subclasses fill.
    /// </summary>
    public class PrizeView : MonoBehaviour
    {
        [SerializeField] protected Image _image;
        protected PrizeItem _prizeItem;
        public Image Image => _image;

        public virtual void SetPrizeItem(PrizeItem prizeItem)
        {
            _prizeItem = prizeItem;
        }
    }
}
