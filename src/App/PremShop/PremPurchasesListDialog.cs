/*
 * List dialog of premium purchases. At Start it finds every purchase row already under it and
 * hands each one both setups and the buy callback. A buy click opens the info dialog for that
 * purchase, paired with the info for its type, on the top canvas.
 */
using UnityEngine;
using UnityEngine.UI;

using Mafia.Library.Dialogs;

using Mafia.App.Dialogs;
using Mafia.App.PremShop.View;

namespace Mafia.App.PremShop
{
    public class PremPurchasesListDialog : Dialog
    {
        [SerializeField]
        private PremPurchasesSetup _setup;

        [SerializeField]
        private PremPurchasesInfoSetup _infoSetup;

        [SerializeField]
        private ScrollRect _scrollRect;


        private PremPurchaseListItemView[] _views;


        protected override void Start()
        {
            base.Start();

            _views = GetComponentsInChildren<PremPurchaseListItemView>();
            foreach (PremPurchaseListItemView view in _views)
            {
                view.Setup(_setup, _infoSetup, OnBuyClicked);
            }
        }


        /// <summary>
        /// Takes a normalized position, where 1 is the top and 0 the bottom, and returns the dialog
        /// for chaining.
        /// </summary>
        public PremPurchasesListDialog SetScrollPos(float pos)
		{
            _scrollRect.verticalNormalizedPosition = pos;

            return this;
        }


        private void OnBuyClicked(PremPurchase purchase)
        {
            FindObjectOfType<MafiaDialogsContainer>().ShowPremInfoDialog(purchase, _infoSetup.Get(purchase.Type)).SetOnTopCanvas();
        }
    }
}
