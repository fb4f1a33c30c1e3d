// Stand-ins for the store plug-ins: GameAnalytics (GameAnalyticsSDK), the Facebook SDK
// (Facebook.Unity), the rate box (PaperPlaneTools), iOS haptic feedback and the progress circle.
// Each prints what it would send or show.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize() => Console.WriteLine("GameAnalytics initialised");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03) =>
            Console.WriteLine("GameAnalytics " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) =>
            Console.WriteLine("GameAnalytics " + progressionStatus + " " + progression01 + ":" + progression02 + ":" + progression03 + " score " + score);
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Completes at once and calls onInitComplete on the same stack, and onHideUnity is never
        /// called. The Facebook SDK finishes initialising later.
        /// </summary>
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            Console.WriteLine("Facebook initialised");
            onInitComplete();
        }

        public static void ActivateApp() => Console.WriteLine("Facebook app activated");
    }
}

namespace PaperPlaneTools
{
    public class RateBox
    {
        public static RateBox Instance { get; } = new RateBox();

        public void Show() => Console.WriteLine("Rate box: enjoying the game? Rate it!");
    }
}

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactHeavy, Success, Failure }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();
    public bool IsEnabled = true;

    public void Trigger(iOSFeedbackType feedbackType)
    {
        if (IsEnabled)
            Console.WriteLine("Haptic " + feedbackType);
    }
}

public class ProgressBarCircle : MonoBehaviour
{
    public float BarValue;
}
