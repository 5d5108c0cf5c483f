/*
 * Shows a workplace's level and three arrows that light up when money covers the next 1, 5 and 10
 * level prices. Clicks on the required Tint2DButton go to the handler given in Setup. The arrows
 * refresh on Setup from the current balance and on each money message while enabled.
 */
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.View;
using TMPro;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    [RequireComponent(typeof(Tint2DButton))]
    public class UpgradeWorkplaceView : MonoBehaviour
    {
        [SerializeField] private TextMeshPro _levelText;
        [SerializeField] private GameObject _arrow1, _arrow2, _arrow3;
        
        private Workplace _workplace;
        private ClickHandler _onClick;
        
        public delegate void ClickHandler();

        private void Start()
        {
            // The lambda reads _onClick at click time, so Setup can replace the handler after
            // Start.
            GetComponent<Tint2DButton>().OnClick += () =>  { _onClick(); };
        }

        public void Setup(Workplace workplace, ClickHandler onClick)
        {
            _workplace = workplace;
            _onClick = onClick;
            _levelText.text = "LVL " + workplace.Level;
            UpdateUpgradePossibility(PlayerState.GetMoneyCount());
        }
        
        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.MONEY_UPDATED, OnMoneyChanged);
        }

        private void OnMoneyChanged(Bundle bundle)
        {
            // Uses the balance carried in the message instead of re-reading PlayerState.
            UpdateUpgradePossibility(bundle.Get<double>(MessageKeys.MONEY_UPDATED_VALUE));
        }

        private void UpdateUpgradePossibility(double moneyCount)
        {
            // Money equal to a price affords it, so it shows its arrow.
            _arrow1.SetActive(moneyCount >= _workplace.Next1Price);
            _arrow2.SetActive(moneyCount >= _workplace.Next5Price);
            _arrow3.SetActive(moneyCount >= _workplace.Next10Price);
        }
    }
}
