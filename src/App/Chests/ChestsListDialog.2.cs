using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;

namespace Mafia.App.Chests
{
    public class ChestsListDialog : Dialog
    {
        #region Variables

        private ChestListItemView[] _chestViews;

        [SerializeField] private RectTransform _parentTransform1;
        [SerializeField] private RectTransform _parentTransform2;
        [SerializeField] private RectTransform _parentTransform3;

        #endregion Variables

        #region Unity methods

        /// <summary>
        /// Counts are set before sorting because Active comes from them.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            _chestViews = GetComponentsInChildren<ChestListItemView>();
            foreach (ChestListItemView view in _chestViews)
            {
                view.SetCount(ChestUtils.GetChestsCount(view.Type));
                view.SetCallbacks(OnOpenClicked, OnBuyClicked);
            }

            // OrderBy is stable, so the views with chests come first and keep their hierarchy
            // order. The layout needs exactly three or more views.
            ChestListItemView[] items = _chestViews.OrderBy(c => !c.Active).ToArray();
            RectTransform rectTransform1 = items[0].gameObject.GetComponent<RectTransform>();
            // Assigning the parent directly keeps the world position, so the anchored position is
            // reset to center each view in its slot.
            rectTransform1.parent = _parentTransform1;
            rectTransform1.anchoredPosition = Vector2.zero;
            RectTransform rectTransform2 = items[1].gameObject.GetComponent<RectTransform>();
            rectTransform2.parent = _parentTransform2;
            rectTransform2.anchoredPosition = Vector2.zero;
            RectTransform rectTransform3 = items[2].gameObject.GetComponent<RectTransform>();
            rectTransform3.parent = _parentTransform3;
            rectTransform3.anchoredPosition = Vector2.zero;
        }

        #endregion Unity methods

        #region Callbacks

        private void OnBuyClicked(ChestType type)
        {
            FindObjectOfType<MafiaDialogsContainer>().ShowPremShopDialog(0.04f);
        }

        private void OnOpenClicked(ChestType type)
        {
            MafiaContext.SoundPlayer.PlaySound("box_3", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            FindObjectOfType<MafiaDialogsContainer>().ShowOpenChestDialog(type);
            // The list is hidden after the open dialog is requested, so the new dialog replaces
            // it.
            Hide();
        }

        #endregion Callbacks
    }
}
