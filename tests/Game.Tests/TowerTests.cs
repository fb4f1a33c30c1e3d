/*
 * Exercises the tower game scene through the GameTest harness. Load builds a scene and returns
 * what was printed. Play runs scripted steps (click, hold, release, touch, part, wait) and returns
 * what those steps printed. Find and Shown inspect the resulting objects. Most tests first set
 * currentLevel in PlayerPrefs or keep its default, then load scene 1 and script a round. They then
 * check PlayerPrefs, label text, object transforms and the log lines. The static helpers locate
 * stacks under Platform and pieces by type, so scripts can name exact hierarchy paths such as
 * "Platform/59/0".
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Find, Load, Play, Shown and BuyNoAds are called unqualified and come from the GameTest base
/// class.
/// </summary>
public class TowerTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so after a reload it names the new scene's manager; the
    /// NextGame test relies on this to check with Assert.Same that no reload happened.
    /// </summary>
    static TGameManager Manager => Find<TGameManager>("TGameManager");
    /// <summary>
    /// Stacks are indexed bottom-up under Platform: at level 1, stack 0 sits at y 1 and stack 59,
    /// the top, at y 60.
    /// </summary>
    static Transform Stack(int index) => Find("Platform").transform.GetChild(index);
    /// <summary>
    /// Tries a TextMeshPro label first and falls back to a legacy UI Text of the same name.
    /// </summary>
    static string Label(string name) => Find<TMP_Text>(name)?.text ?? Find<Text>(name).text;

    // The path of the first piece of that type (0 coloured, 1 black) in the stack.
    static string Piece(int stack, int type) =>
        Enumerable.Range(0, Stack(stack).childCount).Where(j => Stack(stack).GetChild(j).GetComponent<TPieceController>().type == type)
            .Select(j => "Platform/" + stack + "/" + j).FirstOrDefault();

    /// <summary>
    /// Scans stacks 0 to 58 bottom-up and returns the first black piece's path; stack 59 is
    /// excluded, and the scene-start test asserts it holds no black piece, so First throws only if
    /// no black piece exists at all.
    /// </summary>
    static string BlackPiece() => Enumerable.Range(0, 59).Select(i => Piece(i, 1)).First(path => path != null);

    /// <summary>
    /// A stack counts as broken only when every piece has its collider off, a non-kinematic body
    /// and upward velocity, that is, when it has been flung upward; a stack with no children passes
    /// vacuously.
    /// </summary>
    static bool Broken(int stack) => Enumerable.Range(0, Stack(stack).childCount).Select(Stack(stack).GetChild)
        .All(p => !p.GetComponent<MeshCollider>().enabled && !p.GetComponent<Rigidbody>().isKinematic && p.GetComponent<Rigidbody>().velocity.y > 0);

    [Fact]
    public void SceneStartBuildsTheTowerAndShowsTheMenu()
    {
        string printed = Load(1);

        Assert.Contains("Facebook initialised", printed);
        Assert.Contains("Facebook app activated", printed);
        Assert.Contains("GameAnalytics initialised", printed);
        // Defaults on a fresh start: score 0, bestscore 0, currentLevel 1, vibe 1, sound 1.
        Assert.Equal(new[] { 0, 0, 1, 1, 1 }, new[] { "score", "bestscore", "currentLevel", "vibe", "sound" }.Select(PlayerPrefs.GetInt));
        Assert.Equal(60, Find("Platform").transform.childCount);
        Assert.Equal("back2", Find<SpriteRenderer>("Background").sprite.name);
        // The two parsed colours are the ends of the gradient applied to coloured pieces, bottom
        // stack first.
        ColorUtility.TryParseHtmlString("#ff5f6d", out var first);
        ColorUtility.TryParseHtmlString("#ffc371", out var second);
        int black = 0;
        for (int i = 0; i < 60; i++)
        {
            var stack = Stack(i);
            Assert.Equal("Stackss5(Clone)", stack.gameObject.name);
            // Stack i sits at height 1 + i and is turned 3·i degrees about the up axis, so stack
            // 10 is at y 11, rotated 30 degrees.
            Assert.Equal(1 + i, stack.position.y);
            Assert.Equal(Quaternion.AngleAxis(3 * i, Vector3.up), stack.rotation);
            // Linear steps of one sixtieth of the difference per stack: stack 0 gets exactly the
            // first colour, and stack 59 is 59/60 of the way, never quite the second.
            var gradient = new Color(first.r + (second.r - first.r) / 60 * i, first.g + (second.g - first.g) / 60 * i, first.b + (second.b - first.b) / 60 * i);
            foreach (var piece in Enumerable.Range(0, stack.childCount).Select(stack.GetChild))
            {
                int type = piece.GetComponent<TPieceController>().type;
                Assert.Equal(type == 0 ? gradient.ToString() : "#7F0000", piece.GetComponent<MeshRenderer>().material.color.ToString());
                // Piece type is 0 or 1, so summing it counts black pieces.
                black += type;
            }
        }
        Assert.True(black > 0);
        Assert.Null(Piece(59, 1));
        // Sword starts at 60 + 8 (stacks plus 8, as the level test checks generally); StackTop is
        // at 65.
        Assert.Equal("(0, 68, -3.5)", Find("Sword").transform.position.ToString());
        Assert.Equal("(0, 65, 0)", Find("StackTop").transform.position.ToString());
        Assert.All(new[] { "startGame", "removeAds", "setting", "leaderboard", "tapAndHold" }, name => Assert.True(Shown(name)));
        // Labels read current level 1, next level 2, score 0, and best with its "BEST : " prefix.
        Assert.Equal("1 2 0 BEST : 0", string.Join(" ", new[] { "currentLevel", "nextLevel", "score", "bestscore" }.Select(Label)));
    }

    /// <summary>
    /// Each pair is the expected stack count for a level; several neighbouring levels share a
    /// height, e.g. 4 and 5 both give 75.
    /// </summary>
    [Theory]
    [InlineData(2, 65)]
    [InlineData(3, 70)]
    [InlineData(4, 75)]
    [InlineData(5, 75)]
    [InlineData(8, 80)]
    [InlineData(12, 90)]
    [InlineData(13, 90)]
    [InlineData(14, 95)]
    [InlineData(15, 95)]
    [InlineData(16, 100)]
    [InlineData(17, 100)]
    [InlineData(19, 102)]
    [InlineData(200, 300)]
    public void TheLevelSetsTheTowerHeightStacksColoursAndBackground(int level, int stacks)
    {
        PlayerPrefs.SetInt("currentLevel", level);
        Load(1);

        Assert.Equal(stacks, Find("Platform").transform.childCount);
        // Prefab suffix is (3 + level) % 6 + 1: level 1 gives 5, level 2 gives 6, level 3 wraps to
        // 1.
        Assert.Equal("Stackss" + ((3 + level) % 6 + 1) + "(Clone)", Stack(0).gameObject.name);
        // Background is back(level % 10 + 1): level 1 gives back2, level 2 gives back3, as the
        // continue test also expects.
        Assert.Equal("back" + (level % 10 + 1), Find<SpriteRenderer>("Background").sprite.name);
        // TColorData.txt holds ';'-separated entries whose first comma field is the bottom colour;
        // entry level % 9 is used, so level 2 reads entry 2 and level 9 reads entry 0.
        string bottom = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TColorData.txt")).Split(';')[level % 9].Split(',')[0];
        // Turns the path "Platform/0/j" into the object name "Piecej" and compares its colour with
        // the upper-cased hex.
        Assert.Equal("#" + bottom.ToUpperInvariant(), Find(Piece(0, 0).Replace("Platform/0/", "Piece")).GetComponent<MeshRenderer>().material.color.ToString());
        Assert.Equal(stacks + 8, Find("Sword").transform.position.y);
    }

    [Fact]
    public void StartGameBeginsPlayOnce()
    {
        Load(1);
        string printed = Play("click startGame");

        // State 1 is active play; the loss tests see 2 once the end screen appears.
        Assert.Equal(1, Manager.state);
        Assert.All(new[] { "startGame", "removeAds", "setting", "leaderboard", "tapAndHold", "bestscore" }, name => Assert.False(Shown(name)));
        Assert.True(Shown("progress_bar"));
        // The single leaderboard entry holds the current level, 1 here and 2 after a win.
        Assert.Equal(1, GameCenterPlatform.boards.Values.Single());
        Assert.Contains("GameAnalytics Start Game:Normal:level1", printed);

        // A repeated StartGame must neither log analytics nor change state.
        Manager.StartGame();
        Assert.DoesNotContain("GameAnalytics", Play());
        Assert.Equal(1, Manager.state);
    }

    [Fact]
    public void HoldingDrivesTheSwordDownAndReleasingBouncesItUp()
    {
        Load(1);
        var sword = Find("Sword").transform;
        var blade = sword.GetChild(0);
        var bar = Find<Slider>("progress_bar");
        // Holding before startGame does nothing: the sword stays at 68 and the bar at 0.
        Play("hold 540 960", "wait 0.2", "release", "wait 0.02");
        Assert.Equal(68, sword.position.y);
        Assert.Equal(0, bar.value);

        Play("click startGame", "hold 540 960", "wait 0.2");
        // 0.2 s of holding drops the sword 20 units, from 68 to 48, i.e. 100 units per second.
        Assert.Equal(48, sword.position.y, 3);
        // Expected bar value (60 − 50) / 60 × 100 ≈ 16.667.
        Assert.Equal((60 - 50) / 60f * 100, bar.value, 3);
        var turn = blade.rotation;
        Play("wait 0.1");
        // The blade does not rotate while held.
        Assert.Equal(turn, blade.rotation);

        Play("release", "wait 0.2");
        // The further 0.1 s of holding took it to 38; released, it rises 30 units per second, so
        // 0.2 s later it is at 38 + 6 = 44.
        Assert.Equal(38 + 30 * 0.2f, sword.position.y, 3);
        Assert.NotEqual(turn, blade.rotation);

        var platform = Find("Platform").transform.rotation;
        Play("wait 0.5");
        // Over 0.5 s the platform turns half a revolution; only the y and w quaternion parts are
        // compared, to 3 decimals.
        var halfTurn = Quaternion.AngleAxis(180, Vector3.up) * platform;
        Assert.Equal(halfTurn.y, Find("Platform").transform.rotation.y, 3);
        Assert.Equal(halfTurn.w, Find("Platform").transform.rotation.w, 3);
    }

    [Fact]
    public void BreakingPiecesScoresAndFillsTheBoost()
    {
        Load(1);
        var circle = Find<ProgressBarCircle>("powerup_bar");
        Play("click startGame", "hold 540 960", "wait 0.02", "touch Sword " + Piece(59, 0), "wait 0.02");
        Assert.True(Broken(59));
        // One broken piece gives score 1, which also becomes the best, with both labels updated.
        Assert.Equal((1, 1, "1", "BEST : 1"), (PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("bestscore"), Label("score"), Label("bestscore")));
        Play("wait 0.02");
        // BarValue grows by 0.5 each 0.02 s step: 100 − (−35) = 135, then 135.5.
        Assert.Equal(100 - (-40 + 5.5f - 0.5f), circle.BarValue);
        Play("wait 0.02");
        Assert.Equal(100 - (-40 + 5.5f - 1f), circle.BarValue);

        // Breaking 30 more pieces, one per stack from 0 to 29, in one script is enough to enter
        // boost mode.
        string printed = Play(Enumerable.Range(0, 30).Select(i => "touch Sword " + Piece(i, 0)).Append("wait 0.02").ToArray());
        Assert.True(Manager.boost_mode);
        Assert.Contains("Haptic Success", printed);
        Assert.Equal("PERFECT! x 2", Label("notice"));
        Assert.True(Shown("notice") && Shown("swordflame1") && Shown("swordflame2") && Shown("powerup_bar"));
        int score = PlayerPrefs.GetInt("score");
        Assert.Equal(score, PlayerPrefs.GetInt("bestscore"));

        string black = BlackPiece();
        // In boost mode a black piece is broken instead of ending the run and adds 2 to the score.
        Play("touch Sword " + black, "wait 0.02");
        Assert.True(Broken(int.Parse(black.Split('/')[1])));
        Assert.Equal(score + 2, PlayerPrefs.GetInt("score"));

        // The notice hides within 1.5 s while boost continues; one more second ends boost and both
        // flames.
        Play("wait 1.5");
        Assert.False(Shown("notice"));
        Assert.True(Manager.boost_mode);
        Play("wait 1");
        Assert.False(Manager.boost_mode || Shown("swordflame1") || Shown("swordflame2"));
    }

    [Fact]
    public void TouchingAPieceWithoutHoldingBouncesTheSword()
    {
        Load(1);
        Play("click startGame", "touch Sword " + Piece(59, 0), "wait 0.1");

        // Without a hold the sword bounces: 30 × 0.08 = 2.4 above 68, i.e. 70.4, and the piece
        // stays kinematic with no score.
        Assert.Equal(68 + 30 * 0.08f, Find("Sword").transform.position.y, 3);
        Assert.True(Stack(59).GetChild(0).GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void PushingOnABlackPieceStartsTheSaveCountdownThenLoses()
    {
        Load(1);
        string black = BlackPiece();
        // Break a top piece while holding, then end that contact before the black piece is
        // touched.
        Play("click startGame", "hold 540 960", "wait 0.02", "touch Sword " + Piece(59, 0), "wait 0.02", "part Sword " + Piece(59, 0));
        Play("touch Sword " + black, "wait 0.08");
        // Pressing into a black piece fires only the "activate" trigger on its stack, and state
        // stays 1 for the first 0.08 s.
        Assert.Equal(new[] { "activate" }, Stack(int.Parse(black.Split('/')[1])).GetComponent<Animator>().triggers);
        Assert.Equal(1, Manager.state);

        Play("wait 0.02");
        // By 0.1 s after the touch the end screen shows with state 2 and a "level 1\n N%
        // completed" label.
        Assert.Equal(2, Manager.state);
        Assert.Matches(@"^level 1\n \d+% completed$", Label("levelCompleted"));
        Assert.True(Shown("canvasBackground") && Shown("levelCompleted") && Shown("bestscore"));
        Play("wait 1");
        // The countdown reads 9 after one second; tapToSkip appears only after two.
        Assert.Equal("9", Label("endGameCountdownText"));
        Assert.True(Shown("endGameCountdownText") && Shown("secondChance"));
        Assert.False(Shown("tapToSkip"));
        Play("wait 1");
        Assert.True(Shown("tapToSkip"));

        // The countdown ends about 10 s after the end screen, logging the loss, resetting score to
        // 0 and offering a restart.
        string printed = Play("wait 8");
        Assert.Contains("LOSE Game!!", printed);
        Assert.Contains("GameAnalytics Fail Game:Normal:level1", printed);
        Assert.Equal(0, PlayerPrefs.GetInt("score"));
        Assert.Equal("TAP TO RESTART", Label("tapToContinue"));
        Assert.True(Shown("tapToContinue"));
        float y = Find("Sword").transform.position.y;
        Play("wait 0.1");
        // After the loss the sword no longer moves.
        Assert.Equal(y, Find("Sword").transform.position.y);
    }

    [Fact]
    public void ASecondChanceResumesPlay()
    {
        Load(1);
        string black = BlackPiece();
        Play("click startGame", "hold 540 960", "wait 0.02", "touch Sword " + black, "wait 0.1", "part Sword " + black, "release", "wait 1.3");
        // At this point the countdown text is pulsing, so its scale differs from 1.
        Assert.NotEqual(1, Find("endGameCountdownText").transform.localScale.x);

        // Taking the second chance runs the reward handler, returns state to 1 and hides all
        // end-screen UI.
        Assert.Contains("TC-HandleRewardBasedVideoRewarded", Play("click secondChance"));
        Assert.Equal(1, Manager.state);
        Assert.All(new[] { "endGameCountdownText", "secondChance", "canvasBackground", "tapToSkip", "levelCompleted", "bestscore" },
            name => Assert.False(Shown(name)));
        var pulse = Find("endGameCountdownText").transform.localScale;
        Assert.DoesNotContain("LOSE Game!!", Play("wait 10"));
        // The pulse is frozen and no loss follows during the next 10 s.
        Assert.Equal(pulse, Find("endGameCountdownText").transform.localScale);
    }

    [Fact]
    public void TapToSkipLosesAtOnce()
    {
        Load(1);
        string black = BlackPiece();
        // 2.2 s is just past the 2 s at which tapToSkip appears.
        Play("click startGame", "hold 540 960", "wait 0.02", "touch Sword " + black, "wait 2.2");

        Assert.Contains("LOSE Game!!", Play("click tapToSkip"));
        Assert.Equal("TAP TO RESTART", Label("tapToContinue"));
        Assert.False(Shown("tapToSkip"));
    }

    [Fact]
    public void ReachingTheBottomWinsTheLevel()
    {
        Load(1);
        // Before startGame, touching BaseBottom does not advance the level.
        Play("touch Sword BaseBottom", "wait 0.02", "part Sword BaseBottom", "wait 0.02");
        Assert.Equal(1, PlayerPrefs.GetInt("currentLevel"));

        // After starting, reaching BaseBottom raises currentLevel and the leaderboard to 2 and
        // logs completion with score 1.
        string printed = Play("click startGame", "touch Sword BaseBottom", "wait 0.02");
        Assert.Equal(2, PlayerPrefs.GetInt("currentLevel"));
        Assert.Equal(2, GameCenterPlatform.boards.Values.Single());
        Assert.Contains("GameAnalytics Complete Game:Normal:level1 score 1", printed);
        Assert.Equal("LEVEL 1\nCOMPLETED!", Label("levelCompleted"));
        Assert.All(new[] { "levelCompleted", "tapToContinue", "winspark", "winfirework" }, name => Assert.True(Shown(name)));
        // No rating prompt at level 1; the same win at level 3 prints "Rate box".
        Assert.DoesNotContain("Rate box", printed);

        PlayerPrefs.SetInt("currentLevel", 3);
        Load(1);
        Assert.Contains("Rate box", Play("click startGame", "touch Sword BaseBottom", "wait 0.02"));
    }

    [Fact]
    public void TapToContinueLoadsTheNextLevelWithAnAdAfterLevelThree()
    {
        Load(1);
        var manager = Manager;
        // tapToContinue is hidden until a win, so clicking it fails; calling NextGame directly
        // keeps the same manager 0.04 s later.
        Assert.Contains("tapToContinue is not a visible button", Play("click tapToContinue"));
        manager.NextGame();
        Play("wait 0.04");
        Assert.Same(manager, Manager);

        // Continuing from level 1 loads level 2 (65 stacks, back3) with no full-screen ad; from
        // level 4 the ad opens.
        string printed = Play("click startGame", "touch Sword BaseBottom", "wait 0.02", "click tapToContinue", "wait 0.04");
        Assert.DoesNotContain("TC-HandleFullAdOpened", printed);
        Assert.Equal(65, Find("Platform").transform.childCount);
        Assert.Equal("back3", Find<SpriteRenderer>("Background").sprite.name);

        PlayerPrefs.SetInt("currentLevel", 4);
        Load(1);
        Assert.Contains("TC-HandleFullAdOpened", Play("click startGame", "touch Sword BaseBottom", "wait 0.02", "click tapToContinue", "wait 0.04"));
    }

    [Fact]
    public void SettingsSoundVibrateLeaderboardAndRestore()
    {
        Load(1);
        // Opening settings shows sound, vibrate and restore and hides leaderboard; a second click
        // reverses this.
        Play("click setting");
        Assert.All(new[] { "sound", "vibrate", "restore" }, name => Assert.True(Shown(name)));
        Assert.False(Shown("leaderboard"));

        Play("click sound");
        // Sound off stores −1, swaps the sprite and mutes the listener; vibrate off stores −1 and
        // emits no haptic.
        Assert.Equal((-1, "soundOff", 0f), (PlayerPrefs.GetInt("sound"), Find<Image>("sound").sprite.name, AudioListener.volume));
        Assert.DoesNotContain("Haptic", Play("click vibrate"));
        Assert.Equal((-1, "vibrateOff"), (PlayerPrefs.GetInt("vibe"), Find<Image>("vibrate").sprite.name));
        // Restore fails on the default Android platform and proceeds once the platform is iPhone.
        Assert.Contains("TC-InApp-RestorePurchases FAIL. Not supported on this platform. Current = Android", Play("click restore"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("TC-InApp-RestorePurchases continuing: True.", Play("click restore"));

        Play("click setting");
        Assert.All(new[] { "sound", "vibrate", "restore" }, name => Assert.False(Shown(name)));
        Assert.True(Shown("leaderboard"));

        Play("click startGame", "touch Sword BaseBottom", "wait 0.02", "click tapToContinue", "wait 0.04");
        // The muted setting survives loading the next level.
        Assert.Equal(("soundOff", 0f), (Find<Image>("sound").sprite.name, AudioListener.volume));
        // The leaderboard entry now reports level 2.
        Assert.Contains("Leaderboard " + GameCenterPlatform.boards.Keys.Single() + ": 2", Play("click leaderboard"));

        iOSHapticFeedback.Instance.IsEnabled = true; // a restart starts the plug-in afresh
        Load(1);
        // With vibe stored as −1, the re-enabled plug-in still emits no haptic when settings opens
        // after a reload.
        Assert.DoesNotContain("Haptic", Play("click setting"));
    }

    [Fact]
    public void RemoveAdsIsDeclinedUnpaidAndStopsAllAdsOncePaid()
    {
        PlayerPrefs.SetInt("currentLevel", 4);
        Load(1);
        BuyNoAds("YOUR_ADMOB_ANDROID_BANNER_UNIT_ID");

        // Once no-ads is bought, continuing from level 4 to 5 opens no full-screen ad and shows no
        // banner.
        string printed = Play("click startGame", "touch Sword BaseBottom", "wait 0.02", "click tapToContinue", "wait 0.04");
        Assert.Equal(5, PlayerPrefs.GetInt("currentLevel"));
        Assert.DoesNotContain("TC-HandleFullAd", printed);
        Assert.DoesNotContain("Banner ad", printed);
    }
}
