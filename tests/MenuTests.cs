/*
 * Drives the game's menu through the Play host and checks both what the player sees and what ends
 * up saved. Play.Start boots the menu, and with restart boots it again from the save. Do sends
 * host commands, while Play.Screen, Shown and IsOpen read back the rendered text, single labels
 * and open panels. D is the live game data, which tests change directly to stage balances,
 * ownership and progress before acting. The first group follows player journeys through the
 * garage, career, free race, achievements and extras; the second pins prices, limits, wrapping and
 * saving rules. The Engine collection makes xUnit run these tests one at a time rather than in
 * parallel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>What the player does in the menu, then the rules and branches they rest on.</summary>
[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// Live game data; tests assign its fields directly to stage a balance, ownership or progress
    /// before driving the menu.
    /// </summary>
    static GameData D => Play.Data;

    /// <summary>
    /// The showcase line for car i with trailing space cut, or null when the screen has no such
    /// line, which is how the tests see that a car is hidden.
    /// </summary>
    static string Car(int i) => Play.Screen().Split('\n').FirstOrDefault(l => l.StartsWith("Showcase " + i + ":"))?.TrimEnd();

    /// <summary>
    /// Every value labelled name, in screen order: a line AchievementName: Press A yields Press A,
    /// with the name and the colon-space cut off.
    /// </summary>
    static string[] All(string name) => Play.Screen().Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2).TrimEnd()).ToArray();

    // Host commands, '|' between them; a bare "Method args" calls VehicleSelection.
    static void Do(params string[] steps) => Play.Do(steps.SelectMany(s => s.Split('|'))
        .Select(s => new[] { "click ", "call ", "key ", "wait ", "mouse " }.Any(s.StartsWith) ? s : "call VehicleSelection " + s).ToArray());

    /// <summary>
    /// In upgrade id order 0 to 3 (speed, accel, handling, nos), so Stats(car)[id] is the stat that
    /// SetupUpgradeImage id upgrades.
    /// </summary>
    static float[] Stats(CarData c) => new[] { c.carSpeed, c.carAccel, c.handelling, c.nos };

    // ---- what the player does ----

    [Fact]
    public void FirstStartWritesTheNewGameSave_ALaterStartLoadsIt()
    {
        Play.Start();
        // A first start writes a save with the starting balance of 2000, matching the live data.
        Assert.Equal((2000, 2000), (Play.Saved.balance, D.balance));
        Do("call DataHandler IncreamentBalance 500", "call DataHandler DecreamentBalance 200", "call DataHandler Save");
        // 2000 + 500 - 200 = 2300 only shows after the restart if Save wrote the new balance and
        // the next start read it back.
        Play.Start(restart: true);
        Assert.Contains("balance: 2300", Play.Screen());
    }

    /// <summary>
    /// Car 3 is given a saved rim, horn, side sticker and colour; its showcase line must show
    /// exactly those, while showcase 0 disappears because only the chosen car is shown.
    /// </summary>
    [Fact]
    public void ChangeVehicleShowsOnlyThatCarWithItsSavedLookSpecsAndPrice_LockedOnesCannotBeBought()
    {
        Play.Start();
        D.rims[2] = D.horns[1] = D.sideStickers[0] = 1;
        var c = D.carData[3];
        (c.wheelRim, c.horn, c.sideSticker, c.color) = (2, 1, 0, 4);
        Do("ChangeVehicle 3");
        var screen = Play.Screen();
        Assert.Null(Car(0));
        Assert.Equal("Showcase 3: colour 0.5,0.1,0.6 fresnel 1,0.4,0.8 texture Base Texture 3 BonnetSticker none SideSticker Side Sticker 0 rims Rim 2 parts [Horn 1]", Car(3));
        // Sliders show car 3's stats over each maximum; carriage returns are dropped so the check
        // holds whatever line endings the screen uses.
        Assert.Contains("AccelSlider = 18/30\nSpeedSlider = 105/150\nHandlingSlider = 2.1/4\nNosSlider = 2/4", screen.Replace("\r", ""));
        Assert.Equal("800", Play.Shown("BuyPrice"));
        // Car 3 can be bought but not painted before it is owned, and its lock overlay stays open.
        Assert.DoesNotContain("BuyButton (not pressable)", screen);
        Assert.Contains("PaintButton (not pressable)", screen);
        Assert.True(Play.IsOpen("CarLock"));
        Assert.Equal(3, D.selectedCar);
        // Car 1 shows a price of 1500 but its buy button is disabled, so the click opens neither
        // the confirmation nor the insufficient-funds panel.
        Do("ChangeVehicle 1", "click BuyButton");
        Assert.Equal("1500", Play.Shown("BuyPrice"));
        Assert.Contains("BuyButton (not pressable)", Play.Screen());
        Assert.False(Play.IsOpen("ConfirmationPanel") || Play.IsOpen("InsufficientPanel"));
    }

    /// <summary>
    /// Buying asks first: the confirmation names the price, and only OK takes 800 from the starting
    /// 2000, leaving 1200, marks the car bought and removes the lock, the price and every disabled
    /// button.
    /// </summary>
    [Fact]
    public void BuyingACarAsksThePriceThenChargesItAndUnlocksTheGarage()
    {
        Play.Start();
        Do("ChangeVehicle 3", "click BuyButton");
        Assert.Contains("$800", Play.Shown("ConfirmationText"));
        Do("click OK");
        Assert.Equal(1200, D.balance);
        Assert.True(D.carData[3].bought);
        Assert.DoesNotContain("(not pressable)", Play.Screen());
        Assert.False(Play.IsOpen("CarLock"));
        Assert.Null(Play.Shown("BuyPrice"));
    }

    [Fact]
    public void EachUpgradeRaisesItsStatCountsItChargesTheShownPriceAndRelabels()
    {
        Play.Start();
        D.balance = 5000;
        var names = new[] { "Speed", "Accel", "Handling", "Nos" };
        var gain = new[] { 5f, 2f, 0.2f, 0.2f };
        var car = D.carData[0];
        // Each pass opens one upgrade tab, reads its price label, buys once and checks the stat
        // rose by its step: speed 5, accel 2, handling and nos 0.2.
        for (int id = 0; id < 4; id++)
        {
            Do("SetupUpgradeImage " + id);
            Assert.Equal(names[id] + " Upgrade", Play.Find<VehicleSelection>().upgradeImage.sprite.name);
            float before = Stats(car)[id];
            int balance = D.balance;
            string label = Play.Shown("UpgradePrice");
            Do("click UpgradeButton");
            Assert.Equal(before + gain[id], Stats(car)[id], 3);
            // Counts start at 1, so one purchase makes 2.
            Assert.Equal(2, new[] { car.SpeedUpgradeCount, car.AccelUpgradeCount, car.HandllingUpgradeCount, car.nosUpgradeCount }[id]);
            // The label read before the click must equal what the balance lost, so the shown price
            // is the price charged.
            Assert.Equal("<color=yellow>$" + (balance - D.balance) + "</color>", label);
            string next = Play.Shown("UpgradePrice");
            // After buying, the label moves on to the next price, and reopening the tab shows that
            // same next price rather than the old one.
            Assert.NotEqual(label, next);
            Do("SetupUpgradeImage " + id);
            Assert.Equal(next, Play.Shown("UpgradePrice"));
        }
        // Car 0's speed rose one step of 5 in the loop, so the slider reads 105 out of 150.
        Assert.Contains("SpeedSlider = 105/150", Play.Screen());
        // Another car's tab shows that car's own count: the Comet's first speed upgrade.
        Do("ChangeVehicle 3", "SetupUpgradeImage 0");
        // Car 3 still has its first speed upgrade ahead, so its tab shows 405, the same price car
        // 0's first speed upgrade has in the funds test below.
        Assert.Equal("<color=yellow>$405</color>", Play.Shown("UpgradePrice"));
    }

    /// <summary>
    /// A palette entry sets both body colour and fresnel and saves its index; after PaintButton the
    /// primary picker drives the body colour and the secondary one the fresnel.
    /// </summary>
    [Fact]
    public void PaintingUsesThePaletteAndThePickersRecolourTheBody()
    {
        Play.Start();
        Do("ChangeCarColor 2");
        Assert.StartsWith("Showcase 0: colour 0.1,0.7,0.2 fresnel 0.9,1,0.3", Car(0));
        Assert.Equal(2, D.carData[0].color);
        Do("click PaintButton", "call PrimaryPicker set_CurrentColor 1,0,0", "call SecondaryPicker set_CurrentColor 0,0,1");
        Assert.StartsWith("Showcase 0: colour 1,0,0 fresnel 0,0,1", Car(0));
    }

    [Fact]
    public void BodyTextureIsBoughtAppliedAndRemovedBackToTheCarsOwnLook()
    {
        Play.Start();
        Do("ChangeCarTexture 1");
        Assert.Contains("$200", Play.Shown("ConfirmationText"));
        Do("click OK");
        Assert.Equal((1800, 1), (D.balance, D.carData[0].texture));
        Assert.StartsWith("Showcase 0: colour 0.1,0.3,0.9 fresnel 0.4,0.9,1 texture Car Texture 1", Car(0));
        // With a body texture fitted, the showcase material's glossiness is 0.
        Assert.Equal(0f, Play.Find<VehicleSelection>().vehicleShowCase[0].GetComponentInChildren<MeshRenderer>().material.GetFloat("_Glossiness"));
        // Passing -1 removes the bought texture and the car goes back to its base texture.
        Do("ChangeCarTexture -1");
        Assert.Equal(-1, D.carData[0].texture);
        // The texture saved palette 1 as the car's colour, so that colour stays on the car's own texture.
        Assert.StartsWith("Showcase 0: colour 0.1,0.3,0.9 fresnel 0.4,0.9,1 texture Base Texture 0", Car(0));
    }

    [Fact]
    public void StickersArePreviewedBoughtResetAndRemoved()
    {
        Play.Start();
        Do("ChangeBonnetSticker 1");
        Assert.Contains("BonnetSticker Bonnet Sticker 1", Car(0));
        // Choosing a sticker previews it on the car and offers Buy 500, while the saved bonnet
        // sticker stays -1 until the purchase is confirmed.
        Assert.Equal(("Buy 500", -1), (Play.Shown("StickerBuyLabel"), D.carData[0].bonnetSticker));
        Do("click StickerBuy");
        Assert.Contains("$500", Play.Shown("ConfirmationText"));
        Do("click OK");
        Assert.Equal((1500, 1), (D.balance, D.carData[0].bonnetSticker));
        // Once bought and fitted, the buy label is hidden.
        Assert.Null(Play.Shown("StickerBuyLabel"));
        Do("ChangeSideSticker 2");
        Assert.Equal("Buy 100", Play.Shown("StickerBuyLabel"));
        Do("click StickerBuy");
        Assert.Contains("$100", Play.Shown("ConfirmationText"));
        Do("click OK");
        Assert.Equal((1400, 2), (D.balance, D.carData[0].sideSticker));
        // ResetStickers after previewing side sticker 0 puts back the fitted ones, bonnet 1 and
        // side 2; only -1 clears the side sticker from both the car and its saved data.
        Do("ChangeSideSticker 0", "ResetStickers");
        Assert.Contains("BonnetSticker Bonnet Sticker 1 SideSticker Side Sticker 2", Car(0));
        Do("ChangeSideSticker -1");
        Assert.Contains("SideSticker none", Car(0));
        Assert.Equal(-1, D.carData[0].sideSticker);
    }

    [Fact]
    public void PartsAreBoughtFittedOneOfAKindAndSaved()
    {
        Play.Start();
        D.balance = 5000;
        // Each purchase confirms its own price and takes exactly that much; from 5000 the six cost
        // 300 + 1000 + 1000 + 800 + 500 + 500 = 4100 in all.
        foreach (var (call, price) in new[] { ("ChangeCarRim 1", 300), ("ChangeHorn 0", 1000), ("ChangeHorn 1", 1000), ("ChangeSpoiler 2", 800), ("ChangeTopLights 0", 500), ("ChangeProtectionPlates 1", 500) })
        {
            int balance = D.balance;
            Do(call);
            Assert.Contains("$" + price, Play.Shown("ConfirmationText"));
            Do("click OK");
            Assert.Equal(balance - price, D.balance);
        }
        // Horn 1 replaced horn 0, so only one part of each kind stays fitted, and the saved
        // indices match what is shown.
        Assert.EndsWith("rims Rim 1 parts [Horn 1, Spoiler 2, Top Light 0, Protection Plate 1]", Car(0));
        var c = D.carData[0];
        Assert.Equal((1, 1, 2, 0, 1), (c.wheelRim, c.horn, c.spoiler, c.topLight, c.protectionPlate));
        // Spoiler 2, bought in the loop above, is not fitted when asked for on car 2, so car 2's
        // parts list stays empty.
        Do("ChangeVehicle 2", "ChangeSpoiler 2");
        Assert.EndsWith("parts []", Car(2));
        Do("ChangeVehicle 0", "click PaintButton", "click RimsButton");
        Assert.True(Play.IsOpen("PaintPanel") && Play.IsOpen("RimsPanel"));
        // DisableAllCustomization closes every open customisation panel at once, here both paint
        // and rims.
        Do("DisableAllCustomization");
        Assert.False(Play.IsOpen("PaintPanel") || Play.IsOpen("RimsPanel"));
    }

    [Fact]
    public void CareerChapterLevelAndStart()
    {
        Play.Start();
        var selection = Play.Find<LevelSelection>();
        // Scrolling to the second chapter shows its lock and the ad reward offer; scrolling back
        // hides the lock.
        Do("call ChapterScroll GoToScreen 1");
        Assert.True(Play.IsOpen("ChapterLock"));
        Assert.Equal(("Chapter 2", "Watch an ad for $200"), (selection.chapterImage.sprite.name, Play.Shown("AdRewardText")));
        Do("call ChapterScroll GoToScreen 0");
        Assert.False(Play.IsOpen("ChapterLock"));
        D.levelsCompleted[0] = 1;
        // With one level done in chapter 1, level 4 stays closed and shows no name, while level 2
        // can be picked; indices are zero-based, so Level2 stores 1.
        Do("click CareerButton", "click Level4");
        Assert.Null(Play.Shown("LevelName"));
        Assert.Equal((true, false), (selection.completedImages[0].activeSelf, selection.completedImages[1].activeSelf));
        Do("click Level2");
        Assert.Equal(("Chapter 1 Level 2", "Knockout, 1 laps"), (Play.Shown("LevelName"), Play.Shown("LevelDetails")));
        Assert.Equal((1, 1), (DataHandler.Instance.selectedLevelIndex, DataHandler.Instance.selectedChapterLevel));
        // The loading panel appears between 3.9 and 4.1 seconds after StartLevel, and a second
        // later the menu is gone and the track's waypoints exist.
        Do("call LevelSelection StartLevel", "wait 3.9");
        Assert.False(Play.IsOpen("Loading"));
        Do("wait 0.2");
        Assert.True(Play.IsOpen("Loading"));
        Do("wait 1");
        Assert.Null(Play.Find<VehicleSelection>());
        Assert.NotNull(Play.Find<WaypointGroup>());
    }

    [Fact]
    public void FreeRaceSetupFillsTheLastLevelSlotAndLoadsTheTrack()
    {
        Play.Start();
        // From the start, one step right on track, race type and traffic and two on laps give
        // Canyon, Knockout, Traffic and 3 laps.
        Do("click FreeModeButton", "call FreeMode RightTracks", "call FreeMode RightRaceType", "call FreeMode RightTraffic", "call FreeMode RightLaps", "call FreeMode RightLaps");
        Assert.Equal(new[] { "Canyon", "Knockout", "Traffic", "Laps 3" }, new[] { "TrackName", "RaceType", "TrafficText", "LapsText" }.Select(Play.Shown));
        Assert.Equal("Canyon", Play.Find<FreeMode>().trackImage.sprite.name);
        Do("call FreeMode StartLevel");
        var level = RuntimeData.Instance.levels.Last();
        Assert.Equal(RuntimeData.Instance.levels.Length - 1, DataHandler.Instance.selectedLevelIndex);
        // Free mode writes its choices into the last level slot, with a time of 220 and a drift
        // amount of 1500, and points the selected level index at that slot.
        Assert.Equal(("Canyon", "KnockoutManager", 3, 220f, 1500f, true), (level.sceneName, level.managerPrefab.name, level.laps, level.levelTime, level.driftAmount, level.hasTraffic));
        // As in career, loading shows after about four seconds and the track follows a second
        // later.
        Do("wait 4.1");
        Assert.True(Play.IsOpen("Loading"));
        Do("wait 1");
        Assert.NotNull(Play.Find<WaypointGroup>());
    }

    [Fact]
    public void AchievementKeysCountAreSavedAndListed()
    {
        Play.Start();
        // Key presses count toward the three achievements and reach the save at once, with no
        // explicit Save: A once, L twice and G once give 1, 2, 1.
        Do("key A", "key L", "key L", "key G");
        Assert.Equal(new[] { 1, 2, 1 }, Play.Saved.achievements.Select(a => a.currentAmount));
        Do("call AchievementUI ShowAchievments");
        Assert.Equal(new[] { "Press A", "Press L", "Press G in singleGo" }, All("AchievementName"));
        Assert.Equal("Press L three times", All("AchievementDescription")[1]);
        Assert.Equal(new[] { "1/5", "2/3", "1/3" }, All("AchievementProgress"));
        Assert.Equal(new[] { "100", "150", "200" }, All("AchievementReward"));
        // The short wait lets the cleared rows go before the list is read again.
        Do("call AchievementUI DestroyAllChild", "wait 0.02");
        Assert.Empty(All("AchievementName"));
    }

    [Fact]
    public void LogoOpensThePage()
    {
        // Clicking the logo must log the page it opens.
        Play.Start();
        Do("call Url_Logo OnClickLogo");
        Assert.True(Play.Logged("http://logo-link.example/"));
    }

    [Fact]
    public void VrCursorFollowsTheMouseHoversAndClicksTheButtonUnderIt()
    {
        Play.Start();
        // At mouse 500,400 the VR cursor sits over the upgrade button, and Mouse0 clicks it,
        // buying car 0's first speed upgrade: 100 becomes 105.
        Do("mouse 500 400", "wait 0.1");
        Assert.True(Vector3.Distance(new Vector3(5, 3, 0), Play.Find<VRCursor>().transform.position) < 0.001f);
        Assert.Equal("UpgradeButton", VRInputModule.hovered?.name);
        Do("key Mouse0");
        Assert.Equal(105f, D.carData[0].carSpeed);
        // Over empty space nothing is hovered and a click changes nothing, so the speed stays 105.
        Do("mouse 100 100", "wait 0.1", "key Mouse0");
        Assert.Null(VRInputModule.hovered);
        Assert.Equal(105f, D.carData[0].carSpeed);
    }

    [Fact]
    public void VisualiserMovesWithTheMusicAndSettlesInSilence()
    {
        Play.Start();
        Do("wait 1");
        var ui = Play.Find<AudioVisualizerUI>();
        var (beat, glow, fx) = (ui.transform.Find("Beat 0"), ui.additionalObjects[0], ui.particles);
        // After a second of music the beat bar is scaled and turned, the glow is scaled and
        // particles are emitting, with start speed and size tied to the emission rate at 1/5 and
        // 1/250.
        Assert.True(beat.localScale.x > 1.01f && beat.localEulerAngles.z > 1.1f && glow.localScale.x > 1.01f && fx.emissionRate > 0);
        Assert.Equal(fx.emissionRate / 5, fx.startSpeed, 2);
        Assert.Equal(fx.emissionRate / 250, fx.startSize, 3);
        ui.GetComponent<AudioSource>().Stop();
        Do("wait 2");
        // Two seconds after the audio stops, both scales settle back to 1 and emission drops to 0.
        Assert.Equal((1f, 1f, 0f), ((float)System.Math.Round(beat.localScale.x, 2), (float)System.Math.Round(glow.localScale.x, 2), fx.emissionRate));
    }

    // ---- rules and branches ----

    [Fact]
    public void Money_TooLittleShowsInsufficientForEveryKindOfPurchase_ExactlyThePriceBuys()
    {
        Play.Start();
        var wrong = new List<string>();
        foreach (var (what, steps, price) in new[] { ("car", "ChangeVehicle 3|click BuyButton", 800),
            ("speed", "ChangeVehicle 0|SetupUpgradeImage 0|click UpgradeButton", 405), ("accel", "SetupUpgradeImage 1|click UpgradeButton", 474),
            ("handling", "SetupUpgradeImage 2|click UpgradeButton", 534), ("nos", "SetupUpgradeImage 3|click UpgradeButton", 595),
            ("texture", "ChangeCarTexture 0", 200), ("bonnet sticker", "ChangeBonnetSticker 0|click StickerBuy", 500),
            ("side sticker", "ChangeSideSticker 0|click StickerBuy", 100), ("rim", "ChangeCarRim 1", 300), ("horn", "ChangeHorn 0", 1000),
            ("spoiler", "ChangeSpoiler 0", 400), ("top light", "ChangeTopLights 0", 500), ("plate", "ChangeProtectionPlates 0", 500) })
        {
            // One below each price must open only the insufficient-funds panel and leave the
            // balance unchanged; failures are collected so a single run names every purchase that
            // slipped through.
            D.balance = price - 1;
            Do(steps);
            if (!Play.IsOpen("InsufficientPanel") || Play.IsOpen("ConfirmationPanel") || D.balance != price - 1)
                wrong.Add(what + " not refused at $" + (price - 1));
            // Close dismisses the refusal before the next purchase is tried.
            Do("click Close");
        }
        Assert.True(wrong.Count == 0, string.Join(", ", wrong));
        // Exactly the price buys: 800 for car 3 and then 200 for texture 1 each leave a balance of
        // 0.
        D.balance = 800;
        Do("ChangeVehicle 3", "click BuyButton", "click OK");
        Assert.Equal(0, D.balance);
        D.balance = 200;
        Do("ChangeCarTexture 1", "click OK");
        Assert.Equal((0, 1), (D.balance, D.carTexture[1]));
    }

    [Fact]
    public void Upgrades_StopAtMax()
    {
        Play.Start();
        D.balance = 100000;
        var car = D.carData[0];
        for (int id = 0; id < 4; id++)
        {
            Do("SetupUpgradeImage " + id);
            // Three purchases on top of the start count of 1 reach 4, the maximum, and the label
            // turns to MAX.
            Do("click UpgradeButton", "click UpgradeButton", "click UpgradeButton");
            Assert.Equal("MAX", Play.Shown("UpgradePrice"));
            var (stats, before) = (Stats(car), D.balance);
            // One more click at MAX changes neither the stats nor the balance, and reopening the
            // tab still shows MAX.
            Do("click UpgradeButton", "SetupUpgradeImage " + id);
            Assert.Equal(stats, Stats(car));
            Assert.Equal((before, "MAX"), (D.balance, Play.Shown("UpgradePrice")));
        }
        Assert.Equal((4, 4, 4, 4), (car.SpeedUpgradeCount, car.AccelUpgradeCount, car.HandllingUpgradeCount, car.nosUpgradeCount));
    }

    [Fact]
    public void FreeRaceSetup_WrapsBothWays_AndDriftHidesLaps()
    {
        Play.Start();
        var labels = new[] { "TrackName", "RaceType", "TrafficText", "LapsText" };
        // Stepping left from the start wraps each list: track to Canyon, race type to Drift,
        // traffic to Traffic and laps down past 1; Drift hides the laps label.
        Do("call FreeMode LeftTracks", "call FreeMode LeftRaceType", "call FreeMode LeftTraffic", "call FreeMode LeftLaps");
        Assert.Equal(new[] { "Canyon", "Drift", "Traffic", null }, labels.Select(Play.Shown));
        Do("call FreeMode RightTracks", "call FreeMode RightRaceType", "call FreeMode RightTraffic");
        // Right from there gives Coast, Race and No Traffic, and leaving Drift shows laps at 4,
        // the value the left step wrapped to; one more right wraps 4 back to 1.
        Assert.Equal(new[] { "Coast", "Race", "No Traffic", "Laps 4" }, labels.Select(Play.Shown));
        Do("call FreeMode RightLaps");
        Assert.Equal("Laps 1", Play.Shown("LapsText"));
    }

    [Fact]
    public void CompletedAchievements_StopCounting_AndAreDimmed()
    {
        Play.Start();
        // A fourth L press past the target of 3 is not counted; the completed row's background
        // drops to half alpha while the others stay opaque.
        Do("key L", "key L", "key L", "key L", "call AchievementUI ShowAchievments");
        Assert.Equal((true, 3), (Play.Saved.achievements[1].completed, Play.Saved.achievements[1].currentAmount));
        Assert.Equal("3/3", All("AchievementProgress")[1]);
        var alpha = Play.Find<AchievementUI>().achievementCaontainer.Cast<Transform>().Select(t => t.GetComponent<AchievementUiPrefab>().bgIamge.color.a);
        Assert.Equal(new[] { 1f, 0.5f, 1f }, alpha);
    }

    [Fact]
    public void SingleGoProgress_RestartsAtZeroOnEachStart()
    {
        Play.Start();
        // G's count starts over on every start, both in memory and in the save, while A's single
        // press survives the restart.
        Do("key G", "key G", "key A");
        Play.Start(restart: true);
        Assert.Equal(new[] { 1, 0, 0 }, D.achievements.Select(a => a.currentAmount));
        Assert.Equal(0, Play.Saved.achievements[2].currentAmount);
    }

    [Fact]
    public void SaveSurvivesARestart_AndTheGarageShowsIt()
    {
        Play.Start();
        D.balance = 4000;
        // From 4000, car 3 at 800, its first speed upgrade at 405, rim 1 at 300, horn 2 at 1000
        // and bonnet sticker 0 at 500 leave 995, which must show after the restart.
        Do("ChangeVehicle 3", "click BuyButton", "click OK", "SetupUpgradeImage 0", "click UpgradeButton", "ChangeCarRim 1", "click OK",
            "ChangeHorn 2", "click OK", "ChangeBonnetSticker 0", "click StickerBuy", "click OK", "key A");
        D.levelsCompleted[0] = 1;
        D.chapters[1].unlocked = true;
        Do("call DataHandler Save");
        Play.Start(restart: true);
        Assert.Contains("balance: 995", Play.Screen());
        Assert.Equal("Showcase 3: colour 0.9,0.8,0.1 fresnel 1,1,1 texture Base Texture 3 BonnetSticker Bonnet Sticker 0 SideSticker none rims Rim 1 parts [Horn 2]", Car(3));
        // Car 3's speed rose one step of 5, from 105 to 110.
        Assert.Contains("SpeedSlider = 110/150", Play.Screen());
        Assert.False(Play.IsOpen("CarLock"));
        Assert.Equal(1, D.achievements[0].currentAmount);
        Do("click CareerButton");
        var selection = Play.Find<LevelSelection>();
        // Career shows chapter 1's first level done, chapter 2 open through the saved flag and
        // chapter 3 still closed.
        Assert.True(selection.completedImages[0].activeSelf && selection.chapters[1].interactable && !selection.chapters[2].interactable);
    }

    [Fact]
    public void UnlockAll_AndTheNextCarToUnlock()
    {
        Play.Start();
        var data = DataHandler.Instance;
        // GetNexCarToUnlock gives 1 at first, 2 once car 1 is unlocked, and 0 once UnlockAll has
        // unlocked everything.
        Assert.Equal(1, data.GetNexCarToUnlock());
        D.carData[1].unlocked = true;
        Assert.Equal(2, data.GetNexCarToUnlock());
        Do("call DataHandler UnlockAll");
        Assert.Equal(0, data.GetNexCarToUnlock());
        // UnlockAll sets remove-ads in the live data only; the save holds it only after Save, as
        // the restart shows.
        Assert.False(Play.Saved.removeAds);
        Do("call DataHandler Save");
        Play.Start(restart: true);
        Assert.True(D.removeAds);
        Assert.All(D.chapters, c => Assert.True(c.unlocked));
        Do("ChangeVehicle 2");
        // Unlocked but not yet bought, car 2 shows its price of 3000 with a pressable buy button.
        Assert.Equal("3000", Play.Shown("BuyPrice"));
        Assert.DoesNotContain("BuyButton (not pressable)", Play.Screen());
    }
}
