/*
 * Lets the player step forward or backward through the available locales from a three-button
 * dialog. Each arrow sets the new locale, refreshes the flag image and then reloads every
 * localized text, so the dialog and the rest of the scene switch language together.
 */
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    public class SelectLanguageDialog : ThreeButtonDialog
    {
        [SerializeField]
        private Button _nextLocaleButton;

        [SerializeField]
        private Button _prevLocaleButton;

        [SerializeField]
        private Mafia.Library.View.LocalizedImage _langImage;

        private void Start()
        {
            base.Start();
            RemoveHideArea();

            _nextLocaleButton.onClick.AddListener(() =>
            {
                Context.LocaleHelper.SetLocale(Context.LocaleHelper.GetNextLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });

            _prevLocaleButton.onClick.AddListener(() =>
            {
                Context.LocaleHelper.SetLocale(Context.LocaleHelper.GetPrevLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });
            _langImage.UpdateSprite();
        }

        private void UpdateTexts()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so texts in hidden dialogs are
            // refreshed too and show the new language when they open.
            var localedTextsInScene = Resources.FindObjectsOfTypeAll<Mafia.Library.View.LocalizedText>();
            foreach (var localedText in localedTextsInScene)
                localedText.ReloadText();
        }
    }
}
