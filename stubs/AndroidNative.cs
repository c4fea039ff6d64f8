// Stand-in for the Android native plugin: Google Play sign-in and achievements, Google Analytics,
// the share sheet and the rate dialog. No device or Google service is here; each call prints what
// the service would receive. Sign-in always succeeds; the rate dialog stays open until the host
// answers it.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    private static T current;

    public static T Instance
    {
        get
        {
            if (current == null) current = new GameObject(typeof(T).Name).AddComponent<T>();
            return current;
        }
    }

    public static T instance => Instance;
}

public class AndroidGoogleAnalytics : SA_Singleton<AndroidGoogleAnalytics>
{
    private bool tracking;
    private string trackerId;

    public void StartTracking() => tracking = true;

    public void SetTrackerID(string id) => trackerId = id;

    public void SendEvent(string category, string action, string label)
    {
        if (tracking) Console.WriteLine("Google Analytics (" + trackerId + "): " + category + " " + action + " " + label);
    }
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnectionResult
{
    public bool IsSuccess { get; internal set; }
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
    public static GPConnectionState State { get; private set; }

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        State = GPConnectionState.STATE_CONNECTED;
        // Connect reports success at once, inside the call itself; on a device the result arrives
        // later through this same event.
        ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
    }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    private readonly List<string> unlocked = new List<string>();

    public void UnlockAchievementById(string achievementId)
    {
        if (unlocked.Contains(achievementId)) return;
        unlocked.Add(achievementId);
        Console.WriteLine("Google Play: achievement unlocked " + achievementId);
    }

    public void ShowAchievementsUI() => Console.WriteLine("Google Play: achievements unlocked: " + string.Join(", ", unlocked));
}

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern) =>
        Console.WriteLine("Share (" + caption + ", image " + texture.width + "x" + texture.height + "): " + message.Replace("\n", " "));
}

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp
{
    public static AndroidRateUsPopUp Open { get; private set; }

    public event Action<AndroidDialogResult> ActionComplete;

    public static AndroidRateUsPopUp Create(string title, string message, string url)
    {
        Console.WriteLine("Rate dialog: " + title + " / " + message + " (" + url + ")");
        return Open = new AndroidRateUsPopUp();
    }

    /// <summary>The player's answer: the dialog closes and reports it.</summary>
    public void Answer(AndroidDialogResult result)
    {
        Open = null;
        ActionComplete?.Invoke(result);
    }
}
