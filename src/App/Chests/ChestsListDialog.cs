/*
 * Dialog that lists the chest entries. On Start it sets each entry's count from ChestUtils and its
 * callbacks, then moves the entries into three slots so that chests the player owns come first.
 * Open plays a sound, shows the open-chest dialog and hides this one. Buy opens the premium shop.
 */
using System.Linq;
using Mafia.Library.Dialogs;
using UnityEngine;
using Mafia.Library.Common;
using Mafia.App.Dialogs;

namespace Mafia.App.Chests {

  public class ChestsListDialog : Dialog {

    private ChestListItemView[] _chestViews;

    [SerializeField] private RectTransform _parentTransform1;
    [SerializeField] private RectTransform _parentTransform2;
    [SerializeField] private RectTransform _parentTransform3;

    protected override void Start() {
      base.Start();
      _chestViews = GetComponentsInChildren<ChestListItemView>();
      foreach (ChestListItemView chestView in _chestViews) {
        chestView.SetCount(ChestUtils.GetChestsCount(chestView.Type));
        chestView.SetCallbacks(OnOpenClicked, OnBuyClicked);
      }
      // OrderBy is stable and false sorts before true, so active chests come first in their
      // original order. If only the third entry is active, it takes slot 1 and the other two keep
      // their order.
      ChestListItemView[] sorted = _chestViews.OrderBy(c => !c.Active).ToArray();
      // At least three chest entries must exist, because the first three sorted entries are placed
      // without checking the length.
      RectTransform rectTransform1 = sorted[0].gameObject.GetComponent<RectTransform>();
      rectTransform1.parent = _parentTransform1;
      rectTransform1.anchoredPosition = Vector2.zero;
      RectTransform rectTransform2 = sorted[1].gameObject.GetComponent<RectTransform>();
      rectTransform2.parent = _parentTransform2;
      rectTransform2.anchoredPosition = Vector2.zero;
      RectTransform rectTransform3 = sorted[2].gameObject.GetComponent<RectTransform>();
      rectTransform3.parent = _parentTransform3;
      rectTransform3.anchoredPosition = Vector2.zero;
    }

    private void OnBuyClicked(ChestType type) {
      // The shop opens the same way whichever chest type was clicked.
      FindObjectOfType<MafiaDialogsContainer>().ShowPremShopDialog(0.24f);
    }

    private void OnOpenClicked(ChestType type) {
      Context.SoundPlayer.PlaySound("box_3", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
      FindObjectOfType<MafiaDialogsContainer>().ShowOpenChestDialog(type);
      Hide();
    }
  }
}
