/*
 * Builds the menu scene in code. The shared prefabs come first, then the object carrying
 * DataHandler, RuntimeData and GlobalCarData with the level table, then the main-menu panels,
 * garage, career chapters, free-race picker, achievements, cursor and music visualiser. Order
 * matters: BuildData needs the arrays Prefabs.Ensure fills, BuildMainMenu sets the loading slider
 * that career and free mode reuse, and BuildCareer looks up the garage's CareerButton by name.
 * Buttons are wired with persistent listeners that either toggle panels or call into the menu
 * components.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.UI.Extensions.ColorPicker;
using static Build;

/// <summary>
/// The menu scene as the editor would lay it out: the persistent data object, the garage, the
/// shared panels, career and free-race selection, achievements, the logo, the VR cursor and the
/// music visualiser.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Three chapters of three levels make nine career levels; RuntimeData.levels gets one more
    /// slot for the free race.
    /// </summary>
    public const int Chapters = 3, LevelsPerChapter = 3;
    /// <summary>
    /// Track names double as the scene names Host registers; chapter c races on Tracks[c % 2].
    /// </summary>
    public static readonly string[] Tracks = { "Coast", "Canyon" };

    /// <summary>
    /// Set in BuildMainMenu and handed to LevelSelection and FreeMode, so both report progress on
    /// the same slider under Loading.
    /// </summary>
    static Slider loadingSlider;

    public static void Build()
    {
        // Ensure makes the assets only on the first build after a reset, so returning to the menu
        // reuses them.
        Prefabs.Ensure();
        BuildData();
        var menu = BuildMainMenu();
        BuildGarage(menu);
        BuildCareer(menu);
        BuildFreeMode(menu);
        BuildAchievements();

        Make("Logo").AddComponent<Url_Logo>();
        Make("Analytics").AddComponent<GoogleAnalyticsV4>();

        var cursor = Make("Cursor");
        var cursorScript = cursor.AddComponent<VRCursor>();
        cursorScript.xSens = 0.01f;
        cursorScript.ySens = 0.01f;
        cursor.AddComponent<SphereCollider>().radius = 0.1f;
        cursor.GetComponent<SphereCollider>().isTrigger = true;
        cursor.AddComponent<Rigidbody>().isKinematic = true;

        var visualiser = Make("MenuVisualizer");
        // The visualiser object plays the looping gameplay music itself, on the same GameObject as
        // AudioVisualizerUI.
        Music(visualiser, Prefabs.music);
        var ui = visualiser.AddComponent<AudioVisualizerUI>();
        for (int i = 0; i < 3; i++)
            Button("Beat " + i, visualiser.transform);
        ui.particles = Particles("BeatParticles", visualiser.transform, true);
        ui.additionalObjects = new[] { Make("BeatGlow", visualiser.transform).transform };
    }

    static void BuildData()
    {
        var data = Make("DataHandler");
        data.AddComponent<DataHandler>();
        var runtime = data.AddComponent<RuntimeData>();
        runtime.playerCars = Prefabs.playerCars;
        runtime.enemyCars = Prefabs.enemyCars;
        runtime.allManagerPrefabs = Prefabs.managers;
        runtime.leaderboardPrefab = Prefabs.leaderboardRow;
        runtime.gameplayMusic = new[] { Prefabs.music };
        // Ten entries: indices 0 to 8 hold the career levels and index 9 holds the free race.
        runtime.levels = new LevelData[Chapters * LevelsPerChapter + 1];
        for (int i = 0; i < runtime.levels.Length - 1; i++)
        {
            // Chapter comes from integer division and race type from the index modulo four, so
            // types cycle across chapters. For example, i = 5 gives chapter 1 and type 1: "Chapter
            // 2 Level 3", Knockout, 2 laps on Canyon, 160 s, drift 600, reward 200 (40 on
            // failure), 100 XP, with traffic.
            int chapter = i / LevelsPerChapter, type = i % Prefabs.RaceTypes.Length;
            // Every value scales with chapter + 1. Traffic starts from the second chapter, only
            // the very first level has a tutorial, and every level's enemyCount is OpponentCount +
            // 1, that is 5.
            runtime.levels[i] = new LevelData
            {
                levelNames = "Chapter " + (chapter + 1) + " Level " + (i % LevelsPerChapter + 1),
                levelDetails = Prefabs.RaceTypes[type] + ", " + (chapter + 1) + " laps",
                sceneName = Tracks[chapter % Tracks.Length],
                managerPrefab = Prefabs.managers[type],
                laps = chapter + 1,
                enemyCount = Prefabs.OpponentCount + 1,
                levelTime = 60 * (chapter + 1) + 40,
                driftAmount = 300 * (chapter + 1),
                levelReward = 100 * (chapter + 1),
                levelFailedReward = 20 * (chapter + 1),
                levelXp = 50 * (chapter + 1),
                hasTraffic = chapter > 0,
                hasTutorial = i == 0,
                tutorialPrefab = Prefabs.tutorial
            };
        }
        // The free race entry sets no scene, manager, laps or times, so those stay at their
        // defaults.
        runtime.levels[runtime.levels.Length - 1] = new LevelData
        {
            levelNames = "Free Race",
            levelDetails = "Your track, your rules",
            enemyCount = Prefabs.OpponentCount + 1,
            levelReward = 100,
            levelFailedReward = 20
        };

        // GlobalCarData shares the art arrays built in Prefabs.Ensure.
        var cars = data.AddComponent<GlobalCarData>();
        cars.bonnetStickers = Prefabs.bonnetStickers;
        cars.sideStickers = Prefabs.sideStickers;
        cars.carTextures = Prefabs.carTextures;
        cars.wheelsRims = Prefabs.rims;
        cars.colorPallets = Prefabs.palettes;
    }

    static MainMenu BuildMainMenu()
    {
        var menu = Make("MainMenu").AddComponent<MainMenu>();
        var canvas = menu.transform;

        // The loading, confirmation and insufficient-funds panels start inactive; OK, Cancel and
        // Close only hide their own panel again.
        menu.loading = Make("Loading", canvas, false);
        Label("LoadingText", menu.loading.transform, "Loading...");

        var confirmation = Make("ConfirmationPanel", canvas, false);
        menu.confirmationPanel = confirmation;
        menu.confirmationText = Label("ConfirmationText", confirmation.transform);
        menu.okBtn = Button("OK", confirmation.transform, "OK", () => confirmation.SetActive(false));
        Button("Cancel", confirmation.transform, "Cancel", () => confirmation.SetActive(false));

        var insufficient = Make("InsufficientPanel", canvas, false);
        menu.insuffecientPanel = insufficient;
        Label("InsufficientText", insufficient.transform, "Not enough money");
        Button("Close", insufficient.transform, "Close", () => insufficient.SetActive(false));

        loadingSlider = Slider("LoadingSlider", menu.loading.transform, 1);
        menu.stickerBuy = Button("StickerBuy", canvas, "Buy", false);
        menu.carUpgradeBtn = Button("UpgradeButton", canvas, "Upgrade");
        // The upgrade button also gets a 2 by 1 by 1 BoxCollider and is placed at world position
        // (5, 3, 0), giving it a physical shape as well as a UI one.
        menu.carUpgradeBtn.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 1);
        menu.carUpgradeBtn.transform.position = new Vector3(5, 3, 0);
        return menu;
    }

    static void BuildGarage(MainMenu menu)
    {
        var garage = Make("Garage");
        var selection = garage.AddComponent<VehicleSelection>();
        var showroom = Make("Showroom", garage.transform);
        var dissolve = Material("Dissolve");

        // Every per-car array has CarCount entries, one per showcase, so index i of each array
        // refers to Showcase i.
        int cars = Prefabs.CarCount;
        selection.vehicleShowCase = new GameObject[cars];
        selection.bonnetProjectors = new Projector[cars];
        selection.sideProjectors = new Projector[cars];
        selection.carWheels = new WheelRims[cars];
        selection.horns = new CarHorns[cars];
        selection.spoilers = new CarSpoilers[cars];
        selection.lights = new TopLights[cars];
        selection.plates = new ProtectionPlates[cars];
        for (int i = 0; i < cars; i++)
        {
            // Showcases start inactive. Each holds a Body using the shared Dissolve material, four
            // wheel MeshFilters and a Parts group with PartCount inactive copies of each part
            // kind.
            var car = Make("Showcase " + i, showroom.transform, false);
            selection.vehicleShowCase[i] = car;
            Make("Body", car.transform).AddComponent<MeshRenderer>().sharedMaterial = dissolve;
            selection.carWheels[i] = new WheelRims { wheelMeshes = Many(4, w => Make("Wheel " + w, car.transform).AddComponent<MeshFilter>()) };
            var parts = Make("Parts", car.transform);
            selection.horns[i] = new CarHorns { horns = Many(Prefabs.PartCount, p => Make("Horn " + p, parts.transform, false)) };
            selection.spoilers[i] = new CarSpoilers { spoilers = Many(Prefabs.PartCount, p => Make("Spoiler " + p, parts.transform, false)) };
            selection.lights[i] = new TopLights { lights = Many(Prefabs.PartCount, p => Make("Top Light " + p, parts.transform, false)) };
            selection.plates[i] = new ProtectionPlates { plates = Many(Prefabs.PartCount, p => Make("Protection Plate " + p, parts.transform, false)) };
            selection.bonnetProjectors[i] = Prefabs.Projector("BonnetSticker", car.transform);
            selection.sideProjectors[i] = Prefabs.Projector("SideSticker", car.transform);
        }
        selection.baseTexture = Prefabs.baseTextures;

        var specs = Make("Specs", garage.transform);
        selection.accelSlider = Slider("AccelSlider", specs.transform, 30);
        selection.speedSlider = Slider("SpeedSlider", specs.transform, 150);
        selection.handelingSlider = Slider("HandlingSlider", specs.transform, 4);
        selection.nosSlider = Slider("NosSlider", specs.transform, 4);
        selection.upgradeTxt = Label("UpgradePrice", garage.transform);
        selection.upgradeImage = Make("UpgradeImage", garage.transform).AddComponent<Image>();
        // Sprites are made in the order Speed, Accel, Handling, Nos, each named with an " Upgrade"
        // suffix.
        selection.upgradeSprites = Many(4, i => Sprite(new[] { "Speed", "Accel", "Handling", "Nos" }[i] + " Upgrade"));

        selection.buyButton = Button("BuyButton", garage.transform);
        selection.buyShip = Label("BuyPrice", selection.buyButton.transform);
        selection.lockImage = Make("CarLock", garage.transform);
        selection.carChangeEffect = Particles("CarChangeEffect", garage.transform);

        var names = new[] { "Paint", "Stickers", "Rims", "Parts" };
        // The panels are named PaintPanel, StickersPanel, RimsPanel and PartsPanel, which
        // Host.Screen lists as open by their Panel suffix. They all start inactive.
        selection.customizations = Many(names.Length, i => Make(names[i] + "Panel", garage.transform, false));
        // customizations is assigned before this runs, so each button's listener captures its own
        // panel: PaintButton opens PaintPanel, and so on.
        selection.lockedBtns = Many(names.Length, i =>
        {
            var panel = selection.customizations[i];
            return Button(names[i] + "Button", garage.transform, names[i], () => panel.SetActive(true));
        });
        // Both colour pickers live inside the Paint panel, at index 0.
        selection.primaryPicker = Make("PrimaryPicker", selection.customizations[0].transform).AddComponent<ColorPickerControl>();
        selection.secondaryPicker = Make("SecondaryPicker", selection.customizations[0].transform).AddComponent<ColorPickerControl>();

        // The lambdas read DataHandler.Instance when clicked, not when built, relying on the
        // DataHandler object that BuildData made.
        selection.freeModeButton = Button("FreeModeButton", garage.transform, "Free Race", () => DataHandler.Instance.FreeMode = true).gameObject;
        selection.careerButton = Button("CareerButton", garage.transform, "Career", () => DataHandler.Instance.FreeMode = false).gameObject;
    }

    static void BuildCareer(MainMenu menu)
    {
        var career = Make("Career");
        var selection = career.AddComponent<LevelSelection>();
        selection.lockImage = Make("ChapterLock", career.transform, false);
        selection.chapterImage = Make("ChapterImage", career.transform).AddComponent<Image>();
        selection.chapterSprites = Many(Chapters, i => Sprite("Chapter " + (i + 1)));
        selection.chapterAddReward = Many(Chapters, i => "Watch an ad for $" + 100 * (i + 1));
        selection.addRewardText = Label("AdRewardText", career.transform);
        selection.levelName = Label("LevelName", career.transform);
        selection.levelDetails = Label("LevelDetails", career.transform);
        selection.loadingSlider = loadingSlider;
        // The editor wires the garage's Career button to refresh the chapter locks and completed marks.
        GameObject.Find("CareerButton").GetComponent<Button>().onClick.AddPersistentListener(selection.UnlockLevels);

        // Changing the scroll page refreshes the chapter; the page number itself is ignored.
        var scroll = Make("ChapterScroll", career.transform).AddComponent<HorizontalScrollSnap>();
        scroll.OnSelectionPageChangedEvent.AddPersistentListener(page => selection.ChangeChapter());
        selection.chapters = new CanvasGroup[Chapters];
        // One completed mark per career level, indexed like RuntimeData.levels.
        selection.completedImages = new GameObject[Chapters * LevelsPerChapter];
        for (int c = 0; c < Chapters; c++)
        {
            var chapter = Make("Chapter " + (c + 1), scroll.transform);
            selection.chapters[c] = chapter.AddComponent<CanvasGroup>();
            for (int l = 0; l < LevelsPerChapter; l++)
            {
                // These copies are taken inside the loop body so each listener keeps this
                // iteration's values; capturing l directly would see its final value, 3. For c = 1
                // and l = 2 this gives level 5, button Level6 captioned "Level 3", and mark
                // Completed6.
                int level = c * LevelsPerChapter + l, chapterLevel = l;
                var button = Button("Level" + (level + 1), chapter.transform, "Level " + (l + 1), () => selection.SelectLevel(level));
                // Each level button has two listeners, wired in this order: SelectLevel with the
                // career-wide index, then SelecChapterLevel with the index inside the chapter.
                button.onClick.AddPersistentListener(() => selection.SelecChapterLevel(chapterLevel));
                selection.completedImages[level] = Make("Completed" + (level + 1), button.transform, false);
            }
        }
    }

    static void BuildFreeMode(MainMenu menu)
    {
        var free = Make("FreeMode");
        var mode = free.AddComponent<FreeMode>();
        // Free mode shares the same Tracks and RaceTypes arrays as the career table and Host, so
        // its track choices name registered scenes.
        mode.tracksNames = Tracks;
        mode.trackSprites = Many(Tracks.Length, i => Sprite(Tracks[i]));
        mode.racetypeNames = Prefabs.RaceTypes;
        mode.Traffic = new[] { "No Traffic", "Traffic" };
        mode.trackText = Label("TrackName", free.transform);
        mode.trackImage = Make("TrackImage", free.transform).AddComponent<Image>();
        mode.typeText = Label("RaceType", free.transform);
        mode.trafficText = Label("TrafficText", free.transform);
        mode.laps = Make("LapsSelector", free.transform);
        mode.lapsText = Label("LapsText", mode.laps.transform);
        mode.loadingSlider = loadingSlider;
    }

    static void BuildAchievements()
    {
        Make("AchievementManager").AddComponent<AchievementManager>();
        var panel = Make("Achievements");
        var ui = panel.AddComponent<AchievementUI>();
        // The row prefab is handed over together with AchievementList as the parent transform.
        ui.achievmentPrefab = Prefabs.achievementRow;
        ui.achievementCaontainer = Make("AchievementList", panel.transform).transform;
    }
}
