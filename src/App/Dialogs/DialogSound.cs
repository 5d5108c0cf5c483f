/*
 * Plays an open sound when the Dialog on the same GameObject is shown and a close sound when it is
 * hidden; without a Dialog it does nothing.
 */
using Mafia.App.Common;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;

namespace Mafia.App.Dialogs
{
    public class DialogSound : MonoBehaviour
    {
        private void Awake()
        {
            // Only a Dialog component supplies the shown and hidden events, so without one no
            // handlers are registered.
            if (GetComponent<Dialog>() == null)
            {
                return;
            }
            
            GetComponent<Dialog>().AddShownHandler(dialog =>
            {
                Context.SoundPlayer.PlaySound("window_open", AudioMixerController.MasterMixerGroup.SFXCONST, 0.1f);
            });

            GetComponent<Dialog>().AddHiddenHandler(dialog =>
            {
                Context.SoundPlayer.PlaySound("window_close", AudioMixerController.MasterMixerGroup.SFXCONST, 0.1f);
            });
        }
    }
}
