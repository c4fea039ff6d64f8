/*
 * Wraps a Google Analytics tracker for Android in a persistent singleton that turns game moments
 * into category/action/label events. Awake registers the first instance, keeps its GameObject
 * across scene loads and calls Init, which starts tracking and sets the tracker ID. Each public
 * method makes exactly one SendEvent call. Level-based methods build the label by appending the
 * number to "LEVEL: ", and methods with no payload send the constant "1" as their label. The
 * public method names match BGGameAnalytics, so callers log the same moment to both.
 */
using UnityEngine;

public class BGAnalytics : MonoBehaviour
{
	
	#region Singleton
	/// <summary>
	/// Set by the first Awake to run; other code reaches the tracker only through this property.
	/// </summary>
	public static BGAnalytics Instance { get; private set; }
	
	void Awake()
	{
		// A second copy, for example from reloading the scene that contains this object, has its
		// GameObject destroyed while the registered instance stays.
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}
		
		GameObject.DontDestroyOnLoad(this.gameObject);
		
		Init();
	}
	#endregion

    private const string APP_ID = "YOUR_TRACKER_ID";

    private const string CATEGORY_PROGRESSION = "CATEGORY_PROGRESSION";
    private const string CATEGORY_BOOST = "CATEGORY_BOOST";
    private const string CATEGORY_OTHER = "CATEGORY_OTHER";

    private const string ACTION_START = "ACTION_START";
    private const string ACTION_END = "ACTION_END";

    private const string LOG_LEVEL = "LEVEL: ";
    private const string LOG_VALUE = "1";

    public const string EVENT_SELECT_ANIMAL = "EVENT_SELECT_ANIMAL";
    public const string EVENT_BOOST_CLICK = "EVENT_BOOST_CLICK:";

    public const string EVENT_ADS_SHOW = "EVENT_ADS_SHOW:";
    public const string EVENT_ADS_COMPLETE = "EVENT_ADS_COMPLETE:";
    public const string EVENT_ADS_CLICK = "EVENT_ADS_CLICK";

    public const string EVENT_TAP_COUNT = "EVENT_TAP_COUNT:";
    public const string EVENT_FINISH_GAME = "EVENT_FINISH_GAME";

    public const string EVENT_RATE_US = "EVENT_RATE_US:";

    public const string EVENT_SHARE = "EVENT_SHARE";

    public const string DATA_ANIMAL_NAME = "ANIMAL_NAME";
    public const string DATA_LEVEL = "LEVEL";
    public const string DATA_TAP_COUNT = "TAP_COUNT";
    public const string DATA_SPEND_TIME = "DATA_SPEND_TIME";
    public const string DATA_RESULT = "DATA_RESULT:";

    public const string RATE_US_RATED = "RATED";
    public const string RATE_US_REMIND = "REMIND";
    public const string RATE_US_DECLINED = "DECLINED";
    

    private void Init ()
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.StartTracking();
        SA_Singleton<AndroidGoogleAnalytics>.instance.SetTrackerID(APP_ID);
    }

    public void LevelStart (int level)
    {
        // Level 3 yields the label "LEVEL: 3" under the progression category with the start
        // action.
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_PROGRESSION, ACTION_START, LOG_LEVEL + level);
    }

    public void LevelEnd (int level)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_PROGRESSION, ACTION_END, LOG_LEVEL + level);
    }

    public void LogSelectAnimal (string animalName)
    {
        // Here the action slot carries the event name, and the label is the raw animal name.
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_PROGRESSION, EVENT_SELECT_ANIMAL, animalName); 
    }

    public void LogBoostClick (int level)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_BOOST, EVENT_BOOST_CLICK, LOG_LEVEL + level);
    }

    public void LogAdsShow (int level)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_BOOST, EVENT_ADS_SHOW, LOG_LEVEL + level);
    }

    public void LogAdsComplete (int level)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_BOOST, EVENT_ADS_COMPLETE, LOG_LEVEL + level);
    }

    public void LogAdsClick ()
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_BOOST, EVENT_ADS_CLICK, LOG_VALUE);
    }

    public void LogTapCount (float tapCount)
    {
        // The float is appended with default formatting, so 42 taps gives the label
        // "DATA_RESULT:42".
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_PROGRESSION, EVENT_TAP_COUNT, DATA_RESULT + tapCount);
    }

    public void LogFinishGame (float spendTime)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_PROGRESSION, EVENT_FINISH_GAME, DATA_RESULT + spendTime);
    }

    /// <summary>
    /// Expects one of the RATE_US_ constants, which BGPlayServices passes after the rating popup
    /// closes.
    /// </summary>
    public void LogRateUs (string result)
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_OTHER, EVENT_RATE_US, result);
    }

    public void LogShare ()
    {
        SA_Singleton<AndroidGoogleAnalytics>.Instance.SendEvent(CATEGORY_OTHER, EVENT_SHARE, LOG_VALUE);
    }
	

}
