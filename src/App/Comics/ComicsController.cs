/*
 * Runs one comic page. On start it turns off camera drag, schedules the SFX mixer group to fade
 * out half a second later, and collects every child view that implements IComicsView. The first
 * skip press forces any unfinished views to finish at once. Only a skip press when every view
 * already reports shown calls the continue handler with this comic's type. Hide restores camera
 * drag and SFX, then detaches and destroys the object. The two number lists are a pool of speech
 * clip numbers that the child text views draw from and shrink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Comics
{
    public class ComicsController : MonoBehaviour
    {
        [SerializeField] private ComicsType _type;
        [SerializeField] private Button _skipButton;

        private List<IComicsView> _comicsViews;
        private Action<ComicsType> _onContinueClicked;
        /// <summary>
        /// Speech clip numbers for male lines. ComicsTextView removes each number it plays, and the
        /// entries are distinct, so no clip number repeats within one comic instance.
        /// </summary>
        private List<int> _manNumbers = new List<int>{1, 2, 4, 5, 7, 8, 10, 11, 14, 15, 17, 18, 19, 20, 3, 6, 9, 12, 13, 16};
        private List<int> _womanNumbers = new List<int>{12};

        public List<int> ManNumbers
        {
            get { return _manNumbers; }
            set { _manNumbers = value; }
        }

        public List<int> WomanNumbers
        {
            get { return _womanNumbers; }
            set { _womanNumbers = value; }
        }

        private void Start()
        {
            _skipButton.onClick.AddListener(OnSkipClicked);

            // Invoke looks the method up by its string name, so renaming MuteDelayed silently
            // stops the delayed mute.
            Invoke("MuteDelayed", 0.5f);

            FindObjectOfType<CameraController>()?.SetDragEnabled(false);
            _comicsViews = GetComponentsInChildren<IComicsView>().ToList();
        }

        private void MuteDelayed()
        {
            FindObjectOfType<AudioMixerController>().SetSlowMuteMixerGroup(
                AudioMixerController.MasterMixerGroup.SFX, 0.5f);
        }

        public void SetContinueHandler(Action<ComicsType> onContinueClicked)
        {
            _onContinueClicked = onContinueClicked;
        }

        private void OnSkipClicked()
        {
            // Example with two views where one is still animating: the first press snaps it to the
            // end and returns, and a second press calls the continue handler.
            var anyNotShown = false;
            foreach (var comicsView in _comicsViews)
            {
                if (!comicsView.Shown())
                {
                    comicsView.ShowNow();
                    anyNotShown = true;
                }
            }

            if (!anyNotShown)
            {
                // The handler must already be set through SetContinueHandler by the time all views
                // are shown and skip is pressed.
                _onContinueClicked(_type);
            }
        }

        public void Hide()
        {
            FindObjectOfType<CameraController>()?.SetDragEnabled(true);
            FindObjectOfType<AudioMixerController>().SetSlowUnMuteMixerGroup(
                AudioMixerController.MasterMixerGroup.SFX, 0.5f);

            // Destroy only takes effect at the end of the frame, so detaching first removes the
            // object from its parent's hierarchy right away.
            gameObject.transform.parent = null;
            Destroy(gameObject);
        }

        public ComicsType Type
        {
            get { return _type; }
        }
    }
}
