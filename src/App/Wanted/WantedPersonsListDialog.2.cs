using System.Collections.Generic;
using System.Linq;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.Library;
using Mafia.Library.Common.Context;
using Mafia.Library.Dialogs;
using UnityEngine;
using UnityEngine.UI;
using System;
using Mafia.App.Dialogs;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using UnityEngine.SceneManagement;

namespace Mafia.App.Wanted
{
    /// <summary>
    /// Lists the targets to buy from, or only a way back to the hunt while one is running.
    /// </summary>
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

        private Action<WantedPerson> _onStartNewOperation;

        private void Awake()
        {
            _startOperationButton.onClick.AddListener(OnStartOperationClicked);
            _operationActiveButton.onClick.AddListener(() =>
            {
                // With no handler set, the dialog was opened outside the hunt scene, so it loads
                // that scene.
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

            // Refreshes the stored targets before they are read below.
            WantedUtils.UpdatePersonsIfNeed(_locationDataContainer, _viewSetup, _bonusesSetup);

            _wantedPersons = MafiaContext.DataHelper.Get<WantedPerson>().ToList();

            if (WantedUtils.GetCurrentPerson() == null)
            {

                for (int i = 0; i < _views.Length; i++)
                {
                    // Assumes at least as many stored targets as views; fewer throws an index
                    // error.
                    _views[i].Setup(_wantedPersons[i], _viewSetup, OnPersonClicked);
                }

                SetSelectedPerson(null);
                _startOperationButton.gameObject.SetActive(true);
                _operationActiveButton.gameObject.SetActive(false);
            }
            else
            {
                for (int i = 0; i < _views.Length; i++)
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
            // Clicking the selected target again deselects it; SetSelectedPerson(null) also always
            // clears.
            _selectedPerson = _selectedPerson == person ? null : person;

            foreach(var view in _views)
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

            // Guards against starting a second hunt while one is running.
            if (WantedUtils.GetCurrentPerson() != null)
            {
                return;
            }

            if (PlayerState.GetMoneyCount() < _selectedPerson.Price)
            {
                var dialogs = FindObjectOfType<MafiaDialogsContainer>();
                dialogs.ShowNoMoneyDialog("no_money_title", "no_money_message", ()=>{ dialogs.ShowPremShopDialog(0.32f); });
                return;
            }

            // The price is taken before the search starts; a negative append subtracts it.
            PlayerState.AppendMoneyCount(-_selectedPerson.Price);

            WantedUtils.StartSearch(_selectedPerson);
            // Refreshes the bought row using the person's state after StartSearch.
            _views.First(item => item.Person == _selectedPerson).Setup(_selectedPerson, _viewSetup, OnPersonClicked);
            SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            if(_onStartNewOperation != null)
            {
                // The handler then updates the hunt scene in place instead of reloading it.
                _onStartNewOperation(_selectedPerson);
                Hide();
            }
            else
            {
                SceneManager.LoadScene("WantedScene");
            }
        }
    }
}
