/*
 * Decides which comic to open and chains comic pages into story sequences. On Start it checks, in
 * priority order, the location type, the active scene and the unlock state against the saved shown
 * flags, and opens at most one comic. The city intro waits behind a language dialog. While this
 * controller is enabled, lock removals and robbery purchases rerun the checks. ShowComics creates
 * a prefab only when no comic is open. Every continue press arrives at OnComicsContinue, which
 * hides the page and then chains the next one, saves flags, opens dialogs or loads a scene.
 */
using System;
using System.Linq;
using EasyButtons;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Plot.Locks;
using Mafia.App.Plot.Tutorial;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Comics
{
    public class ComicsesController : MonoBehaviour
    {
        /// <summary>
        /// Prefabs are matched by their Type. First throws if no non-null prefab has the requested
        /// type.
        /// </summary>
        [SerializeField] private ComicsController[] _comicses;
        [SerializeField] private BonusesSetup _bonusesSetup;
        /// <summary>
        /// The comic type opened by the inspector button on ShowTestComics.
        /// </summary>
        [SerializeField] private ComicsType _testComicsType;

        private LocationController _locationController;
        private ComicsController _currentComics;

        private void Awake()
        {
            _locationController = FindObjectOfType<LocationController>();
        }

        private void Start()
        {
            _locationController = FindObjectOfType<LocationController>();

            // Only the first matching branch runs. The lock-dependent comics are checked only when
            // no location- or scene-specific comic applies.
            if (_locationController != null &&
                _locationController.LocationData.Type == LocationType.City &&
                !ComicsUtils.IsComicsShown(ComicsType.PRE_START_1))
            {
                // The intro starts only from the dialog's first callback. The second callback is
                // null.
                var languageDialog = FindObjectOfType<MafiaDialogsContainer>().ShowSelectLanguageDialog(
                    () => { ShowStartComics(); }
                    ,null);
                // Reparenting under the MainCanvas-tagged object and making it the last sibling
                // draws the dialog above that canvas's other children.
                languageDialog.gameObject.GetComponent<RectTransform>().parent 
                    = GameObject.FindWithTag("MainCanvas").transform;
                languageDialog.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
            } 
            else if (_locationController != null &&
                       _locationController.LocationData.Type == LocationType.Village &&
                       !ComicsUtils.IsComicsShown(ComicsType.VILLAGE_GET_1))
            {
                ShowComics(ComicsType.VILLAGE_GET_1);
            }
            else if (_locationController != null &&
                     _locationController.LocationData.Type == LocationType.Bank &&
                     !ComicsUtils.IsComicsShown(ComicsType.BANK_ROBBERY)) 
            {
                ShowComics(ComicsType.BANK_ROBBERY);
            }
            else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("MapScene") && 
                     LockUtils.IsUnlocked(LockType.WANTED_PERSONS) &&
                     !ComicsUtils.IsComicsShown(ComicsType.WANTED_PERSONS_ACCESS)) 
            {
                ShowComics(ComicsType.WANTED_PERSONS_ACCESS);
            }
            else
            {
                ShowLockDependentComicsIfNeed();
            }
        }

        private void ShowStartComics()
        {
            ShowComics(ComicsType.PRE_START_1);
        }

        [Button]
        private void ShowTestComics()
        {
            // For this one type, the test button previews the prize dialog that OnRobberyPurchased
            // shows, not a comic.
            if (ComicsType.VILLAGE_10TH_STREET_TASK == _testComicsType)
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog(
                    "Comics10_village_10th_street_prize_title", "ok",
                    new PrizeItem
                    {
                        BonusNumbers = new int[] {0, 5, 3},
                        BonusesCount = 1,
                        DiamondsCount = 20,
                        Image = "get_bonus_2",
                        DurationDivider = 1
                    }, null);
            }
            else
            {
                ShowComics(_testComicsType);
            }
        }

        /// <summary>
        /// Listeners exist only while the component is enabled, so messages sent while it is
        /// disabled are missed.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.LOCK_REMOVED, OnLockRemoved);
            Messenger.AddListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.LOCK_REMOVED, OnLockRemoved);
            Messenger.RemoveListener(MessageKeys.ROBBERY_PURCHASED, OnRobberyPurchased);
        }

        private void OnLockRemoved()
        {
            ShowLockDependentComicsIfNeed();
        }

        /// <summary>
        /// In the village, robbery number 2 opens the 10th-street comic once, guarded by its flag.
        /// Robbery number 10 falls to the second branch, which checks no flag, so every such
        /// message opens the prize dialog.
        /// </summary>
        private void OnRobberyPurchased(Bundle bundle)
        {
            if (_locationController != null &&
                _locationController.LocationData.Type == LocationType.Village &&
                bundle.Get<Robbery>(MessageKeys.ROBBERY_PURCHASED_VALUE).Number == 2 &&
                !ComicsUtils.IsComicsShown(ComicsType.VILLAGE_10TH_STREET_TASK))
            {
                ShowComics(ComicsType.VILLAGE_10TH_STREET_TASK);
            }
            else if (_locationController != null &&
                     _locationController.LocationData.Type == LocationType.Village &&
                     bundle.Get<Robbery>(MessageKeys.ROBBERY_PURCHASED_VALUE).Number == 10)
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog(
                    "Comics10_village_10th_street_prize_title", "ok",
                    new PrizeItem
                    {
                        BonusNumbers = new int[] {0, 5, 3},
                        BonusesCount = 1,
                        Image = "get_bonus_2",
                        DiamondsCount = 20,
                        DurationDivider = 1
                    }, null);
            }
        }

        private void ShowLockDependentComicsIfNeed()
        {
            // Priority order is map, then speed-up, then chests, and each call opens at most one
            // of them. Only the speed-up comic also requires a LocationController.
            if (LockUtils.IsUnlocked(LockType.MAP) &&
                !ComicsUtils.IsComicsShown(ComicsType.MEET_GOVERNOR_MAP_ACCESS))
            {
                ShowComics(ComicsType.MEET_GOVERNOR_MAP_ACCESS);
            }
            else if (_locationController != null &&
                     LockUtils.IsUnlocked(LockType.SPEED_UP) &&
                     !ComicsUtils.IsComicsShown(ComicsType.SCIENTIST_SPEED_UP_ACCESS))
            {
                ShowComics(ComicsType.SCIENTIST_SPEED_UP_ACCESS);
            }
            else if (LockUtils.IsUnlocked(LockType.CHESTS) &&
                     !ComicsUtils.IsComicsShown(ComicsType.CHESTS))
            {
                ShowComics(ComicsType.CHESTS);
            }
        }

        private void ShowComics(ComicsType type)
        {
            // While a comic is open, the request is dropped, not queued. A lock removed meanwhile
            // is only picked up by the next Start or lock message.
            if (_currentComics == null)
            {
                // The parent is whatever Canvas FindObjectOfType returns first in the scene.
                var currentComicsController = Instantiate(_comicses
                        .First(controller => controller != null && controller.Type == type).gameObject,
                    FindObjectOfType<Canvas>().transform).GetComponent<ComicsController>();
                currentComicsController.SetContinueHandler(OnComicsContinue);
                _currentComics = currentComicsController;
            }
        }

        /// <summary>
        /// Call this only while a comic is open, because it dereferences _currentComics without a
        /// null check.
        /// </summary>
        private void HideCurrentComics()
        {
            _currentComics.Hide();
            _currentComics = null;
        }

        /// <summary>
        /// Each page's continue press lands here. A type without a case throws
        /// ArgumentOutOfRangeException, so every new ComicsType needs a case.
        /// </summary>
        private void OnComicsContinue(ComicsType type)
        {
            switch (type)
            {
                case ComicsType.PRE_START_1:
                    HideCurrentComics();
                    ShowComics(ComicsType.PRE_START_2);
                    break;
                
                case ComicsType.PRE_START_2:
                    HideCurrentComics();
                    ShowComics(ComicsType.START);
                    break;
                
                // START is not hidden before its dialog, so the page stays behind it. Each button
                // hides the page and then opens MEET_BOSS or HAPPY_END.
                case ComicsType.START:
                    FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog(
                        "Comics1_decision_dialog_title",
                        "Comics1_decision_dialog_message",
                        false,
                        () =>
                        {
                            HideCurrentComics();

                            ShowComics(ComicsType.MEET_BOSS);
                        }, () =>
                        {
                            HideCurrentComics();

                            ShowComics(ComicsType.HAPPY_END);

                        }).SetOnTopCanvas();
                    break;
                
                // HAPPY_END loops back to PRE_START_1, so the intro repeats until the MEET_BOSS
                // path is chosen at START.
                case ComicsType.HAPPY_END:                    
                    FindObjectOfType<MafiaDialogsContainer>().ShowOneButtonDialog(
                        "Comics2_decision_dialog_title",
                        "Comics2_decision_dialog_message",
                        () =>
                        {
                            HideCurrentComics();
                            
                            ShowComics(ComicsType.PRE_START_1);

                        }).SetOnTopCanvas();
                    break;
                
                // This is the only place the intro flags are saved, all five at once, and each
                // call broadcasts the shown message. The start tutorial follows.
                case ComicsType.MEET_BOSS: 
                    HideCurrentComics();

                    ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
                    ComicsUtils.SetComicsShown(ComicsType.PRE_START_2, true);
                    ComicsUtils.SetComicsShown(ComicsType.START, true);
                    ComicsUtils.SetComicsShown(ComicsType.HAPPY_END, true);
                    ComicsUtils.SetComicsShown(ComicsType.MEET_BOSS, true);

                    FindObjectOfType<TutorialsController>().ShowTutorial(TutorialType.START);
                    break;
                
                case ComicsType.MEET_GOVERNOR_MAP_ACCESS:
                    HideCurrentComics();

                    ComicsUtils.SetComicsShown(ComicsType.MEET_GOVERNOR_MAP_ACCESS, true);

                    // Turns on the YoYoEffect of the LocationButton-tagged object and calls its
                    // DisableByClick. This is skipped when no such object exists.
                    GameObject cityButton = GameObject.FindWithTag("LocationButton");
                    if (cityButton != null)
                    {
                        cityButton.GetComponent<YoYoEffect>().enabled = true;
                        cityButton.GetComponent<YoYoEffect>().DisableByClick();
                    }
                    break;
                
                case ComicsType.VILLAGE_GET_1:
                    HideCurrentComics();
                    
                    ShowComics(ComicsType.VILLAGE_GET_2);
                    break;
                
                // The village pair's flags are written only after the second page, so leaving
                // after the first page replays both.
                case ComicsType.VILLAGE_GET_2:
                    HideCurrentComics();
                    
                    ComicsUtils.SetComicsShown(ComicsType.VILLAGE_GET_1, true);
                    ComicsUtils.SetComicsShown(ComicsType.VILLAGE_GET_2, true);
                    break;
                
                case ComicsType.BANK_ROBBERY:
                    HideCurrentComics();
                    
                    // The flag is saved before the asynchronous scene load begins.
                    ComicsUtils.SetComicsShown(ComicsType.BANK_ROBBERY, true);
                    
                    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("BankScene");
                    
                    break;
                
                case ComicsType.SCIENTIST_SPEED_UP_ACCESS:
                    HideCurrentComics();
                    
                    ComicsUtils.SetComicsShown(ComicsType.SCIENTIST_SPEED_UP_ACCESS, true);

                    // The callback runs from the prize dialog and starts the yo-yo effect on the
                    // shop and bonus-target objects when they exist.
                    FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog(
                        "Comics8_speed_up_unlock_prize_title", "ok",
                        new PrizeItem
                        {
                            BonusNumbers = new int[]{0,1,2,3,4,5,6,7},
                            BonusesCount = 1,
                            DurationDivider = 1
                        },
                        () =>
                        {
                            GameObject shopButton = GameObject.FindWithTag("ShopButton");
                            if (shopButton != null)
                            {
                                shopButton.GetComponent<YoYoEffect>().enabled = true;
                                shopButton.GetComponent<YoYoEffect>().DisableByClick();
                            }
                            GameObject bonusTarget = GameObject.FindWithTag("bonusTarget");
                            if (bonusTarget != null)
                            {
                                bonusTarget.GetComponent<YoYoEffect>().enabled = true;
                                bonusTarget.GetComponent<YoYoEffect>().DisableByClick();
                            }
                        });
                    break;
                
                case ComicsType.WANTED_PERSONS_ACCESS:
                    HideCurrentComics();
                    
                    ComicsUtils.SetComicsShown(ComicsType.WANTED_PERSONS_ACCESS, true);

                    // Simulates a pointer-down on the LocationButton whose SceneName is
                    // WantedScene. First throws if no such button is found.
                    FindObjectsOfType<LocationButton>()
                        .First(button => "WantedScene".Equals(button.SceneName))
                        .OnPointerDown(null);
                    break;
                
                case ComicsType.VILLAGE_10TH_STREET_TASK:
                    HideCurrentComics();
                   
                    ComicsUtils.SetComicsShown(ComicsType.VILLAGE_10TH_STREET_TASK, true);
                    break;
                
                case ComicsType.CHESTS:
                    HideCurrentComics();
                    
                    ComicsUtils.SetComicsShown(ComicsType.CHESTS, true);
                    
                    // After the chest prize dialog, the callback starts the yo-yo effect on the
                    // chestTarget-tagged object if one exists.
                    FindObjectOfType<MafiaDialogsContainer>().ShowGetPrizeDialog(
                        "Comics11_chests_prize", "ok",
                        new PrizeItem
                        {
                            BronzeChestsCount = 1,
                            GoldChestsCount = 1,
                            PlatinumChestsCount = 1
                        },
                        () =>
                        {
                            GameObject chestTarget = GameObject.FindWithTag("chestTarget");
                            if (chestTarget != null)
                            {
                                chestTarget.GetComponent<YoYoEffect>().enabled = true;
                                chestTarget.GetComponent<YoYoEffect>().DisableByClick();
                            }
                        });
                    break;


                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }
        }
    }
}
