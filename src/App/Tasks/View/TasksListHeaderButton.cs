/*
 * Checkable tab button that swaps between a checked and an unchecked sprite and raises
 * OnCheckChanged. A click only ever checks it; unchecking comes from code, as when another tab is
 * chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Tasks.View
{
    public class TasksListHeaderButton : MonoBehaviour
    {
        [SerializeField]
        private Sprite _checkedSprite;

        [SerializeField]
        private Sprite _uncheckedSprite;

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            // Every assignment updates the sprite and raises the event, even when the value is
            // unchanged.
            set
            {
                _isChecked = value;
                UpdateState();
                OnCheckChanged?.Invoke(_isChecked);
            }
        }

        public event Action<bool> OnCheckChanged;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!IsChecked)
                    IsChecked = !_isChecked;
            });

        }

        private void UpdateState()
        {
            GetComponent<Image>().sprite = IsChecked ? _checkedSprite : _uncheckedSprite;
        }
    }
}
