/*
 * Lays out a whole race scene in code around a ring of radius 60 on flat ground. OnRing turns an
 * angle into a point on that ring and Heading gives the ring's direction there. Build uses both to
 * place the waypoints, start grid, wall, tunnel and van, then calls BuildCameras and BuildHud. One
 * AudioMixer made in Build is shared by the tunnel's snapshots and, through BuildHud, by the
 * SoundManager's. Build calls Prefabs.Ensure before anything else, so it runs ahead of the later
 * read of Prefabs.music.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

/// <summary>
/// A race track as the editor would lay it out: a ring of waypoints on flat ground, the start grid
/// just past waypoint 0, a wall off the track, a tunnel, weather, traffic, the camera rig, the HUD,
/// the sound and notification managers and the music visualiser.
/// </summary>
public static class TrackScene
{
    /// <summary>
    /// StartAngle 0.4 rad lies just past waypoint 1, which sits at 2π/16 ≈ 0.3927 rad, so the grid
    /// is about 0.0073 rad (some 0.44 units of arc at radius 60) beyond it.
    /// </summary>
    public const float Radius = 60f, WaypointRadius = 20f, StartAngle = 0.4f;
    /// <summary>
    /// The last start point, index GridSize - 1, is the one the wall is placed ahead of.
    /// </summary>
    public const int Waypoints = 16, GridSize = Prefabs.OpponentCount + 2;

    /// <summary>
    /// Points lie in the XZ plane at a fixed height of 1: angle 0 gives (60, 1, 0) and π/2 gives
    /// about (0, 1, 60).
    /// </summary>
    public static Vector3 OnRing(float angle, float radius = Radius)
    {
        return new Vector3(radius * Mathf.Cos(angle), 1, radius * Mathf.Sin(angle));
    }

    /// <summary>
    /// This is the derivative of (cos, sin), so it always has unit length and points the way the
    /// angle grows, which is the order of the waypoint indices; angle 0 gives (0, 0, 1).
    /// </summary>
    public static Vector3 Heading(float angle)
    {
        return new Vector3(-Mathf.Sin(angle), 0, Mathf.Cos(angle));
    }

    public static void Build()
    {
        Prefabs.Ensure();

        var ground = Make("Ground");
        ground.layer = GroundLayer;
        var groundBox = ground.AddComponent<BoxCollider>();
        // A box centred at y = -1 with height 2 has its top face at y = 0, one unit under the ring
        // points.
        groundBox.size = new Vector3(2000, 2, 2000);
        groundBox.center = new Vector3(0, -1, 0);

        var group = Make("WaypointGroup").AddComponent<WaypointGroup>();
        group.radius = WaypointRadius;
        // Sixteen points 22.5° apart, with index 0 at angle 0; AddWaypointColliders runs only once
        // the list is complete.
        for (int i = 0; i < Waypoints; i++)
            group.waypointList.Add(OnRing(i * 2 * Mathf.PI / Waypoints));
        group.AddWaypointColliders();

        var grid = Make("StartPoints").AddComponent<StartPoints>();
        grid.points = Many(GridSize, i =>
        {
            // Every slot is at StartAngle, with its radius stepped 4 units per index using integer
            // division GridSize / 2; if GridSize were 6, the offsets would be -12 to 8 and the
            // radii 48 to 68, giving a row across the track with each slot raised 0.3.
            var point = Make("Start " + i, grid.transform, OnRing(StartAngle, Radius + 4 * (i - GridSize / 2)) + Vector3.up * 0.3f).transform;
            point.rotation = Quaternion.LookRotation(Heading(StartAngle));
            return point;
        });

        // Straight ahead of the player's start, well off the ring.
        var wall = Make("Wall", null, grid.points[GridSize - 1].position + Heading(StartAngle) * 60);
        wall.layer = WallLayer;
        // The wall is not rotated, so its 30-unit length runs along world X.
        wall.AddComponent<BoxCollider>().size = new Vector3(30, 6, 2);

        var mixer = new AudioMixer();
        // Angle π puts the tunnel at about (-60, 1, 0), facing Heading(π) ≈ (0, 0, -1).
        var tunnel = Make("Tunnel", null, OnRing(Mathf.PI));
        tunnel.transform.rotation = Quaternion.LookRotation(Heading(Mathf.PI));
        var tunnelBox = tunnel.AddComponent<BoxCollider>();
        // These sizes are in local axes, so after the rotation 20 units lie along the track and 50
        // across it; because the box is a trigger, cars drive through it.
        tunnelBox.size = new Vector3(50, 10, 20);
        tunnelBox.isTrigger = true;
        var audioTunnel = tunnel.AddComponent<AudioTunnel>();
        audioTunnel.enterSnapShot = new AudioMixerSnapshot(mixer, "Tunnel");
        audioTunnel.exitSnapShot = new AudioMixerSnapshot(mixer, "Outside");

        var weather = Particles("Weather", null, true);
        weather.gameObject.tag = "Weather";
        // Traffic must exist before the next line finds it by name; the van sits at radius 80,
        // about (0, 1, 80).
        Make("Traffic");
        Make("Van", GameObject.Find("Traffic").transform, OnRing(Mathf.PI / 2, Radius + 20));

        BuildCameras();
        BuildHud(mixer);

        var visualiser = Make("TrackVisualizer", null, new Vector3(0, 0, 0));
        Music(visualiser, Prefabs.music);
        var displacement = Material("Displacement");
        displacement.SetFloat("_DispAmount", 0);
        visualiser.AddComponent<MeshRenderer>().sharedMaterial = displacement;
        visualiser.AddComponent<AudioVisualizer>();
    }

    static void BuildCameras()
    {
        var camera = Make("Main Camera");
        // MainCamera is the tag that Unity's Camera.main looks for.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        camera.AddComponent<MultiColorFog>().material = Material("Fog");
        camera.AddComponent<RadialBlur>().material = Material("RadialBlur");
        camera.AddComponent<ChromaticAbriation>().material = Material("ChromaticAberration");

        var rig = Make("CM StateDrivenCamera").AddComponent<CinemachineStateDrivenCamera>();
        var follow = Make("CM FollowCam", rig.transform);
        var followCam = follow.AddComponent<CinemachineVirtualCamera>();
        followCam.m_Lens.FieldOfView = 100;
        follow.AddComponent<CinemachineTransposer>();
        follow.AddComponent<CinemachineBasicMultiChannelPerlin>();
        var nos = Make("CM NosCam", rig.transform).AddComponent<CinemachineVirtualCamera>();
        rig.m_ChildCameras = new CinemachineVirtualCameraBase[] { followCam, nos };
    }

    static void BuildHud(AudioMixer mixer)
    {
        var sounds = Make("SoundManager").AddComponent<SoundManager>();
        sounds.carImapact = Sound("CarImpact", sounds.transform);
        sounds.finishLine = Sound("FinishLine", sounds.transform);
        sounds.notificationSmall = Sound("NotificationSmall", sounds.transform);
        sounds.notificationMain = Sound("NotificationMain", sounds.transform);
        sounds.carEliminated = Sound("CarEliminated", sounds.transform);
        sounds.carCrash = Sound("CarCrash", sounds.transform);
        sounds.BGM = Sound("BGM", sounds.transform);
        sounds.BGM.loop = true;
        sounds.inGameSnapShot = new AudioMixerSnapshot(mixer, "InGame");
        sounds.endGameSnapShot = new AudioMixerSnapshot(mixer, "EndGame");

        var hud = Make("HUD").AddComponent<PlayerCanvas>();
        var gameUi = Make("GameUI", hud.transform);
        // The in-race UI starts transparent and not interactable, but unlike Panel it leaves
        // blocksRaycasts unchanged.
        hud.gameUICanvasGroup = gameUi.AddComponent<CanvasGroup>();
        hud.gameUICanvasGroup.alpha = 0;
        hud.gameUICanvasGroup.interactable = false;
        hud.playerPositionTxt = Label("PositionHud", gameUi.transform);
        hud.playerLapTxt = Label("LapsHud", gameUi.transform);
        hud.timerText = Label("Timer", gameUi.transform);
        hud.timeTillStart = Label("RaceClock", gameUi.transform);
        hud.disPercentage = Label("Progress", gameUi.transform);
        hud.boostSlider = Slider("BoostSlider", gameUi.transform, 2);
        hud.wrongWay = Make("WrongWay", gameUi.transform, false);
        Label("WrongWayText", hud.wrongWay.transform, "WRONG WAY");
        hud.drifObject = Make("Drift", gameUi.transform);
        Label("DriftText", hud.drifObject.transform);

        var notices = Make("NotificationManager", hud.transform).AddComponent<NotificationManager>();
        notices.smallNotification = Label("SmallNotification", notices.transform);
        notices.mainNotification = Label("MainNotification", notices.transform);

        hud.endLevelPanel = Panel("EndLevelPanel", hud.transform);
        hud.positionText = Label("EndPosition", hud.endLevelPanel.transform);
        hud.timeText = Label("EndTime", hud.endLevelPanel.transform);
        hud.levelRewardText = Label("LevelReward", hud.endLevelPanel.transform);
        hud.positionReward = Label("PositionReward", hud.endLevelPanel.transform);
        hud.takeDownText = Label("TakeDowns", hud.endLevelPanel.transform);
        hud.totalText = Label("Total", hud.endLevelPanel.transform);
        hud.leaderboardContainer = Make("Leaderboard", hud.endLevelPanel.transform).transform;
        hud.DetailPanel = Panel("DetailPanel", hud.transform);
        Label("DetailText", hud.DetailPanel.transform, "Race over");
        hud.loading = Make("Loading", hud.transform, false);
        Label("LoadingText", hud.loading.transform, "Loading...");
    }

    /// <summary>An end-of-race panel: hidden (alpha 0, not interactable) until its Animator plays FadeOut.</summary>
    static GameObject Panel(string name, Transform parent)
    {
        var panel = Make(name, parent);
        panel.AddComponent<Animator>();
        var group = panel.AddComponent<CanvasGroup>();
        // blocksRaycasts is off as well, so a hidden panel does not catch pointer events meant for
        // UI beneath it.
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
        return panel;
    }
}
