/*
 * Creates the shared assets once per engine reset. Placeholder textures, rims, colour palettes and
 * music come first, then the debris, four player cars, four opponents, one manager per race type,
 * and the leaderboard, tutorial and achievement rows, each marked as a prefab. Ensure uses debris
 * as its sentinel, so every field is treated as filled whenever debris is alive. Car reads
 * palettes, rims, baseTextures and debris, and the order inside Ensure makes sure those exist
 * before any car is made.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Build;

/// <summary>
/// The project's assets: cars, managers, debris, the leaderboard row, the tutorial, the art lists
/// and the music. Made once, inside the first scene build, and kept as prefabs across scene loads.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Four cars, three variants of each part and sticker, and four opponents; MenuScene sizes its
    /// garage arrays and enemy counts from these.
    /// </summary>
    public const int CarCount = 4, PartCount = 3, OpponentCount = 4;
    /// <summary>
    /// Index order matters: managers and MenuScene's level types use the same positions, from 0
    /// Race to 3 Drift.
    /// </summary>
    public static readonly string[] RaceTypes = { "Race", "Knockout", "Time Trial", "Drift" };

    public static GameObject[] playerCars, enemyCars, managers;
    public static GameObject leaderboardRow, tutorial, debris, achievementRow;
    public static Texture[] bonnetStickers, sideStickers, carTextures, baseTextures;
    public static Mesh[] rims;
    public static ColorPallets[] palettes;
    public static AudioClip music;

    /// <summary>Makes the assets unless they are still there (EngineHost.Reset destroys them).</summary>
    public static void Ensure()
    {
        // A destroyed Unity object compares equal to null, so after EngineHost.Reset this check
        // fails and everything is rebuilt.
        if (debris != null)
            return;
        bonnetStickers = Many<Texture>(PartCount, i => Texture("Bonnet Sticker " + i));
        sideStickers = Many<Texture>(PartCount, i => Texture("Side Sticker " + i));
        carTextures = Many<Texture>(PartCount, i => Texture("Car Texture " + i));
        baseTextures = Many<Texture>(CarCount, i => Texture("Base Texture " + i));
        rims = Many(PartCount, i => Mesh("Rim " + i));
        // Six palettes: players use palettes 0 to 3, and opponent i uses (i + 1) % 6, that is 1 to
        // 4.
        palettes = new[]
        {
            Palette(new Color(0.8f, 0.1f, 0.1f), new Color(1f, 0.6f, 0.2f)),
            Palette(new Color(0.1f, 0.3f, 0.9f), new Color(0.4f, 0.9f, 1f)),
            Palette(new Color(0.1f, 0.7f, 0.2f), new Color(0.9f, 1f, 0.3f)),
            Palette(new Color(0.9f, 0.8f, 0.1f), new Color(1f, 1f, 1f)),
            Palette(new Color(0.5f, 0.1f, 0.6f), new Color(1f, 0.4f, 0.8f)),
            Palette(new Color(0.1f, 0.1f, 0.1f), new Color(0.6f, 0.6f, 0.6f))
        };
        music = Tone("Gameplay Music");

        // Debris has a kinematic Rigidbody and a Wreck renderer. It is made before the cars
        // because each car stores it as destroyedDemo.
        debris = Make("Debris");
        var debrisBody = debris.AddComponent<Rigidbody>();
        debrisBody.isKinematic = true;
        Make("Wreck", debris.transform).AddComponent<MeshRenderer>().sharedMaterial = Material("Wreck");
        EngineHost.MarkPrefab(debris);

        var names = new[] { "Falcon", "Viper", "Raptor", "Comet" };
        playerCars = Many(CarCount, i => Car("Player Car " + i, names[i], "Player", i, true));
        // Opponents are named Opponent 0 to 3, with car names Drone 0 to 3 and riders Rival 1 to
        // 4.
        enemyCars = Many(OpponentCount, i => Car("Opponent " + i, "Drone " + i, "Rival " + (i + 1), (i + 1) % palettes.Length, false));

        managers = new GameObject[RaceTypes.Length];
        managers[0] = Manager<RaceManager>("RaceManager");
        managers[1] = Manager<KnockoutManager>("KnockoutManager");
        managers[2] = Manager<TimeTrailManager>("TimeTrailManager");
        managers[3] = Manager<DriftManager>("DriftManager");

        leaderboardRow = Make("LeaderboardRow");
        leaderboardRow.AddComponent<Image>();
        foreach (var column in new[] { "Rank", "Rider", "Time", "Car", "TopSpeed" })
            Make(column, leaderboardRow.transform).AddComponent<TextMeshProUGUI>();
        EngineHost.MarkPrefab(leaderboardRow);

        tutorial = Make("Tutorial");
        Label("TutorialText", tutorial.transform, "Hold Vertical to drive, Horizontal to steer, Jump for NOS");
        EngineHost.MarkPrefab(tutorial);

        achievementRow = Make("AchievementRow");
        var row = achievementRow.AddComponent<AchievementUiPrefab>();
        row.bgIamge = achievementRow.AddComponent<Image>();
        row.name = Label("AchievementName", achievementRow.transform);
        row.description = Label("AchievementDescription", achievementRow.transform);
        row.percentage = Label("AchievementProgress", achievementRow.transform);
        row.currentAmount = Label("AchievementReward", achievementRow.transform);
        row.sliderValue = Slider("AchievementSlider", achievementRow.transform, 1);
        EngineHost.MarkPrefab(achievementRow);
    }

    static ColorPallets Palette(Color baseColor, Color fresnel)
    {
        return new ColorPallets { baseColor = baseColor, frenselColor = fresnel };
    }

    static GameObject Manager<T>(string name) where T : GameManager
    {
        var go = Make(name);
        go.AddComponent<T>().lapsCount = 1;
        EngineHost.MarkPrefab(go);
        return go;
    }

    /// <summary>
    /// A hover car: a body, four wheels, the NOS and spark effects, the fitted-part slots and the
    /// sticker projectors. The player's cars carry VehicleVFX, the opponents the base effects and
    /// a ShipAI.
    /// </summary>
    public static GameObject Car(string name, string carName, string rider, int palette, bool player)
    {
        var root = Make(name);
        root.AddComponent<Rigidbody>();
        root.AddComponent<SphereCollider>().radius = 1f;

        var body = Make("Body", root.transform);
        var bodyMaterial = Material(carName + " Body");
        // Only the base colour is written to the body material; the palette's fresnel colour is
        // not set here.
        bodyMaterial.SetColor("_Color", palettes[palette].baseColor);
        body.AddComponent<MeshRenderer>().sharedMaterial = bodyMaterial;
        body.AddComponent<MeshFilter>().mesh = Mesh(carName + " Body");

        var wheels = Many(4, i =>
        {
            // Even indices sit at x = -0.9 and odd ones at 0.9; indices 0 and 1 sit at z = 1.3 and
            // 2 and 3 at z = -1.3, all 0.3 below the root. Every wheel starts with rim 0.
            var wheel = Make("Wheel " + i, root.transform, new Vector3(i % 2 == 0 ? -0.9f : 0.9f, -0.3f, i < 2 ? 1.3f : -1.3f));
            wheel.AddComponent<MeshFilter>().mesh = rims[0];
            return wheel;
        });

        var car = root.AddComponent<Car>();
        car.CarType = player ? global::Car.type.player : global::Car.type.target;
        car.carName = carName;
        car.riderName = rider;
        car.destroyedDemo = debris;

        var movement = root.AddComponent<VehicleMovement>();
        // A layer mask with only the Ground bit set: 1 << 8 is 256.
        movement.groundLayer = 1 << GroundLayer;
        movement.shipBody = body.transform;
        movement.hoverHeight = 2.5f;
        movement.maxNos = 2;
        movement.nosAmount = 1;

        // Both player and opponent cars get PlayerInput.
        root.AddComponent<PlayerInput>();

        // A VehicleVFX can be stored as a VehicleAVFX, so the shared fields below are set once for
        // both kinds. The cast in the player branch holds because the player path created a
        // VehicleVFX.
        VehicleAVFX vfx = player ? root.AddComponent<VehicleVFX>() : root.AddComponent<VehicleAVFX>();
        vfx.wheels = wheels;
        vfx.WheelTrans = Many(4, i => wheels[i].transform);
        vfx.nosStart = Sound("NosStart", root.transform);
        vfx.nosLoop = Sound("NosLoop", root.transform);
        vfx.nosEffect = Make("NosFlame", root.transform, false);
        Particles("NosParticles", vfx.nosEffect.transform);
        vfx.nosPickEffect = Particles("NosPickup", root.transform);
        vfx.wallGrind = Particles("Sparks", root.transform);
        // baseTextures has CarCount entries, so the modulo keeps palette indices up to 5 in range;
        // palette 4, for example, uses base texture 0.
        vfx.baseTexture = baseTextures[palette % baseTextures.Length];
        vfx.col = palettes[palette].baseColor;

        if (player)
        {
            var vehicle = (VehicleVFX)vfx;
            var parts = Make("Parts", root.transform);
            // Only player cars get part slots and sticker projectors, using the same Parts,
            // BonnetSticker and SideSticker names as the garage showcases, which Host.Car looks
            // up.
            vehicle.horns = Many(PartCount, i => Make("Horn " + i, parts.transform, false));
            vehicle.spoilers = Many(PartCount, i => Make("Spoiler " + i, parts.transform, false));
            vehicle.topLights = Many(PartCount, i => Make("Top Light " + i, parts.transform, false));
            vehicle.protectionPlates = Many(PartCount, i => Make("Protection Plate " + i, parts.transform, false));
            vehicle.bonnetProjector = Projector("BonnetSticker", root.transform);
            vehicle.sideProjector = Projector("SideSticker", root.transform);
        }
        else
        {
            // Opponents get a ShipAI in place of the player-only parts.
            root.AddComponent<ShipAI>();
        }
        EngineHost.MarkPrefab(root);
        return root;
    }

    public static Projector Projector(string name, Transform parent)
    {
        var projector = Make(name, parent).AddComponent<Projector>();
        // Each projector gets its own material named after it.
        projector.material = Material(name);
        return projector;
    }
}
