// The scenes that the game loads, as a scene file would hold them: each scene's root objects with
// their components, and the few values a scene file sets (a location's type, a duration, tags, the
// components each prefab carries where a field's type doesn't say it). Every other serialized field
// is filled by the engine stand-in (see stubs/UnityEngine/Serialization.cs).
using System;
using System.Linq;
using Mafia.App;
using Mafia.App.Buttons;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View;
using Mafia.App.Gameplay.View.Bank;
using Mafia.App.Gameplay.View.City;
using Mafia.App.Gameplay.View.Village;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Collecting;
using Mafia.App.Gameplay.View.Workplaces.Delivering;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.App.Plot.Locks;
using Mafia.App.Plot.Tutorial;
using Mafia.App.Tasks;
using Mafia.App.Ui;
using Mafia.App.Ui.Prizes;
using Mafia.App.View;
using Mafia.App.Wanted;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string Village = "VillageScene";

        private static readonly string[] Sounds =
        {
            "bonus", "bonus_using", "box_3", "button_off", "button_on", "buy", "engine_finish", "engine_loop",
            "engine_start", "gold bar", "gold_down", "gold_down_wood", "gold_up", "gold_up_wood", "jewelry 1",
            "jewelry 2", "jewelry 3 falling", "machine_gun", "manager", "manager_click", "map_ambiance",
            "new_floor", "pistol", "take_present_1", "take_present_2", "take_reward_2", "teleport",
            "window_open", "window_close", "speech_1", "speech_2", "speech_3"
        };

        public static void Register()
        {
            Player.SetExecutionOrder(typeof(Context), -100);
            RegisterDialogs();
            Player.RegisterScene("LogoScene", 0, Logo);
            Player.RegisterScene("MainScene", 1, () => Location(LocationType.City));
            Player.RegisterScene("MapScene", 2, Map);
            Player.RegisterScene(Village, 3, () => Location(LocationType.Village));
            Player.RegisterScene("BankScene", 4, () => Location(LocationType.Bank));
            Player.RegisterScene("WantedScene", 5, Wanted);
        }

        private static void RegisterDialogs()
        {
            Player.RegisterPrefab("Dialogs/dialog_daily_prizes", typeof(DailyPrizesDialog));
            Player.RegisterPrefab("Dialogs/dialog_get_prize", typeof(GetPrizeDialog));
            Player.RegisterPrefab("Dialogs/dialog_buy_workplace", typeof(BuyWorkplaceDialog));
            Player.RegisterPrefab("Dialogs/dialog_buy_upgrades", typeof(BuyUpgradesDialog));
            Player.RegisterPrefab("Dialogs/dialog_managers_list", typeof(Mafia.App.Ui.Managers.ManagersListDialog));
            Player.RegisterPrefab("Dialogs/dialog_hire_manager", typeof(Mafia.App.Ui.Managers.HireManagerDialog));
            Player.RegisterPrefab("Dialogs/dialog_sell_manager", typeof(Mafia.App.Ui.Managers.SellManagerDialog));
            Player.RegisterPrefab("Dialogs/dialog_stats", typeof(Mafia.App.Ui.Stats.StatsDialog));
            Player.RegisterPrefab("Dialogs/dialog_bonuses", typeof(Mafia.App.Ui.Bonuses.BonusesDialog));
            Player.RegisterPrefab("Dialogs/dialog_get_passive_income", typeof(GetPassiveIncomeDialog));
            Player.RegisterPrefab("Dialogs/dialog_rate_game", typeof(ThreeButtonDialog));
            Player.RegisterPrefab("Dialogs/dialog_language_settings", typeof(SelectLanguageDialog));
            Player.RegisterPrefab("Dialogs/dialog_view_video", typeof(ViewVideoDialogController));
            Player.RegisterPrefab("Dialogs/dialog_no_money", typeof(ThreeButtonDialog));
            Player.RegisterPrefab("Dialogs/dialog_settings", typeof(SettingsDialog));
            Player.RegisterPrefab("Dialogs/dialog_wanted_persons_list", typeof(WantedPersonsListDialog));
            Player.RegisterPrefab("Dialogs/dialog_resolve_saves", typeof(ResolveSavesDialog));
            Player.RegisterPrefab("Dialogs/dialog_shop", typeof(Mafia.App.Ui.Shop.ShopDialog));
            Player.RegisterPrefab("Dialogs/dialog_prem_shop", typeof(Mafia.App.PremShop.PremPurchasesListDialog));
            Player.RegisterPrefab("Dialogs/dialog_prem_info", typeof(Mafia.App.PremShop.PremPurchaseInfoDialog));
            Player.RegisterPrefab("Dialogs/dialog_chests_list", typeof(Mafia.App.Chests.ChestsListDialog));
            Player.RegisterPrefab("Dialogs/dialog_chest_opened", typeof(Mafia.App.Chests.OpenChestDialog));
            Player.RegisterPrefab("Dialogs/dialog_tasks", typeof(Mafia.App.Tasks.View.TasksListDialog));
            // The language dialog's flag shows one picture a locale.
            var language = (GameObject)Resources.Load("Dialogs/dialog_language_settings", typeof(GameObject));
            var flags = new[] { "en", "ru" }.Select(locale =>
            {
                var data = new LocalizedImageData();
                Player.SetField(data, "_localeString", locale);
                Player.SetField(data, "_sprite", Resources.Load<Sprite>("flag_" + locale));
                return data;
            }).ToArray();
            foreach (var image in language.GetComponentsInChildren<LocalizedImage>(true)) Player.SetField(image, "_imageDatas", flags);
        }

        /// Scene 0: the splash, with the inactive Context object that it starts.
        private static void Logo()
        {
            var context = new GameObject("Context");
            context.SetActive(false);
            context.AddComponent<MafiaDataHelper>();
            context.AddComponent<MafiaSavingHelper>();
            context.AddComponent<AudioMixerController>();
            context.AddComponent<IncomeHelper>().enabled = false;
            context.AddComponent<DailySurpriseController>().enabled = false;
            context.AddComponent<GameController>().enabled = false;
            context.AddComponent<AchievementsUtils>();
            context.AddComponent<MafiaContext>();
            Player.SetField(context.GetComponent<SoundPlayer>(), "_clips", Clips(Sounds));
            Player.SetField(context.GetComponent<SoundPlayer>(), "_pointAudioSourcePrefab",
                Player.Prefab("PointAudioSource", typeof(AudioSource), typeof(PointAudioSource)));
            Player.SetField(context.GetComponent<MusicPlayer>(), "_audioClips", Clips("mafia"));

            var logo = new GameObject("Logo", typeof(LogoController)).GetComponent<LogoController>();
            Player.SetField(logo, "_duration", 2f);
            Player.SetField(logo, "_context", context);
        }

        /// A location (City, Village or Bank): its floors, the HUD and the scene's controllers.
        private static void Location(LocationType type)
        {
            Common(out var canvas);
            var location = new GameObject("Location", typeof(LocationController), typeof(BonusesController)).GetComponent<LocationController>();
            Player.SetField(location, "_locationType", type);
            new GameObject("Camera", typeof(CameraController));
            Child("MaxCamPoint", null).tag = "MaxCamPoint";

            var delivering = new GameObject("Delivering", typeof(DeliveringController), typeof(ActiveX2Controller));
            Player.SetField(delivering.GetComponent<DeliveringController>(), "_workerPrefab", Worker("DeliveryMan", typeof(DeliveryManController)));
            var collecting = new GameObject("Collecting", typeof(CollectingController));
            Player.SetField(collecting.GetComponent<CollectingController>(), "_workerPrefab", Worker("Collector", typeof(CollectorController)));

            var skinView = type == LocationType.City ? typeof(FloorView) : type == LocationType.Bank ? typeof(BankFloorView) : typeof(VillageStreetView);
            var robbery = Player.Prefab("Robbery", typeof(RobberyController), skinView);
            Player.SetField(robbery.GetComponent<RobberyController>(), "_workerPrefab", Worker("Robber", typeof(RobberController)));
            if (type == LocationType.City) Player.SetField(robbery.GetComponent<FloorView>(), "_floorSkins", Skins<CityFloorSkin>(4));
            if (type == LocationType.Village) Player.SetField(robbery.GetComponent<VillageStreetView>(), "_streetSkins", Skins<VillageStreetSkin>(4));
            if (type == LocationType.Bank)
            {
                var skins = Skins<BankFloorSkin>(4);
                for (int i = 0; i < skins.Length; i++) Player.SetField(skins[i], "_skinName", "gold_" + Math.Max(i, 1));
                Player.SetField(robbery.GetComponent<BankFloorView>(), "_floorSkins", skins);
                new GameObject("BlockedFloors", typeof(BankBlockedFloorsController));
            }
            Player.SetField(location, "_robberyPrefab", robbery.GetComponent<RobberyController>());

            new GameObject("BuyWorkplace", typeof(BuyWorkplaceView), typeof(SwipeOptionButton), typeof(SpriteRenderer), typeof(BoxCollider2D));
            new GameObject("IncomeEffect", typeof(IncomeMoneyEffectController));
            new GameObject("Tasks", typeof(TaskController));
            new GameObject("Locks", typeof(LockController));
            Comics(type == LocationType.City ? new[] { ComicsType.PRE_START_1, ComicsType.PRE_START_2, ComicsType.START, ComicsType.HAPPY_END, ComicsType.MEET_BOSS, ComicsType.MEET_GOVERNOR_MAP_ACCESS, ComicsType.SCIENTIST_SPEED_UP_ACCESS }
                : type == LocationType.Village ? new[] { ComicsType.VILLAGE_GET_1, ComicsType.VILLAGE_GET_2, ComicsType.VILLAGE_10TH_STREET_TASK }
                : new ComicsType[0]);
            var work = new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>();
            Player.SetField(work, "_locationType", type);
            if (type == LocationType.City)
            {
                var tutorial = new GameObject("Tutorial", typeof(TutorialsController)).GetComponent<TutorialsController>();
                var view = Player.Prefab("TutorialView", typeof(TutorialView), typeof(BoxCollider2D));
                var hand = new GameObject("Hand", typeof(Physics2DClickDetector), typeof(BoxCollider2D));
                hand.transform.SetParent(view.transform);
                Player.SetField(view.GetComponent<TutorialView>(), "_handParent", hand);
                Player.SetField(tutorial, "_tutorialView", view.GetComponent<TutorialView>());
                new GameObject("Building", typeof(CityBuildingController));
                new GameObject("CityBackground", typeof(CityBackgroundController), typeof(SpriteRenderer));
            }

            var hud = Child("Interface", canvas.transform, typeof(LocationInterface));
            Child("TasksButton", hud.transform, typeof(Button), typeof(Image), typeof(YoYoEffect), typeof(TaskPulseButton));
            Child("MapButton", hud.transform, typeof(Button), typeof(Image), typeof(LoadSceneButton));
            Child("ShopButton", hud.transform, typeof(YoYoEffect)).tag = "ShopButton";
        }

        /// The map: a marker for each location, and the hunt's.
        private static void Map()
        {
            Common(out _);
            Marker("City", "MainScene", LocationType.City).tag = "LocationButton";
            Marker("Village", Village, LocationType.Village);
            Marker("Bank", "BankScene", LocationType.Bank);
            var wanted = Marker("Wanted", "WantedScene", LocationType.None);
            var notification = new GameObject("WantedNotification", typeof(WantedNotificationController));
            Player.SetField(notification.GetComponent<WantedNotificationController>(), "_locationButton", wanted.GetComponent<LocationButton>());
            Comics(ComicsType.WANTED_PERSONS_ACCESS);
            Player.SetField(new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>(), "_locationType", LocationType.None);
        }

        /// The hunt.
        private static void Wanted()
        {
            Common(out var canvas);
            new GameObject("WantedPerson", typeof(WantedPersonLocation));
            Child("WantedList", canvas.transform, typeof(Button), typeof(Image)).tag = "wantedList";
            Child("MapButton", canvas.transform, typeof(Button), typeof(Image), typeof(LoadSceneButton));
            Player.SetField(new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>(), "_locationType", LocationType.None);
        }

        /// What every scene but the splash holds: the camera, the canvas with its prize targets, and the dialogs.
        private static void Common(out GameObject canvas)
        {
            var camera = new GameObject("Main Camera", typeof(Camera), typeof(Physics2DRaycaster)) { tag = "MainCamera" };
            canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(EventSystem)) { tag = "MainCanvas" };
            var dialogsParent = Child("DialogsParent", canvas.transform);
            dialogsParent.tag = "UiParentRect";
            foreach (var target in new[] { "MoneyTarget", "diamondTarget", "bonusTarget", "chestTarget" })
                Child(target, canvas.transform, typeof(YoYoEffect)).tag = target;
            var dialogs = new GameObject("Dialogs", typeof(MafiaDialogsContainer)).GetComponent<MafiaDialogsContainer>();
            Player.SetField(dialogs, "_parentRectTransform", dialogsParent.transform);
            Player.SetField(dialogs, "_commonDialogPrefab", Player.Prefab("CommonDialog", typeof(ThreeButtonDialog)));
            Player.SetField(dialogs, "_progressLayoutPrefab", Player.Prefab("ProgressLayout"));
            Player.SetField(dialogs, "_toastPrefab", Player.Prefab("Toast", typeof(Toast)));
        }

        private static GameObject Marker(string name, string scene, LocationType type)
        {
            var marker = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LocationButton), typeof(YoYoEffect));
            Player.SetField(marker.GetComponent<LocationButton>(), "_sceneName", scene);
            if (type != LocationType.None)
                Player.SetField(marker.AddComponent<MapMarkerPurchaseView>(), "_locationType", type);
            return marker;
        }

        private static void Comics(params ComicsType[] types)
        {
            var comicses = types.Select(type =>
            {
                var comics = Player.Prefab("Comics_" + type, typeof(ComicsController)).GetComponent<ComicsController>();
                Player.SetField(comics, "_type", type);
                return comics;
            }).ToArray();
            Player.SetField(new GameObject("Comics", typeof(ComicsesController)).GetComponent<ComicsesController>(), "_comicses", comicses);
        }

        private static GameObject Worker(string name, Type controller) =>
            Player.Prefab(name, controller, typeof(SkeletonAnimation), typeof(BoxCollider2D));

        private static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var child = new GameObject(name, components);
            if (parent != null) child.transform.SetParent(parent);
            return child;
        }

        private static T[] Skins<T>(int count) where T : ScriptableObject =>
            Enumerable.Range(0, count).Select(i => ScriptableObject.CreateInstance<T>()).ToArray();

        private static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();
    }
}
