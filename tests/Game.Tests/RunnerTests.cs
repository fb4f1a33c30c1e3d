/*
 * Tests of the Runner scene, build index 0, each starting from the first-launch state the base
 * class sets up. Each test loads the scene, drives it with clicks, waits, drags and contacts, and
 * checks what the scene stored in PlayerPrefs, which objects are shown, what the plug-ins printed
 * and what Game Center kept. GameManager.state reads 0 after a load, 1 once the run starts, 2
 * after a fatal hit and 4 at the finish. A section layout is checked by comparing Sections()
 * snapshots taken before and after a reload.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using Xunit;

public class RunnerTests : GameTest
{
    /// <summary>
    /// Lists each "Group" section as its name plus its position, using Vector3's "0.##" format, for
    /// example "Group7(Clone)(0, 0, 37)". Two layouts compare equal only if they hold the same
    /// sections in the same order and places.
    /// </summary>
    static string[] Sections() => Player.scene.Where(o => o.name.StartsWith("Group")).Select(o => o.name + o.transform.position).ToArray();

    [Fact]
    public void SceneStartStoresDefaultsShowsTheMenuAndBuildsTheLevel()
    {
        string printed = Load(0);

        // On a first launch, currentLevel, vibe and sound are stored as 1 and noads as 0.
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "currentLevel", "vibe", "sound", "noads" }.Select(PlayerPrefs.GetInt));
        Assert.All(new[] { "startGame", "removeAds", "setting", "leaderboard" }, name => Assert.True(Shown(name)));
        Assert.All(new[] { "sound", "vibrate", "restore", "progress_bar" }, name => Assert.False(Shown(name)));
        var sections = Sections();
        // Five sections are placed 17 apart from z 20, so they sit at 20, 37, 54, 71 and 88. Each
        // section number, from 1 to 22, is stored under section0 to section4.
        Assert.Equal(5, sections.Length);
        for (int i = 0; i < 5; i++)
        {
            int section = PlayerPrefs.GetInt("section" + i);
            Assert.InRange(section, 1, 22);
            Assert.Equal("Group" + section + "(Clone)" + new Vector3(0, 0, 20 + 17 * i), sections[i]);
        }
        var level = Find<LevelManager>("LevelManager");
        // On a first launch at level 1, colour set 2 is stored, and its five materials print as
        // these hex colours.
        Assert.Equal(2, PlayerPrefs.GetInt("colorset"));
        Assert.Equal("#3498DB #2E86C1 #1B4F72 #1B4F72 #EEF3F7", string.Join(" ", new[] { level.blockMaterial1, level.blockMaterial2,
            level.edgeMaterial, level.edge2Material, level.floorMaterial }.Select(m => m.color)));
        // The prefab block's renderer is given blockMaterial1 rather than a material of its own.
        Assert.Equal(level.blockMaterial1, Player.scene.First(o => o.name == "Block").GetComponent<MeshRenderer>().material);
        Assert.Equal(1.2f, Find("i_shield").transform.localScale.x);
        Assert.Equal(2.5f, Find<NavMeshAgent>("Hero").speed);
        Assert.Contains("Banner ad YOUR_ADMOB_ANDROID_BANNER_ID shown", printed);
        Assert.Contains("TC-HandleFullAdLoaded", printed);
        Assert.Contains("TC-HandleRewardBasedVideoLoaded", printed);
        Assert.Contains("TC-InApp-OnInitialized: PASS", printed);
        Assert.Contains("TC-Leaderboard-Authentication Success", printed);

        // A second load with the same preferences rebuilds the identical layout, so the sections
        // are not drawn afresh on each load.
        Load(0);
        Assert.Equal(sections, Sections());
    }

    /// <summary>
    /// Each row is one level and its shield scale and hero speed. From level 5 to 101 the scale
    /// falls by 0.1 and the speed rises at each row. Levels between the rows are not checked.
    /// </summary>
    [Theory]
    [InlineData(5, 1.2f, 2.5f)]
    [InlineData(10, 1.1f, 3.3f)]
    [InlineData(30, 1.0f, 4.0f)]
    [InlineData(60, 0.9f, 4.5f)]
    [InlineData(100, 0.8f, 4.75f)]
    [InlineData(101, 0.7f, 5.0f)]
    public void TheLevelSetsShieldSizeAndHeroSpeed(int level, float scale, float speed)
    {
        PlayerPrefs.SetInt("currentLevel", level);
        Load(0);

        Assert.Equal(scale, Find("i_shield").transform.localScale.x);
        Assert.Equal(speed, Find<NavMeshAgent>("Hero").speed);
    }

    [Fact]
    public void AStoredColourSetIsKept()
    {
        PlayerPrefs.SetInt("currentLevel", 4);
        // A colour set that is already stored is used as it is and not replaced: set 5 gives the
        // block colour #F39C12.
        PlayerPrefs.SetInt("colorset", 5);
        Load(0);

        Assert.Equal("#F39C12", Find<LevelManager>("LevelManager").blockMaterial1.color.ToString());
        Assert.Equal(5, PlayerPrefs.GetInt("colorset"));
    }

    [Fact]
    public void StartGameRunsTheHeroAndPostsTheLevel()
    {
        Load(0);
        // After the start tap and 2 s of running, the hero is at z 4.95, checked to three
        // decimals. The one Game Center board holds the level, 1, and GameAnalytics gets a Start
        // event for level1.
        string printed = Play("click startGame", "wait 2");

        Assert.Equal(1, GameManager.state);
        Assert.All(new[] { "startGame", "removeAds", "setting", "leaderboard" }, name => Assert.False(Shown(name)));
        Assert.True(Shown("progress_bar"));
        Assert.Equal(0, Find("Hero").transform.position.x);
        Assert.Equal(4.95f, Find("Hero").transform.position.z, 3);
        Assert.Equal(1, GameCenterPlatform.boards.Values.Single());
        Assert.Contains("GameAnalytics Start Game:Normal:level1", printed);
    }

    [Fact]
    public void TheShieldFollowsTheDragWithinItsBoundsAndKeepsPaceWhenReleased()
    {
        Load(0);
        var shield = Find("i_shield").transform;
        var hero = Find("Hero").transform;
        // Before the start, a drag leaves the shield at its resting place, (0, 0, 3).
        Play("hold 540 960", "wait 0.1", "hold 640 1160", "wait 0.1", "release");
        Assert.Equal("(0, 0, 3)", shield.position.ToString());

        // Once the run starts, a drag of 100 px right and 200 px up leaves the shield at x 1 and z
        // 5.
        Play("click startGame", "hold 540 960", "wait 0.1", "hold 640 1160", "wait 0.1");
        Assert.Equal(1, shield.position.x, 3);
        Assert.Equal(5, shield.position.z, 3);

        // A very large drag is held at x 4, and at no more than 20 ahead of the hero.
        Play("hold 2540 3960", "wait 0.1");
        Assert.Equal(4, shield.position.x, 3);
        Assert.InRange(shield.position.z - hero.position.z, 19.5f, 20f);

        // The opposite drag is held at x -4, and about 2 behind the hero.
        Play("hold -2540 -3960", "wait 0.1");
        Assert.Equal(-4, shield.position.x, 3);
        Assert.InRange(shield.position.z - hero.position.z, -2.1f, -2f);

        // After the release, the shield keeps a fixed gap to the hero, so the gap is the same
        // after one more second.
        Play("release", "wait 0.5");
        float gap = shield.position.z - hero.position.z;
        Play("wait 1");
        Assert.Equal(gap, shield.position.z - hero.position.z, 3);
    }

    [Fact]
    public void AHitStopsTheHeroAndTheCountdownReloadsTheSameLevel()
    {
        Load(0);
        var sections = Sections();
        // The hero meeting a Block before the start, and meeting the shield after it, both leave
        // the run going. The shield meeting a Block gives a light haptic.
        Play("touch Hero Block", "wait 0.1", "part Hero Block", "click startGame", "wait 1", "touch Hero i_shield", "wait 0.1");
        Assert.Equal(1, GameManager.state);
        Assert.Contains("Haptic ImpactLight", Play("touch i_shield Block", "wait 0.02"));

        // A Block hit during the run ends it. The state becomes 2, Die is triggered once, a Fail
        // event is posted, and the countdown text begins to pulse in scale.
        string printed = Play("touch Hero Block", "wait 0.3");
        var hero = Find("Hero");
        float stoppedAt = hero.transform.position.z;
        Assert.Equal(2, GameManager.state);
        Assert.Equal(new[] { "Die" }, hero.GetComponent<Animator>().triggers);
        Assert.Contains("GameAnalytics Fail Game:Normal:level1", printed);
        Assert.InRange(Find("endGameCountdownText").transform.localScale.x, 1.01f, 1.15f);

        // Further contact after death neither triggers Die again nor moves the hero. About 1.2 s
        // after the hit, the countdown reads 9 and tapToSkip is still hidden.
        Play("part Hero Block", "touch Hero Block", "wait 0.9");
        Assert.Equal(new[] { "Die" }, hero.GetComponent<Animator>().triggers);
        Assert.Equal(stoppedAt, hero.transform.position.z);
        Assert.Equal("9", Find<Text>("endGameCountdownText").text);
        Assert.True(Shown("endGameCountdownText") && Shown("secondChance") && Shown("background"));
        Assert.False(Shown("tapToSkip"));

        // One second later the countdown reads 8, and tapToSkip has appeared.
        Play("wait 1");
        Assert.Equal("8", Find<Text>("endGameCountdownText").text);
        Assert.True(Shown("tapToSkip"));

        // When the countdown ends, the scene reloads. The Hero is a new object, the state is back
        // to 0, and the level and layout are unchanged.
        Play("wait 8");
        Assert.NotSame(hero, Find("Hero"));
        Assert.Equal(0, GameManager.state);
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(sections, Sections());
    }

    [Fact]
    public void ASecondChanceRevivesTheHeroWithAShortGuard()
    {
        Load(0);
        Play("click startGame", "wait 1", "touch Hero Block", "wait 1.2");
        var hero = Find("Hero").transform;
        float stoppedAt = hero.position.z;

        // Watching the rewarded video revives the hero. The run state returns to 1 and all four
        // end-of-run objects hide.
        Assert.Contains("TC-HandleRewardBasedVideoRewarded", Play("click secondChance"));
        Assert.Equal(1, GameManager.state);
        Assert.All(new[] { "endGameCountdownText", "secondChance", "background", "tapToSkip" }, name => Assert.False(Shown(name)));
        var pulse = Find("endGameCountdownText").transform.localScale;

        // During the guard, a Block contact does not stop the hero, which runs on 2.5 × 0.9 =
        // 2.25. The countdown pulse stays frozen and reviveRay shows.
        Play("part Hero Block", "touch Hero Block", "wait 0.9");
        Assert.Equal(1, GameManager.state);
        Assert.Equal(stoppedAt + 2.5f * 0.9f, hero.position.z, 2);
        Assert.Equal(pulse, Find("endGameCountdownText").transform.localScale);
        Assert.True(Shown("reviveRay"));

        // A hit about 1.1 s after the revive ends the run again, so the guard is shorter than
        // that. Three seconds later reviveRay is gone.
        Play("part Hero Block", "wait 0.2", "touch Hero Block", "wait 0.1");
        Assert.Equal(2, GameManager.state);
        Play("wait 3");
        Assert.False(Shown("reviveRay"));
    }

    [Fact]
    public void TapToSkipReloadsTheScene()
    {
        Load(0);
        Play("click startGame", "wait 1", "touch Hero Block", "wait 2.2");
        var hero = Find("Hero");

        // Tapping to skip hides the banner and reloads the scene within 0.02 s, which gives a new
        // Hero object.
        Assert.Contains("Banner ad YOUR_ADMOB_ANDROID_BANNER_ID hidden", Play("click tapToSkip", "wait 0.02"));
        Assert.NotSame(hero, Find("Hero"));
    }

    [Fact]
    public void FinishingTheRunMovesOnToTheNextLevel()
    {
        Load(0);
        var sections = Sections();
        // After 38.5 s the run reaches the finish. The state is 4, the Complete event carries
        // score 1, and the level moves to 2.
        string printed = Play("click startGame", "wait 38.5");

        Assert.Equal(4, GameManager.state);
        Assert.Contains("GameAnalytics Complete Game:Normal:level1 score 1", printed);
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        // The colour set and the five section keys read 0 after the finish, so the next level
        // draws new ones. The confetti shows and the hero slows to 1.5.
        Assert.All(new[] { "colorset", "section0", "section1", "section2", "section3", "section4" }, key => Assert.Equal(0, PlayerPrefs.GetInt(key)));
        Assert.All(new[] { "FinishConfetti1", "FinishConfetti2", "FinishConfetti3" }, name => Assert.True(Shown(name)));
        Assert.Equal(1.5f, Find<NavMeshAgent>("Hero").speed);

        // After 3.5 s more, the full-screen ad opens and the next level loads in state 0. It shows
        // the labels as asserted and has a new stored layout.
        printed = Play("wait 3.5");
        Assert.Contains("TC-HandleFullAdOpened", printed);
        Assert.Equal(0, GameManager.state);
        Assert.Equal("2 3 - - - LEVEL 20 - - -", Find<Text>("currentLevel").text + " " + Find<Text>("nextLevel").text + " " + Find<TMPro.TextMeshPro>("currentLevelOnFloor").text);
        Assert.NotEqual(sections, Sections());
        Assert.NotEqual(0, PlayerPrefs.GetInt("section0"));
    }

    [Fact]
    public void SettingShowsAndHidesTheSettingsButtons()
    {
        Load(0);
        // Each setting tap toggles the sound, vibrate and restore buttons, and leaderboard takes
        // the opposite state.
        Play("click setting");
        Assert.All(new[] { "sound", "vibrate", "restore" }, name => Assert.True(Shown(name)));
        Assert.False(Shown("leaderboard"));

        Play("click setting");
        Assert.All(new[] { "sound", "vibrate", "restore" }, name => Assert.False(Shown(name)));
        Assert.True(Shown("leaderboard"));
    }

    [Fact]
    public void SoundTurnsOffAndOnAndStaysOffAfterARestart()
    {
        Load(0);
        // Sound toggles between -1 and 1. It swaps the button sprite and sets AudioListener.volume
        // to 0 or 1, and the stored -1 is applied again on the next load.
        Play("click setting", "click sound");
        Assert.Equal((-1, "soundOff", 0f), (PlayerPrefs.GetInt("sound"), Find<Image>("sound").sprite.name, AudioListener.volume));

        Play("click sound");
        Assert.Equal((1, "soundOn", 1f), (PlayerPrefs.GetInt("sound"), Find<Image>("sound").sprite.name, AudioListener.volume));

        Play("click sound");
        Load(0);
        Assert.Equal((-1, "soundOff", 0f), (PlayerPrefs.GetInt("sound"), Find<Image>("sound").sprite.name, AudioListener.volume));
    }

    [Fact]
    public void VibrateTurnsHapticFeedbackOffAndOnAndStaysOffAfterARestart()
    {
        Load(0);
        Play("click setting");
        // Turning vibrate off stores -1 and is itself silent, and later taps give no haptic.
        Assert.DoesNotContain("Haptic", Play("click vibrate", "click setting"));
        Assert.Equal((-1, "vibrateOff"), (PlayerPrefs.GetInt("vibe"), Find<Image>("vibrate").sprite.name));

        // A load with vibe stored as -1 keeps haptics off. Turning them back on stores 1 and gives
        // a SelectionChange haptic.
        iOSHapticFeedback.Instance.IsEnabled = true; // a restart starts the plug-in afresh
        Load(0);
        Assert.DoesNotContain("Haptic", Play("click setting"));
        Assert.Contains("Haptic SelectionChange", Play("click vibrate"));
        Assert.Equal((1, "vibrateOn"), (PlayerPrefs.GetInt("vibe"), Find<Image>("vibrate").sprite.name));
    }

    [Fact]
    public void TheLeaderboardShowsThePostedLevel()
    {
        Load(0);
        // The level posted at the start, 1, is what the leaderboard lists for its one board.
        Play("click startGame", "touch Hero Block", "wait 2.2", "click tapToSkip", "wait 0.1");

        Assert.Contains("Leaderboard " + GameCenterPlatform.boards.Keys.Single() + ": 1", Play("click leaderboard"));
    }

    [Fact]
    public void RestoringPurchasesRunsOnAppleOnly()
    {
        Load(0);
        // On Android, restore only prints a failure naming the platform.
        Assert.Contains("TC-InApp-RestorePurchases FAIL. Not supported on this platform. Current = Android", Play("click setting", "click restore"));

        // On iPhone, the restore call runs and its callback reports True.
        Application.platform = RuntimePlatform.IPhonePlayer;
        string printed = Play("click restore");
        Assert.Contains("TC-InApp-RestorePurchases started ...", printed);
        Assert.Contains("TC-InApp-RestorePurchases continuing: True.", printed);
    }

    [Fact]
    public void RemoveAdsIsDeclinedUnpaidAndRemovesTheBannerOncePaid()
    {
        Load(0);
        // The test runs on Android, so the Android banner is the one that must go.
        BuyNoAds("YOUR_ADMOB_ANDROID_BANNER_ID");
    }
}
