/*
 * Forwards the same game moments as BGAnalytics to the GameAnalytics SDK, from a singleton that
 * survives scene loads. Level start and end become progression events with Start and Complete
 * status and a "LEVEL: n" identifier. Every other method sends a design event. Some append the
 * detail to the event ID and send a value of 1; others keep a fixed ID and send the measured
 * number as the value. Unlike BGAnalytics, Awake makes no setup call here.
 */
using UnityEngine;

public class BGGameAnalytics : MonoBehaviour {

    private const string LOG_LEVEL = "LEVEL: ";

    public const string EVENT_SELECT_ANIMAL = "EVENT_SELECT_ANIMAL:";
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
    public const string DATA_RESULT = "DATA_RESULT";

    public const string RATE_US_RATED = "RATED";
    public const string RATE_US_REMIND = "REMIND";
    public const string RATE_US_DECLINED = "DECLINED";


    #region Singleton
	public static BGGameAnalytics Instance { get; private set; }
	
	void Awake()
	{
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}
		
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
    #endregion

    void Start () 
    {

    }

    public void LevelStart (int level)
    {
        // Level 3 gives the progression ID "LEVEL: 3". LevelEnd sends the same ID with Complete,
        // so the two events pair up.
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, LOG_LEVEL + level);
    }

    public void LevelEnd (int level)
    {
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, LOG_LEVEL + level);
    }

    public void LogSelectAnimal (string animalName)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_SELECT_ANIMAL + animalName, 1);
    }

    public void LogBoostClick (int level)
    {
        // The level becomes part of the ID, e.g. level 4 gives "EVENT_BOOST_CLICK:4", so each
        // level is counted separately with value 1.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_BOOST_CLICK + level , 1);
    }

    public void LogAdsShow (int level)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_ADS_SHOW + level , 1);
    }

    public void LogAdsComplete (int level)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_ADS_COMPLETE + level , 1);
    }

    public void LogAdsClick ()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_ADS_CLICK , 1);
    }

    public void LogTapCount (float tapCount)
    {
        // Here the ID stays fixed and the tap count travels as the event value.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_TAP_COUNT , tapCount);
    }

    public void LogFinishGame (float spendTime)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_FINISH_GAME , spendTime);
    }

    public void LogRateUs (string result)
    {
        // A result of RATED gives the ID "EVENT_RATE_US:RATED".
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_RATE_US + result , 1);
    }

    public void LogShare ()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(EVENT_SHARE , 1);
    }


}
