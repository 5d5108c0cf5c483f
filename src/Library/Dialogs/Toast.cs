/*
 * A short-lived message that attaches under a parent, centres itself at unit scale and removes
 * itself after two seconds through a coroutine. Hide can also be called early, as DialogsContainer
 * does when a newer toast replaces the current one.
 */
using System.Collections;
using System.Collections.Generic;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.Dialogs
{
    public class Toast : MonoBehaviour
    {
        [SerializeField]
        private LocalizedText _messageText;

        public void Show(RectTransform parentTransform, string textKey)
        {
            // This overload writes to the first LocalizedText found among the children, not to
            // _messageText.
            GetComponentInChildren<LocalizedText>().SetText(textKey);
            GetComponent<RectTransform>().SetParent(parentTransform);

            var rectTransform = GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1f, 1f, 1f);
            rectTransform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject.SetActive(true);
            // The coroutine starts after SetActive(true), because Unity cannot start a coroutine
            // on an inactive GameObject.
            StartCoroutine(HideAfterDelay());
        }

        public void Show(RectTransform parentTransform, string textKey, params object[] objects)
        {
            _messageText.SetText(textKey, objects);
            GetComponent<RectTransform>().SetParent(parentTransform);

            var rectTransform = GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1f, 1f, 1f);
            rectTransform.localPosition = new Vector3(0f, 0f, 0f);
            gameObject.SetActive(true);

            StartCoroutine(HideAfterDelay());
        }

        public void Hide()
        {
            // Deactivating hides the toast at once, since Destroy is deferred. Destroying it also
            // stops the pending coroutine, so an early Hide is not followed by a second one.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }

        private IEnumerator<WaitForSeconds> HideAfterDelay()
        {
            // WaitForSeconds uses scaled time, so a Time.timeScale of zero holds the toast on
            // screen.
            yield return new WaitForSeconds(2f);
            Hide();
        }
    }
}
