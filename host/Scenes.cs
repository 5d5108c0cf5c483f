// The scenes that the game loads, as a scene file would hold them: each scene's root objects with
// their components, and the few values a scene file sets (a location's type, a duration, tags, the
// components each prefab carries where a field's type doesn't say it). Every other serialized field
// is filled by the engine stand-in (see stubs/UnityEngine/Serialization.cs).
using System;
using System.Linq;
using Mafia.App;
using Mafia.App.Buttons;
using Mafia.App.Chests;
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
using Mafia.App.PremShop;
using Mafia.App.PremShop.View;
using Mafia.App.Tasks;
using Mafia.App.Tasks.View;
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
    /// <summary>
    /// Builds every scene in code and registers each with Player under a name and build index.
    /// Register runs once from Program.Start, before scene 0 loads. The scene builders run only
    /// when their scene loads. They create root objects with new GameObject and Child, create
    /// templates with Player.Prefab and Part, and fill serialized fields by name through
    /// Player.SetField.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Register and the map's village marker both use this constant, so the marker's target
        /// scene name always matches the registered name.
        /// </summary>
        public const string Village = "VillageScene";

        /// <summary>
        /// SoundPlayer's clip list on the Context object: Clips turns each name into an AudioClip
        /// that carries only that name.
        /// </summary>
        private static readonly string[] Sounds =
        {
            "bonus", "bonus_using", "box_3", "button_off", "button_on", "buy", "engine_finish", "engine_loop",
            "engine_start", "gold bar", "gold_down", "gold_down_wood", "gold_up", "gold_up_wood", "jewelry 1",
            "jewelry 2", "jewelry 3 falling", "machine_gun", "manager", "manager_click", "map_ambiance",
            "new_floor", "pistol", "take_present_1", "take_present_2", "take_reward_2", "teleport",
            "window_open", "window_close", "speech_1", "speech_2", "speech_3"
        };

        /// <summary>
        /// Sets the execution orders first, then the dialog templates, then the scenes by build
        /// index. Program.Start loads index 0 right after this, so the splash has to stay at index
        /// 0.
        /// </summary>
        public static void Register()
        {
            // Context gets an order of -100, which puts it ahead of scripts left at the default
            // and ahead of GameController at 1.
            Player.SetExecutionOrder(typeof(Context), -100);
            // The daily-prize check at start counts the floors that the location spawns in its Start.
            Player.SetExecutionOrder(typeof(GameController), 1);
            // Dialog templates are registered once here for every scene. The scene builders below
            // only reference them through MafiaDialogsContainer.
            RegisterDialogs();
            // Index 0 is the scene that Program.Start loads. The splash builds the inactive
            // Context object, which holds the app-wide components.
            Player.RegisterScene("LogoScene", 0, Logo);
            // City, Village and Bank share one builder and differ only by LocationType. City is
            // registered under the name "MainScene", and the map's City marker points at that
            // name.
            Player.RegisterScene("MainScene", 1, () => Location(LocationType.City));
            // The map and hunt scene names must match the strings that Map passes to Marker, or a
            // marker leads to an unregistered scene.
            Player.RegisterScene("MapScene", 2, Map);
            Player.RegisterScene(Village, 3, () => Location(LocationType.Village));
            Player.RegisterScene("BankScene", 4, () => Location(LocationType.Bank));
            Player.RegisterScene("WantedScene", 5, Wanted);
        }

        /// <summary>
        /// Each dialog is registered under its Resources path. Some are then loaded back through
        /// Resources.Load by that same path to add the children and field values their component
        /// types don't provide. Each such edit must therefore follow the RegisterPrefab call for
        /// its path.
        /// </summary>
        private static void RegisterDialogs()
        {
            // The daily prizes calendar. Its list's tile templates are set further down.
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
            // The rate-game dialog and, below, the no-money dialog both use ThreeButtonDialog;
            // only their paths differ.
            Player.RegisterPrefab("Dialogs/dialog_rate_game", typeof(ThreeButtonDialog));
            Player.RegisterPrefab("Dialogs/dialog_language_settings", typeof(SelectLanguageDialog));
            Player.RegisterPrefab("Dialogs/dialog_view_video", typeof(ViewVideoDialogController));
            // Loads back the video dialog just registered so that its buttons can be adjusted.
            var video = Resources.Load<ViewVideoDialogController>("Dialogs/dialog_view_video");
            // The positive button is given an Image and then doubles as the dialog's play button.
            // The same Button object goes into both fields.
            video._positiveButton.gameObject.AddComponent<Image>();
            // After this line _playButton and _positiveButton refer to one object.
            Player.SetField(video, "_playButton", video._positiveButton);
            // The prize calendar's tiles, one template a prize kind (diamonds, bonus, premium, pack).
            Player.SetField(Resources.Load<DailyPrizesDialog>("Dialogs/dialog_daily_prizes").GetComponentInChildren<TypedListView>(true), "_itemPrefabs",
                new[] { "diamonds", "bonus", "prem", "pack" }.Select(n => Player.Prefab(n, typeof(DailyPrizeListItemView))).ToArray());
            // The prize dialog's flying bonus shows the bonus, its flying chest the chest.
            var prizes = Resources.Load<GetPrizeDialog>("Dialogs/dialog_get_prize").GetComponentInChildren<PrizesView>(true);
            // Part makes a "bonus" child carrying BonusUiViewSmall under the PrizesView's object.
            // The field receives the child GameObject, not the component.
            Player.SetField(prizes, "_bonusItem", Part(prizes.gameObject, "bonus", typeof(BonusUiViewSmall)));
            // Same for the chest: a "chest" child with PackPrizeView, stored as a GameObject.
            Player.SetField(prizes, "_chestItem", Part(prizes.gameObject, "chest", typeof(PackPrizeView)));
            // Registered with the same component type as the rate-game dialog above.
            Player.RegisterPrefab("Dialogs/dialog_no_money", typeof(ThreeButtonDialog));
            Player.RegisterPrefab("Dialogs/dialog_settings", typeof(SettingsDialog));
            Player.RegisterPrefab("Dialogs/dialog_wanted_persons_list", typeof(WantedPersonsListDialog));
            Player.RegisterPrefab("Dialogs/dialog_resolve_saves", typeof(ResolveSavesDialog));
            Player.RegisterPrefab("Dialogs/dialog_shop", typeof(Mafia.App.Ui.Shop.ShopDialog));
            Player.RegisterPrefab("Dialogs/dialog_prem_shop", typeof(Mafia.App.PremShop.PremPurchasesListDialog));
            Player.RegisterPrefab("Dialogs/dialog_prem_info", typeof(Mafia.App.PremShop.PremPurchaseInfoDialog));
            Player.RegisterPrefab("Dialogs/dialog_chests_list", typeof(Mafia.App.Chests.ChestsListDialog));
            Player.RegisterPrefab("Dialogs/dialog_chest_opened", typeof(Mafia.App.Chests.OpenChestDialog));
            // This is the last registration. ListDialogs below loads the chests, premium shop and
            // tasks dialogs registered here.
            Player.RegisterPrefab("Dialogs/dialog_tasks", typeof(Mafia.App.Tasks.View.TasksListDialog));
            // The language and settings dialogs' flag shows one picture a locale.
            var language = (GameObject)Resources.Load("Dialogs/dialog_language_settings", typeof(GameObject));
            // One LocalizedImageData per locale, built once. The same array goes to every
            // LocalizedImage in both the language and the settings dialogs.
            var flags = new[] { "en", "ru" }.Select(locale =>
            {
                // Each entry pairs a locale string with the sprite loaded as "flag_" plus that
                // locale, for example "flag_ru" for "ru".
                var data = new LocalizedImageData();
                Player.SetField(data, "_localeString", locale);
                Player.SetField(data, "_sprite", Resources.Load<Sprite>("flag_" + locale));
                return data;
            }).ToArray();
            // Loaded as a GameObject so that both its LocalizedImages and its Sliders can be
            // searched, inactive ones included.
            var settings = (GameObject)Resources.Load("Dialogs/dialog_settings", typeof(GameObject));
            // The search passes true, so images under inactive children are reached as well.
            foreach (var image in language.GetComponentsInChildren<LocalizedImage>(true).Concat(settings.GetComponentsInChildren<LocalizedImage>(true)))
                Player.SetField(image, "_imageDatas", flags);
            // The volume sliders run over the mixer's decibels.
            foreach (var slider in settings.GetComponentsInChildren<Slider>(true)) { Player.SetField(slider, "m_MinValue", -80f); Player.SetField(slider, "m_MaxValue", 0f); }
            // transform.Find only looks at direct children. The title text must be a child named
            // txtTitle directly under the dialog's root, or Find returns null and this line
            // throws.
            Player.SetField(language.transform.Find("txtTitle").GetComponent<LocalizedText>(), "_key", "language_dialog_title");
            // The chests, premium shop and tasks dialogs are filled here, after their
            // registrations above.
            ListDialogs();
            // The wanted persons list: a card for each of the five targets.
            var wantedList = Resources.Load<WantedPersonsListDialog>("Dialogs/dialog_wanted_persons_list");
            // Creates the children person0 to person4, one WantedPersonItemView each. The array's
            // order follows the index, so _views[i] is the card named person i.
            Player.SetField(wantedList, "_views", Enumerable.Range(0, 5).Select(i => Part(wantedList.gameObject, "person" + i, typeof(WantedPersonItemView)).GetComponent<WantedPersonItemView>()).ToArray());
            // The managers, bonuses and shop dialogs are filled after the wanted list. None of
            // these steps reads what the others change.
            ManagerAndBonusDialogs();
            // The upgrade dialog: its step toggles form a group, it tints its price's TextMeshPro text, and flies copies of its moving diamond.
            var upgrades = Resources.Load<BuyUpgradesDialog>("Dialogs/dialog_buy_upgrades");
            // The group lives on a new "steps" child. That child has no Toggle itself, so the loop
            // below finds only the dialog's existing toggles.
            var steps = Part(upgrades.gameObject, "steps", typeof(ToggleGroup)).GetComponent<ToggleGroup>();
            // Every Toggle under the dialog, inactive ones included, joins the one group.
            foreach (var toggle in upgrades.GetComponentsInChildren<Toggle>(true)) toggle.group = steps;
            // The "price" child carries both a LocalizedText and a TextMeshProUGUI, but the field
            // takes only the LocalizedText.
            Player.SetField(upgrades, "_priceText", Part(upgrades.gameObject, "price", typeof(LocalizedText), typeof(TextMeshProUGUI)).GetComponent<LocalizedText>());
            // The moving diamond is stored as a GameObject that carries an Image and a
            // GameMovingObject.
            Player.SetField(upgrades, "_diamond", Part(upgrades.gameObject, "movingDiamond", typeof(Image), typeof(Mafia.App.Gameplay.View.Components.GameMovingObject)));
            // The stats list's view types: a title and a row for delivering, for collecting, then for the robberies.
            Player.SetField(Resources.Load<Mafia.App.Ui.Stats.StatsDialog>("Dialogs/dialog_stats").GetComponentInChildren<OptimizedTypedListView>(true), "_itemPrefabs",
                new[] { typeof(Mafia.App.Ui.Stats.StatsTitleView), typeof(Mafia.App.Ui.Stats.DeliveringStatsView), typeof(Mafia.App.Ui.Stats.StatsTitleView),
                    typeof(Mafia.App.Ui.Stats.CollectingStatsView), typeof(Mafia.App.Ui.Stats.StatsTitleView), typeof(Mafia.App.Ui.Stats.RobberyStatsView) }
                    .Select((t, i) => Player.Prefab(t.Name + i, t)).ToArray());
        }

        /// The rows and item templates that the chests, premium shop and tasks dialogs carry.
        private static void ListDialogs()
        {
            // The chests list: a row a chest type. The opened chest: a view a chest type, with a slot
            // for each item a chest holds (4 at most, ChestsSetup) and inactive item templates.
            var chests = Resources.Load<ChestsListDialog>("Dialogs/dialog_chests_list").gameObject;
            // The opened-chest dialog. Its single existing OpenChestView is removed, then rebuilt
            // as one view per chest type.
            var opened = Resources.Load<OpenChestDialog>("Dialogs/dialog_chest_opened");
            // Removed at once rather than at frame end, so the dialog holds only the three
            // per-type views created in the loop.
            UnityEngine.Object.DestroyImmediate(opened.GetComponentInChildren<OpenChestView>(true).gameObject);
            // Only these three chest types get a row and an opened view. Each pass fills both for
            // one type.
            foreach (var type in new[] { ChestType.BRONZE, ChestType.GOLD, ChestType.PLATINUM })
            {
                // The row is named after the enum value, for example "GOLD", and its _type is set
                // to match.
                var row = Part(chests, type.ToString(), typeof(ChestListItemView)).GetComponent<ChestListItemView>();
                Player.SetField(row, "_type", type);
                // Three Image children, all named "bonusPackImage". The array keeps them in
                // creation order.
                Player.SetField(row, "_bonusPackImages", Enumerable.Range(0, 3).Select(i => Part(row.gameObject, "bonusPackImage", typeof(Image)).GetComponent<Image>()).ToArray());
                // The string concatenation uses the enum's name, so GOLD yields a view named
                // "GOLDChest".
                var view = Part(opened.gameObject, type + "Chest", typeof(OpenChestView)).GetComponent<OpenChestView>();
                Player.SetField(view, "_chestType", type);
                // Four empty children, slot0 to slot3, are made under the view. Their transforms
                // become the end anchors of the chest's items.
                Player.SetField(view, "_chestItemFinishAnchors", Enumerable.Range(0, 4).Select(i => (RectTransform)Part(view.gameObject, "slot" + i).transform).ToArray());
                // Each tuple pairs a view field with the components of its template child. The
                // money and diamonds items are texts; the other two are bonus views.
                foreach (var (field, components) in new[] { ("_moneyItem", new[] { typeof(Text), typeof(LocalizedText) }), ("_diamondsItem", new[] { typeof(Text), typeof(LocalizedText) }),
                    ("_bonusItem", new[] { typeof(BonusUiViewSmall) }), ("_bonusSetItem", new[] { typeof(ChestBonusSetView) }) })
                {
                    // Dropping the leading underscore names the child after its field:
                    // "_bonusSetItem" becomes "bonusSetItem".
                    var item = Part(view.gameObject, field.Substring(1), components);
                    // The item templates are made inactive before they are stored.
                    item.SetActive(false);
                    Player.SetField(view, field, item);
                }
                // The field name is built from the type. GOLD gives "_" + "gold" + "ChestView",
                // that is "_goldChestView" on OpenChestDialog.
                Player.SetField(opened, "_" + type.ToString().ToLower() + "ChestView", view);
            }

            // The premium shop: a row a purchase type. Its info dialog: the description list, in a
            // scroll view, with the first row's template and the others'.
            var shop = Resources.Load<PremPurchasesListDialog>("Dialogs/dialog_prem_shop").gameObject;
            // Walks every PremPurchaseType value and skips only NONE. Each other value gets a row
            // named after it, with _type set to that value.
            foreach (PremPurchaseType type in Enum.GetValues(typeof(PremPurchaseType)))
                if (type != PremPurchaseType.NONE)
                    Player.SetField(Part(shop, type.ToString(), typeof(PremPurchaseListItemView)).GetComponent<PremPurchaseListItemView>(), "_type", type);
            // The info dialog's list sits three levels deep: scroll, then viewport, then
            // descriptions.
            var info = Resources.Load<PremPurchaseInfoDialog>("Dialogs/dialog_prem_info");
            // Part returns the child, so each nested call builds one level under the previous one.
            // TypedListView sits only on the innermost level.
            var descriptions = Part(Part(Part(info.gameObject, "scroll"), "viewport"), "descriptions", typeof(TypedListView)).GetComponent<TypedListView>();
            // Template order matters to the list: "firstDescription" comes at index 0 and
            // "description" at index 1.
            Player.SetField(descriptions, "_itemPrefabs", new[] { "firstDescription", "description" }.Select(n => Player.Prefab(n, typeof(PremPurchaseDescriptionItemView))).ToArray());
            // The dialog keeps a direct reference to the same list component.
            Player.SetField(info, "_descriptionsList", descriptions);

            // The tasks list: a tab button a period; the scrolling list's templates of a task whose
            // reward is untaken, a taken one, and the set's summary row; the point markers are a list
            // on the points object.
            var tasks = Resources.Load<TasksListDialog>("Dialogs/dialog_tasks");
            // The existing header button is removed so that the three tab buttons made below are
            // the only ones.
            UnityEngine.Object.DestroyImmediate(tasks.GetComponentInChildren<TasksListHeaderButton>(true).gameObject);
            // One tab per field. Substring(1) names the child, so "_weeklyButton" becomes
            // "weeklyButton", and the field gets its TasksListHeaderButton.
            foreach (var tab in new[] { "_dailyButton", "_weeklyButton", "_eternalButton" })
                Player.SetField(tasks, tab, Part(tasks.gameObject, tab.Substring(1), typeof(Button), typeof(Image), typeof(TasksListHeaderButton)).GetComponent<TasksListHeaderButton>());
            // Three row templates, each named after its type. The array order is the order that
            // the scrolling list's templates take below.
            var rows = new[] { typeof(ActiveTaskListItemView), typeof(TaskListItemView), typeof(AllTasksCompleteListItemView) }.Select(t => Player.Prefab(t.Name, t)).ToArray();
            // Each TaskPoints found in any row template gets a ListView on its own object, with
            // the "point" template as that list's item.
            foreach (var points in rows.SelectMany(r => r.GetComponentsInChildren<TaskPoints>(true)))
                Player.SetField(points.gameObject.AddComponent<ListView>(), "_itemPrefab", Player.Prefab("point"));
            // Task rows that show prizes receive the same flying bonus and chest children as the
            // prize dialog, under the names bonusItem and chestItem.
            foreach (var prizes in rows.SelectMany(r => r.GetComponentsInChildren<PrizesView>(true)))
            {
                Player.SetField(prizes, "_bonusItem", Part(prizes.gameObject, "bonusItem", typeof(BonusUiViewSmall)));
                Player.SetField(prizes, "_chestItem", Part(prizes.gameObject, "chestItem", typeof(PackPrizeView)));
            }
            // The tasks dialog's one OptimizedTypedListView gets a ScrollRect on its own object.
            var tasksList = tasks.GetComponentInChildren<OptimizedTypedListView>(true);
            tasksList.gameObject.AddComponent<ScrollRect>();
            // This is the same rows array edited above, so the templates already carry their point
            // lists and prize children.
            Player.SetField(tasksList, "_itemPrefabs", rows);
        }

        /// The item templates of the managers list, the bonuses list and the bonus shop (a header, a row
        /// of 3 bonuses, a header, a row of 3 bonus sets; each cell with the bonus that flies off on a buy).
        private static void ManagerAndBonusDialogs()
        {
            // The managers list has an assigned-manager card and a list of unassigned ones.
            var managers = Resources.Load<Mafia.App.Ui.Managers.ManagersListDialog>("Dialogs/dialog_managers_list");
            // The assigned manager's card: its body holds the views, so that hiding it hides them.
            var card = managers.GetComponentInChildren<Mafia.App.Ui.Managers.AssignedManagerListItemView>(true).transform;
            // Find only sees direct children. The five views must start directly under the card,
            // next to a "viewParent" child, and they move beneath it.
            foreach (var view in new[] { "iconImage", "nameText", "bonusIconImage", "bonusText", "unassignButton" })
                card.Find(view).SetParent(card.Find("viewParent"));
            // One template, so every row of the unassigned list shares the same type.
            Player.SetField(managers.GetComponentInChildren<OptimizedTypedListView>(true),
                "_itemPrefabs", new[] { Player.Prefab("manager", typeof(Mafia.App.Ui.Managers.UnassignedManagerListItemView)) });
            // The bonuses dialog uses a plain ListView with a single item template.
            Player.SetField(Resources.Load<Mafia.App.Ui.Bonuses.BonusesDialog>("Dialogs/dialog_bonuses").GetComponentInChildren<ListView>(true),
                "_itemPrefab", Player.Prefab("bonus", typeof(Mafia.App.Ui.Bonuses.BonusListItemView)));
            // Builds a row template with three cells, cell0 to cell2, each carrying the cell type.
            // Each cell gets a "bonusItem" child set as its _bonusItem.
            GameObject Row(string name, Type row, Type cell)
            {
                var template = Player.Prefab(name, row);
                var cells = Enumerable.Range(0, 3).Select(i =>
                {
                    var view = Part(template, "cell" + i, cell);
                    Player.SetField(view.GetComponent(cell), "_bonusItem", Part(view, "bonusItem", typeof(BonusUiViewSmall)));
                    return view.GetComponent(cell);
                }).ToArray();
                // cells is a Component[]. Copying into an array created for the cell type gives
                // the field, for example, a ShopBonusListItemView[] rather than a Component[].
                var array = Array.CreateInstance(cell, 3);
                // Array.Copy casts each element into the typed array. All three elements are of
                // the cell type because they come from GetComponent(cell).
                Array.Copy(cells, array, 3);
                Player.SetField(template.GetComponent(row), "_views", array);
                return template;
            }
            // Four templates in this order: the bonuses header, the bonus row, the sets header and
            // the set row.
            Player.SetField(Resources.Load<Mafia.App.Ui.Shop.ShopDialog>("Dialogs/dialog_shop").GetComponentInChildren<OptimizedTypedListView>(true), "_itemPrefabs", new[]
            {
                Player.Prefab("bonusesHeader"), Row("bonuses", typeof(Mafia.App.Ui.Shop.ShopBonusRowItemView), typeof(Mafia.App.Ui.Shop.ShopBonusListItemView)),
                Player.Prefab("setsHeader"), Row("sets", typeof(Mafia.App.Ui.Shop.ShopBonusSetRowItemView), typeof(Mafia.App.Ui.Shop.ShopBonusSetListItemView)),
            });
        }

        /// <summary>
        /// Makes a template with Player.Prefab and parents it under another object. Used for
        /// children of dialogs and templates, while Child uses new GameObject for scene objects.
        /// </summary>
        private static GameObject Part(GameObject parent, string name, params Type[] components)
        {
            var part = Player.Prefab(name, components);
            part.transform.SetParent(parent.transform);
            return part;
        }

        /// Scene 0: the splash, with the inactive Context object that it starts.
        private static void Logo()
        {
            // The object starts inactive before any component is added. Per the Unity lifecycle,
            // their Awake waits until the object is activated.
            var context = new GameObject("Context");
            context.SetActive(false);
            context.AddComponent<MafiaDataHelper>();
            context.AddComponent<MafiaSavingHelper>();
            context.AddComponent<AudioMixerController>();
            // IncomeHelper, DailySurpriseController and GameController are added disabled. Under
            // Unity's rules they get no Start or Update until something enables them.
            context.AddComponent<IncomeHelper>().enabled = false;
            context.AddComponent<DailySurpriseController>().enabled = false;
            context.AddComponent<GameController>().enabled = false;
            context.AddComponent<AchievementsUtils>();
            context.AddComponent<MafiaContext>();
            // The sound player's clips come from the Sounds names, one clip per name, plus a
            // template for positional audio sources.
            Player.SetField(context.GetComponent<SoundPlayer>(), "_clips", Clips(Sounds));
            Player.SetField(context.GetComponent<SoundPlayer>(), "_pointAudioSourcePrefab",
                Player.Prefab("PointAudioSource", typeof(AudioSource), typeof(PointAudioSource)));
            // The music player has a single clip, named "mafia".
            Player.SetField(context.GetComponent<MusicPlayer>(), "_audioClips", Clips("mafia"));

            // The splash controller has a 2 second duration and a reference to the Context object.
            var logo = new GameObject("Logo", typeof(LogoController)).GetComponent<LogoController>();
            Player.SetField(logo, "_duration", 2f);
            Player.SetField(logo, "_context", context);
        }

        /// A location (City, Village or Bank): its floors, the HUD and the scene's controllers.
        private static void Location(LocationType type)
        {
            // The task button's Start and completion handler need the tasks loaded: TaskController wakes first,
            // then the location, whose first load may complete a task, then the canvas with the task button.
            new GameObject("Tasks", typeof(TaskController));
            // BonusesController sits on the same object as the LocationController, which is where
            // location.GetComponent finds it below.
            var location = new GameObject("Location", typeof(LocationController), typeof(BonusesController)).GetComponent<LocationController>();
            // The location's canvas comes back through the out parameter and later hosts the HUD.
            Common(out var canvas);
            Player.SetField(location, "_locationType", type);
            // A scene file value, set as it stands.
            Player.SetField(location, "_deliveryShift", 3f);
            new GameObject("Camera", typeof(CameraController));
            // Passing null as the parent makes it a root object. Only its tag is set, and the
            // camera is expected to find it by that tag.
            Child("MaxCamPoint", null).tag = "MaxCamPoint";

            // The ActiveX2Controller sits on the delivering object together with its controller.
            var delivering = new GameObject("Delivering", typeof(DeliveringController), typeof(ActiveX2Controller));
            // Each worker template carries its controller, a SkeletonAnimation and a BoxCollider2D
            // (see Worker).
            Player.SetField(delivering.GetComponent<DeliveringController>(), "_workerPrefab", Worker("DeliveryMan", typeof(DeliveryManController)));
            var collecting = new GameObject("Collecting", typeof(CollectingController));
            Player.SetField(collecting.GetComponent<CollectingController>(), "_workerPrefab", Worker("Collector", typeof(CollectorController)));

            // City gets FloorView, Bank gets BankFloorView, and any other type, in practice the
            // Village, gets VillageStreetView.
            var skinView = type == LocationType.City ? typeof(FloorView) : type == LocationType.Bank ? typeof(BankFloorView) : typeof(VillageStreetView);
            // The robbery template carries both the controller and the chosen skin view.
            var robbery = Player.Prefab("Robbery", typeof(RobberyController), skinView);
            Player.SetField(robbery.GetComponent<RobberyController>(), "_workerPrefab", Worker("Robber", typeof(RobberController)));
            // Four skin assets per location, set only on the view type that the location chose.
            if (type == LocationType.City) Player.SetField(robbery.GetComponent<FloorView>(), "_floorSkins", Skins<CityFloorSkin>(4));
            if (type == LocationType.Village) Player.SetField(robbery.GetComponent<VillageStreetView>(), "_streetSkins", Skins<VillageStreetSkin>(4));
            if (type == LocationType.Bank)
            {
                var skins = Skins<BankFloorSkin>(4);
                // The Math.Max gives i=0 "gold_1", i=1 "gold_1", i=2 "gold_2" and i=3 "gold_3".
                for (int i = 0; i < skins.Length; i++) Player.SetField(skins[i], "_skinName", "gold_" + Math.Max(i, 1));
                Player.SetField(robbery.GetComponent<BankFloorView>(), "_floorSkins", skins);
                // Only the Bank scene has the blocked floors controller.
                new GameObject("BlockedFloors", typeof(BankBlockedFloorsController));
            }
            // The field takes the RobberyController component of the template, not the GameObject.
            Player.SetField(location, "_robberyPrefab", robbery.GetComponent<RobberyController>());
            // The bonus views' apply buttons carry the tag that BonusesController's tap test looks for.
            Player.SetField(location.GetComponent<BonusesController>(), "_locationBonusView", BonusView(location.gameObject));
            // Delivering and collecting each get their own bonusView child made by BonusView.
            Player.SetField(delivering.GetComponent<DeliveringController>(), "_bonusView", BonusView(delivering));
            Player.SetField(collecting.GetComponent<CollectingController>(), "_bonusView", BonusView(collecting));
            // The robbery template's apply button isn't made by BonusView. It is reached by path
            // instead, so that child must exist under the template or Find returns null.
            robbery.transform.Find("bonusView/applyButton").gameObject.tag = "BonusButton";

            // The buy button swipes sideways within its parent: onto the coin price (left) or the gem price (right).
            var buy = new GameObject("BuyWorkplace", typeof(BuyWorkplaceView));
            // The button is a 2D sprite with a collider on the UpperUi layer. It swipes between
            // local x -1 and 1.
            var swipe = Child("button", buy.transform, typeof(SwipeOptionButton), typeof(SpriteRenderer), typeof(BoxCollider2D));
            swipe.layer = LayerMask.NameToLayer("UpperUi");
            Player.SetField(swipe.GetComponent<SwipeOptionButton>(), "_leftPositionX", -1f);
            Player.SetField(swipe.GetComponent<SwipeOptionButton>(), "_rightPositionX", 1f);
            // Each price is placed at x -2 or x 2, beyond the button's left and right positions.
            // Substring(1) names each child after its field.
            foreach (var (field, x) in new[] { ("_moneyPriceText", -2f), ("_diamondsPriceText", 2f) })
            {
                var price = Child(field.Substring(1), buy.transform, typeof(TextMeshPro));
                price.transform.localPosition = new Vector3(x, 0, 0);
                Player.SetField(buy.GetComponent<BuyWorkplaceView>(), field, price.GetComponent<TextMeshPro>());
            }
            new GameObject("IncomeEffect", typeof(IncomeMoneyEffectController));
            new GameObject("Locks", typeof(LockController));
            // City gets five story comics, Village three and Bank one. All three add the three
            // LockComics, and Comics puts them into one ComicsesController.
            Comics((type == LocationType.City ? new[] { ComicsType.PRE_START_1, ComicsType.PRE_START_2, ComicsType.START, ComicsType.HAPPY_END, ComicsType.MEET_BOSS }
                : type == LocationType.Village ? new[] { ComicsType.VILLAGE_GET_1, ComicsType.VILLAGE_GET_2, ComicsType.VILLAGE_10TH_STREET_TASK }
                : new[] { ComicsType.BANK_ROBBERY }).Concat(LockComics).ToArray());
            // Records which location the background work belongs to. The map and the hunt use
            // LocationType.None.
            var work = new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>();
            Player.SetField(work, "_locationType", type);
            // Only the City has the tutorial, the building and its background.
            if (type == LocationType.City)
            {
                var tutorial = new GameObject("Tutorial", typeof(TutorialsController)).GetComponent<TutorialsController>();
                // The tutorial view template and its Hand child both go on the Tutorial layer. The
                // hand becomes the child whose clicks are detected.
                var view = Player.Prefab("TutorialView", typeof(TutorialView), typeof(BoxCollider2D));
                var hand = new GameObject("Hand", typeof(Physics2DClickDetector), typeof(BoxCollider2D));
                view.layer = hand.layer = LayerMask.NameToLayer("Tutorial");
                hand.transform.SetParent(view.transform);
                Player.SetField(view.GetComponent<TutorialView>(), "_handParent", hand);
                Player.SetField(tutorial, "_tutorialView", view.GetComponent<TutorialView>());
                new GameObject("Building", typeof(CityBuildingController));
                new GameObject("CityBackground", typeof(CityBackgroundController), typeof(SpriteRenderer));
            }

            // The HUD hangs under the canvas that Common created.
            var hud = Child("Interface", canvas.transform, typeof(LocationInterface));
            // The tasks button is created only after TaskController and the location, which is the
            // order the comment above the Tasks object requires.
            Child("TasksButton", hud.transform, typeof(Button), typeof(Image), typeof(YoYoEffect), typeof(TaskPulseButton));
            var mapButton = Child("MapButton", hud.transform, typeof(Button), typeof(Image), typeof(LoadSceneButton), typeof(YoYoEffect));
            mapButton.tag = "LocationButton";
            // The map button's yo-yo effect starts disabled. The shop button's effect below is
            // left enabled.
            mapButton.GetComponent<YoYoEffect>().enabled = false;
            Child("ShopButton", hud.transform, typeof(YoYoEffect)).tag = "ShopButton";
            // The features that the City's robberies open: their buttons carry a lock.
            Player.SetField(mapButton.AddComponent<LockButton>(), "_lockType", LockType.MAP);
            // Each tuple pairs a LocationInterface field with the lock that guards its button.
            // Each button is created with a Button, an Image and a LockButton.
            foreach (var (field, lockType) in new[] { ("_speedUpButton", LockType.SPEED_UP), ("_wantedPersonsButton", LockType.WANTED_PERSONS), ("_chestsButton", LockType.CHESTS) })
            {
                var button = Child(field.Substring(1), hud.transform, typeof(Button), typeof(Image), typeof(LockButton));
                Player.SetField(button.GetComponent<LockButton>(), "_lockType", lockType);
                Player.SetField(hud.GetComponent<LocationInterface>(), field, button.GetComponent<Button>());
            }
        }

        /// The map: a marker for each location, and the hunt's.
        private static void Map()
        {
            // The map has no HUD, so the canvas from Common is discarded.
            Common(out _);
            // Of the four markers, only the City marker is tagged LocationButton.
            Marker("City", "MainScene", LocationType.City).tag = "LocationButton";
            Marker("Village", Village, LocationType.Village);
            Marker("Bank", "BankScene", LocationType.Bank);
            // The hunt's marker passes LocationType.None, so Marker gives it no purchase view.
            var wanted = Marker("Wanted", "WantedScene", LocationType.None);
            // The padlock is a 2D clickable child of the hunt's marker, locked behind
            // WANTED_PERSONS.
            var padlock = Child("lock", wanted.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(MapMarkerLock));
            Player.SetField(padlock.GetComponent<MapMarkerLock>(), "_lockType", LockType.WANTED_PERSONS);
            var notification = new GameObject("WantedNotification", typeof(WantedNotificationController));
            // The notification refers to the hunt marker's LocationButton.
            Player.SetField(notification.GetComponent<WantedNotificationController>(), "_locationButton", wanted.GetComponent<LocationButton>());
            // The map's comics are the three lock comics followed by WANTED_PERSONS_ACCESS.
            Comics(LockComics.Append(ComicsType.WANTED_PERSONS_ACCESS).ToArray());
            Player.SetField(new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>(), "_locationType", LocationType.None);
        }

        /// The hunt.
        private static void Wanted()
        {
            // The hunt uses the canvas for its list and map buttons.
            Common(out var canvas);
            var hunt = new GameObject("WantedPerson", typeof(WantedPersonLocation)).GetComponent<WantedPersonLocation>();
            var list = Child("WantedList", canvas.transform, typeof(Button), typeof(Image));
            // The list button is tagged "wantedList"; the tag's case differs from the other tags
            // set in this file.
            list.tag = "wantedList";
            // The list button opens the list and is greyed while a reward waits; the reward's diamond and bonus pulse then.
            Player.SetField(hunt, "_openListButton", list.GetComponent<Button>());
            Player.SetField(hunt, "_wantedListButton", list.GetComponent<Button>());
            // The face, the reward icon, the texts and the bonus view are all children of
            // personParent.
            var person = Child("personParent", hunt.transform, typeof(Image));
            Player.SetField(hunt, "_personParent", person.GetComponent<Image>());
            Player.SetField(hunt, "_faceImage", Child("faceImage", person.transform, typeof(Image)).GetComponent<Image>());
            Player.SetField(hunt, "_diamondIcon", Child("diamondIcon", person.transform, typeof(Image), typeof(YoYoEffect)).GetComponent<Image>());
            foreach (var text in new[] { "_diamondsRewardText", "_bonusesCountRewardText" })
                Player.SetField(hunt, text, Child(text.Substring(1), person.transform, typeof(Text), typeof(LocalizedText)).GetComponent<LocalizedText>());
            Player.SetField(hunt, "_bonusView", Child("bonusView", person.transform, typeof(BonusUiViewSmall), typeof(YoYoEffect)).GetComponent<BonusUiViewSmall>());
            // Both yo-yo effects under the person, on the diamond icon and on the bonus view,
            // start disabled.
            foreach (var yoyo in person.GetComponentsInChildren<YoYoEffect>()) yoyo.enabled = false;
            // Two root parallax layers with speeds 1 and 3, kept in that order in the array.
            Player.SetField(hunt, "_parallacses", new[] { 1f, 3f }.Select(speed =>
            {
                var layer = Child("Parallax", null, typeof(ParallacsSpeedController)).GetComponent<ParallacsSpeedController>();
                Player.SetField(layer, "_speed", speed);
                return layer;
            }).ToArray());
            // The hunt's way back to the map: a button with LoadSceneButton.
            Child("MapButton", canvas.transform, typeof(Button), typeof(Image), typeof(LoadSceneButton));
            Player.SetField(new GameObject("BackgroundWork", typeof(BackgroundWorkController)).GetComponent<BackgroundWorkController>(), "_locationType", LocationType.None);
        }

        /// What every scene but the splash holds: the camera, the canvas with its prize targets, and the dialogs.
        private static void Common(out GameObject canvas)
        {
            // The Physics2DRaycaster lets pointer events reach 2D colliders, such as the map
            // markers and the swipe button.
            new GameObject("Main Camera", typeof(Camera), typeof(Physics2DRaycaster)) { tag = "MainCamera" };
            // The canvas carries the raycaster for UI clicks and the scene's EventSystem.
            canvas = new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster), typeof(EventSystem)) { tag = "MainCanvas" };
            // Dialogs open under this child of the canvas, set below as the container's parent
            // transform.
            var dialogsParent = Child("DialogsParent", canvas.transform);
            // Each target's tag equals its name, for example "bonusTarget". Each has a YoYoEffect.
            foreach (var target in new[] { "MoneyTarget", "diamondTarget", "bonusTarget", "chestTarget" })
                Child(target, canvas.transform, typeof(YoYoEffect)).tag = target;
            // Every scene except the splash gets its own container, with templates for the common
            // dialog, the progress layout and toasts.
            var dialogs = new GameObject("Dialogs", typeof(MafiaDialogsContainer)).GetComponent<MafiaDialogsContainer>();
            Player.SetField(dialogs, "_parentRectTransform", dialogsParent.transform);
            Player.SetField(dialogs, "_commonDialogPrefab", Player.Prefab("CommonDialog", typeof(ThreeButtonDialog)));
            Player.SetField(dialogs, "_progressLayoutPrefab", Player.Prefab("ProgressLayout"));
            Player.SetField(dialogs, "_toastPrefab", Player.Prefab("Toast", typeof(Toast)));
        }

        /// <summary>
        /// A clickable sprite marker that leads to the given scene name.
        /// </summary>
        private static GameObject Marker(string name, string scene, LocationType type)
        {
            var marker = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(LocationButton), typeof(YoYoEffect));
            Player.SetField(marker.GetComponent<LocationButton>(), "_sceneName", scene);
            // Only real locations get a MapMarkerPurchaseView. LocationType.None leaves it out.
            if (type != LocationType.None)
                Player.SetField(marker.AddComponent<MapMarkerPurchaseView>(), "_locationType", type);
            return marker;
        }

        /// The comics that a removed lock opens, in any scene.
        private static readonly ComicsType[] LockComics = { ComicsType.MEET_GOVERNOR_MAP_ACCESS, ComicsType.SCIENTIST_SPEED_UP_ACCESS, ComicsType.CHESTS };

        /// <summary>
        /// One ComicsController template per type, named "Comics_" plus the enum name, for example
        /// "Comics_START". All of them go into one ComicsesController.
        /// </summary>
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

        /// <summary>
        /// Adds a bonusView child under the parent, with an applyButton child tagged "BonusButton",
        /// and returns the view.
        /// </summary>
        private static BonusView BonusView(GameObject parent)
        {
            var view = Child("bonusView", parent.transform, typeof(BonusView)).GetComponent<BonusView>();
            var apply = Child("applyButton", view.transform, typeof(Tint2DButton));
            apply.tag = "BonusButton";
            Player.SetField(view, "_applyButton", apply.GetComponent<Tint2DButton>());
            return view;
        }

        /// <summary>
        /// Every worker template has the same parts: its controller, a SkeletonAnimation and a
        /// BoxCollider2D.
        /// </summary>
        private static GameObject Worker(string name, Type controller) =>
            Player.Prefab(name, controller, typeof(SkeletonAnimation), typeof(BoxCollider2D));

        /// <summary>
        /// Makes a scene object with the given components. A null parent leaves it at the scene
        /// root.
        /// </summary>
        private static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var child = new GameObject(name, components);
            if (parent != null) child.transform.SetParent(parent);
            return child;
        }

        /// <summary>
        /// Creates count assets of the skin type, each left at its default values for the caller to
        /// adjust.
        /// </summary>
        private static T[] Skins<T>(int count) where T : ScriptableObject =>
            Enumerable.Range(0, count).Select(i => ScriptableObject.CreateInstance<T>()).ToArray();

        /// <summary>
        /// One AudioClip per name, each with only its name set.
        /// </summary>
        private static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip { name = n }).ToArray();
    }
}
