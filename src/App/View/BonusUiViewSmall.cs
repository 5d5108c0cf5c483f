/*
 * Fills a small bonus card from either a live Bonus or a BonusData entry: a background and
 * optional star sprite, one of two place icons, a duration label and a multiplier label. Every
 * Setup overload applies the same steps and sends the raw duration through SetDuration, which
 * splits it into minutes and seconds for a localized format.
 */
using System;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.View
{
  public class BonusUiViewSmall : MonoBehaviour
  {
    [SerializeField]
    private Image _starIcon;
    [SerializeField]
    private Image _backImage;
    [SerializeField]
    private Image _locationPlaceImage;
    [SerializeField]
    private Image _workplacePlaceImage;
    [SerializeField]
    private LocalizedText _valueText;
    [SerializeField]
    private LocalizedText _durationText;

    [SerializeField]
    private BonusesSetup _bonusesSetup;

    /// <summary>
    /// Looks up the bonus view twice, once for the star sprite and once for the background sprite.
    /// </summary>
    public void Setup(Bonus bonus)
    {
      if(_starIcon != null)
      {
        _starIcon.sprite = _bonusesSetup.GetBonusData(bonus).StarImage;
      }

      _backImage.sprite = _bonusesSetup.GetBonusData(bonus).BonusImage;
      // Exactly one place icon is shown for Location or Workplace; any other place type hides
      // both.
      _locationPlaceImage.gameObject.SetActive(bonus.PlaceType == BonusPlaceType.Location);
      _workplacePlaceImage.gameObject.SetActive(bonus.PlaceType == BonusPlaceType.Workplace);

      SetDuration(bonus.Duration);

      // The label shows the product of the two ratios; for example, a capacity ratio of 2 and a
      // speed ratio of 3 give "x6".
      _valueText.SetText("x" + (bonus.CapacityRatio * bonus.SpeedRatio));
    }

    public void Setup(BonusData data)
    {
      if(_starIcon != null)
      {
        _starIcon.sprite = data.StarImage;
      }

      _backImage.sprite = data.BonusImage;
      _locationPlaceImage.gameObject.SetActive(data.PlaceType == BonusPlaceType.Location);
      _workplacePlaceImage.gameObject.SetActive(data.PlaceType == BonusPlaceType.Workplace);

      SetDuration(data.Duration);

      _valueText.SetText("x" + (data.CapacityRatio * data.SpeedRatio));
    }

    /// <summary>
    /// Picks a BonusData entry from the setup by number and renders it through the BonusData
    /// overload.
    /// </summary>
    public void Setup(long bonusNumber)
    {
      Setup(_bonusesSetup.BonusesData[bonusNumber]);
    }

    public void Setup(long bonusNumber, long durationDivider)
    {
      BonusData data = _bonusesSetup.BonusesData[bonusNumber];
      if (_starIcon != null)
      {
        _starIcon.sprite = data.StarImage;
      }

      _backImage.sprite = data.BonusImage;
      _locationPlaceImage.gameObject.SetActive(data.PlaceType == BonusPlaceType.Location);
      _workplacePlaceImage.gameObject.SetActive(data.PlaceType == BonusPlaceType.Workplace);

      // A divider of zero means the duration is used as is. Otherwise integer division truncates:
      // 900000000 / 4 gives 225000000, which displays as 0 minutes 22 seconds.
      if (durationDivider != 0)
      {
        SetDuration(data.Duration / durationDivider);
      }
      else
      {
        SetDuration(data.Duration);
      }

      _valueText.SetText("x" + (data.CapacityRatio * data.SpeedRatio));
    }    

    /// <summary>
    /// Does nothing when no duration label is assigned.
    /// </summary>
    private void SetDuration(long duration)
    {
      if (_durationText != null)
      {
        // Uses 600000000 units per minute and 10000000 per second, so 900000000 gives minuts 1 and
        // sec 30.
        long minuts = duration / TimeSpan.TicksPerMinute;
        long sec = (duration % TimeSpan.TicksPerMinute) / TimeSpan.TicksPerSecond;

        // Whole minutes use the minutes-only format key, so 1200000000 displays as 2 with no
        // seconds.
        if (sec == 0)
        {
          _durationText.SetText("BonusesDialog_bonus_duration_format_mm", minuts);
        }
        else
        {
          _durationText.SetText("BonusesDialog_bonus_duration_format_mm_ss", minuts, sec);
        }
      }
    }
  }
}
