/*
 * Fills a heading row of the stats list. It sets the title and income label from localization keys
 * and formats the per-second income with LargeNumber.
 */
using Mafia.Library;
using Mafia.Library.View;
using UnityEngine;

namespace Mafia.App.Ui.Stats {
	public class StatsTitleView : MonoBehaviour {
        [SerializeField]
        protected LocalizedText _titleText;

        [SerializeField]
        protected LocalizedText _incomeText;

        [SerializeField]
	    protected LocalizedText _incomePerSecondText;

        public virtual void Setup(string titleKey, string incomeKey, double incomePerSecond) {
            _titleText.SetText(titleKey);
            _incomeText.SetText(incomeKey);
            _incomePerSecondText.SetText("StatsDialog_income_value_format", LargeNumber.ToString(incomePerSecond));

            // Turning the object off and on makes Unity run OnDisable and OnEnable on it and its
            // components after the texts change.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
	}
}
