using Mafia.Library.Common.Context;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    /// <summary>
    /// A language picker. The next and previous buttons step through locales, and all text switches
    /// at once.
    /// </summary>
    public class SelectLanguageDialog : ThreeButtonDialog
    {
        [SerializeField]
        private Button _nextLocaleButton;
        [SerializeField]
        private Button _prevLocaleButton;
        [SerializeField]
        private LocalizedImage _langImage;
        
        private void Start()
        {
            // Called explicitly because this Start hides the base one.
            base.Start();

            RemoveHideArea();
            
            _nextLocaleButton.onClick.AddListener(() =>
            {
                // The locale is switched first, so the image and texts below reload in the new
                // language.
                LocaleHelper.SetLocale(LocaleHelper.GetNextLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });
            
            _prevLocaleButton.onClick.AddListener(() =>
            {
                LocaleHelper.SetLocale(LocaleHelper.GetPrevLocaleKey());
                _langImage.UpdateSprite();
                UpdateTexts();
            });
            
            _langImage.UpdateSprite();
        }

        private void UpdateTexts()
        {
            // FindObjectsOfTypeAll also returns inactive objects, so hidden screens already show
            // the new language when they open.
            foreach (var t in Resources.FindObjectsOfTypeAll<LocalizedText>())
            {
                t.ReloadText();
            }
        }
    }
}
