using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms.GameCenter;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a first launch on a new device (no stored preferences, a store not yet
/// initialised), loads a scene through the start's builder and plays the start's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(output);
        PlayerPrefs.DeleteAll();
        foreach (var field in new[] { typeof(PurchaseManager), typeof(TPurchaseManager) }
                     .SelectMany(t => t.GetFields(BindingFlags.NonPublic | BindingFlags.Static)).Where(f => f.Name.StartsWith("m_Store")))
            field.SetValue(null, null);
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
        Store.approves = false;
        GameCenterPlatform.boards.Clear();
        iOSHapticFeedback.Instance.IsEnabled = true;
        Application.platform = RuntimePlatform.Android;
        Input.mouseDown = false;
        UnityEngine.Random.InitState(7);
        Scenes.Register();
    }

    /// <summary>Loads the scene (0 Runner, 1 Tower) and runs its first frame; returns what it printed.</summary>
    protected string Load(int buildIndex)
    {
        int start = output.GetStringBuilder().Length;
        Player.Load(buildIndex);
        Player.Frame();
        return output.ToString().Substring(start);
    }

    /// <summary>Plays the start's commands and returns what they printed.</summary>
    protected string Play(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var command in commands)
            Program.Run(command);
        return output.ToString().Substring(start);
    }

    protected static GameObject Find(string name) => Player.scene.First(o => o.name == name);
    protected static T Find<T>(string name) where T : Component => Find(name).GetComponent<T>();
    protected static bool Shown(string name) => Find(name).activeInHierarchy;

    /// <summary>
    /// Remove ads: the store declines unpaid and nothing changes; then, with the store set to
    /// approve, noads 1 is stored, the button hides and the banner goes.
    /// </summary>
    protected void BuyNoAds(string bannerId)
    {
        string printed = Play("click removeAds");
        Assert.Matches("TC-InApp-OnPurchaseFailed: FAIL\\. Product: '[^'\\n]+', Reason: PaymentDeclined", printed);
        Assert.DoesNotContain("hidden", printed);
        Assert.True(Shown("removeAds"));
        Assert.Equal(0, PlayerPrefs.GetInt("noads"));

        Store.approves = true;
        Assert.Contains("Banner ad " + bannerId + " hidden", Play("click removeAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("noads"));
        Assert.False(Shown("removeAds"));
    }

    public void Dispose() => Console.SetOut(console);
}
