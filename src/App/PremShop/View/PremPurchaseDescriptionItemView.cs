/*
 * One description row of the premium purchase info dialog: the row's icon and its text, with the
 * row's count passed to the text as its format argument.
 */
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.PremShop.View
{
    public class PremPurchaseDescriptionItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;

        [SerializeField]
        private LocalizedText _text;


        public void Setup(PremPurchaseDescriptionItem item)
        {
            _icon.sprite = item.Icon;
            _text.SetText(item.TextKey, item.Count);
        }
    }
}
