/*
 * Shows a bonus set's full image on an Image component.
 */
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Chests {
  public class ChestBonusSetView : MonoBehaviour {
    
    [SerializeField] private Image _fullImage;
    
    public void Setup(BonusSetData setData) {
      _fullImage.sprite = setData.FullImage;
    }
  }
}
