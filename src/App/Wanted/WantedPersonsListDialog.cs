/*
 * Lets the player pick one of the stored wanted targets and pay to start a hunt. Show refreshes
 * the stored pool through WantedUtils. It then either fills one item view per target or, if a hunt
 * is already running, hides the items and offers only the active-hunt button. A click toggles the
 * selection. The start button charges the target's price and starts the search, then either passes
 * the target to the handler from SetStartNewOperationHandler and closes, or loads the hunt scene
 * when no handler is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    public class WantedPersonsListDialog : Dialog
    {
        [SerializeField]
        private LocationDataContainer _locationDataContainer;
        [SerializeField]
        private WantedPersonsViewSetup _viewSetup;
        [SerializeField]
        private BonusesSetup _bonusesSetup;

        [SerializeField]
        private WantedPersonItemView[] _views;
        [SerializeField]
        private Button _startOperationButton;
        [SerializeField]
        private Button _operationActiveButton;

        private List<WantedPerson> _wantedPersons;
        private WantedPerson _selectedPerson;

        /// <summary>
        /// When this is null, both buttons load the hunt scene instead of handing the target back
        /// and closing.
        /// </summary>
        private Action<WantedPerson> _onStartNewOperation;

        private void Awake()
        {
            _startOperationButton.onClick.AddListener(OnStartOperationClicked);
            _operationActiveButton.onClick.AddListener(() =>
            {
                if (_onStartNewOperation == null)
                {
                    SceneManager.LoadScene("WantedScene");
                }
                else
                {
                    Hide();
                }

            });
        }

        public void SetStartNewOperationHandler(Action<WantedPerson> onStartNewOperation)
        {
            _onStartNewOperation = onStartNewOperation;
        }

        public override void Show(RectTransform parentTransform)
        {
            base.Show(parentTransform);

            // Refreshed first so the pool holds five entries. The loop below reads one target per
            // view by index and needs at least as many targets as views.
            WantedUtils.UpdatePersonsIfNeed(_locationDataContainer, _viewSetup, _bonusesSetup);
            _wantedPersons = MafiaContext.DataHelper.Get<WantedPerson>().ToList();

            if (WantedUtils.GetCurrentPerson() == null)
            {
                for (var i = 0; i < _views.Length; i++)
                {
                    _views[i].Setup(_wantedPersons[i], _viewSetup, OnPersonClicked);
                }

                // Passing null always clears the selection, so the start button opens disabled.
                SetSelectedPerson(null);

                _startOperationButton.gameObject.SetActive(true);
                _operationActiveButton.gameObject.SetActive(false);
            }
            else
            {
                for (var i = 0; i < _views.Length; i++)
                {
                    _views[i].gameObject.SetActive(false);
                }

                _startOperationButton.gameObject.SetActive(false);
                _operationActiveButton.gameObject.SetActive(true);
            }
        }

        private void OnPersonClicked(WantedPersonItemView view, WantedPerson person)
        {
            SetSelectedPerson(person);
        }

        private void SetSelectedPerson(WantedPerson person)
        {
            // Clicking the selected target again deselects it; clicking any other target selects
            // that one.
            _selectedPerson = _selectedPerson == person ? null : person;

            foreach (var view in _views)
            {
                view.SetSelected(view.Person == _selectedPerson);
            }

            _startOperationButton.interactable = _selectedPerson != null;
        }

        private void OnStartOperationClicked()
        {
            if (_selectedPerson == null)
            {
                return;
            }

            // Checked again here so a second hunt can't start while one is running.
            if (WantedUtils.GetCurrentPerson() == null)
            {
                if (PlayerState.GetMoneyCount() >= _selectedPerson.Price)
                {
                    // Money is taken before the search starts; a price equal to the balance is
                    // accepted.
                    PlayerState.AppendMoneyCount(-_selectedPerson.Price);
                    WantedUtils.StartSearch(_selectedPerson);

                    // The bought target's view is set up again so it shows the started state.
                    _views.First(item => item.Person == _selectedPerson).Setup(_selectedPerson, _viewSetup, OnPersonClicked);

                    Context.SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);

                    if (_onStartNewOperation == null)
                    {
                        SceneManager.LoadScene("WantedScene");
                    }
                    else
                    {
                        _onStartNewOperation(_selectedPerson);
                        Hide();
                    }
                }
                else
                {
                    var dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                    dialogsContainer.ShowNoMoneyDialog(
                        "no_money_title",
                        "no_money_message",
                        () =>
                    {
                        dialogsContainer.ShowPremShopDialog(0.47f);
                    });
                }
            }
        }
    }
}
