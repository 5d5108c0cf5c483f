/*
 * Sets the Image to the sprite whose locale key matches the current locale, or to the first entry
 * if none matches.
 */
using static Mafia.Library.Common.Context;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    [RequireComponent(typeof(Image))]
    public class LocalizedImage : MonoBehaviour
    {
        [SerializeField]
        private LocalizedImageData[] _imageDatas;

        private void Start()
        {
            UpdateSprite();
        }

        public void UpdateSprite()
        {
            var image = GetComponent<Image>();
            var currentLocale = LocaleHelper.GetCurrentLocaleKey();
            var success = false;


            foreach (var data in _imageDatas)
            {
                // Exact, case-sensitive match; the first match wins and later duplicates are
                // ignored.
                if (data.LocaleString.Equals(currentLocale))
                {
                    image.sprite = data.Sprite;
                    // Only a matched sprite is resized; the fallback keeps the current size.
                    image.SetNativeSize();
                    success = true;
                    break;
                }
            }

            if (!success)
            {
                // Needs at least one entry in the array.
                image.sprite = _imageDatas[0].Sprite;
            }
        }
    }

    /// <summary>
    /// Serializable so the inspector can edit the pairs of locale key and sprite.
    /// </summary>
    [System.Serializable]
    public class LocalizedImageData
    {
        [SerializeField]
        private string _localeString;

        [SerializeField]
        private Sprite _sprite;

        public string LocaleString
        {
            get { return _localeString; }
        }

        public Sprite Sprite
        {
            get { return _sprite; }
        }
    }
}
