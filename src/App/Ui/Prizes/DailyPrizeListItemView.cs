/*
 * Draws one day of the daily prize calendar. Setup fills the day number and then picks one of two
 * looks. A taken prize is grayed, ticked and has no count. A prize not yet taken uses default
 * materials, gets a frame if it is today's, and shows a count for diamond and bonus prizes only.
 * It always ends by handing the item to the embedded PrizeView.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Mafia.App.Ui.Prizes
{
    public class DailyPrizeListItemView : MonoBehaviour
    {
        [SerializeField]
        private Material _grayedMaterial;

        [SerializeField]
        private Image _prizeBackground;

        [SerializeField]
        private TextMeshProUGUI _countText;
        [SerializeField]
        private TextMeshProUGUI _dayText;

        [SerializeField]
        private GameObject _frameImage;
        [SerializeField]
        private GameObject _tickImage;

        [SerializeField]
        private PrizeView _prizeView;

        private DailyPrizeItem _dailyPrizeItem;

        public void Setup(DailyPrizeItem dailyPrizeItem, bool taken, bool actual)
        {
            _dailyPrizeItem = dailyPrizeItem;
            _dayText.text = _dailyPrizeItem.Day.ToString();

            // Taken days share one gray material on both the background and the prize image.
            if (taken)
            {
                _prizeBackground.material = _grayedMaterial;
                _prizeView.Image.material = _grayedMaterial;
                _tickImage.SetActive(true);
                _frameImage.SetActive(false);
                _countText.gameObject.SetActive(false);
            }
            else
            {
                // Setting the materials to null switches back to the default UI material. This
                // undoes the gray look if the same view was used for a taken day before.
                _prizeView.Image.material = null;
                _prizeBackground.material = null;
                _tickImage.SetActive(false);
				_frameImage.SetActive(actual);

                // This GetType returns the item's PrizeType, not the runtime type. Types other
                // than diamonds and bonuses hide the count.
                switch (_dailyPrizeItem.GetType())
                {
                    case PrizeType.DIAMONDS:
                        _countText.gameObject.SetActive(true);
                        _countText.SetText(_dailyPrizeItem.DiamondsCount.ToString());
                        break;
                    case PrizeType.BONUS:
                        _countText.gameObject.SetActive(true);
                        _countText.SetText(_dailyPrizeItem.BonusesCount.ToString());
                        break;
                    default:
                        _countText.gameObject.SetActive(false);
                        break;
                }
            }
            // Runs for taken and open days alike, so the prize image is always set.
            _prizeView.SetPrizeItem(_dailyPrizeItem);
        }
    }
}
