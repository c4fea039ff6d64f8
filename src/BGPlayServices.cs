/*
 * Connects to Google Play Games on startup and exposes achievement unlocking, the achievements UI,
 * sharing and a rate-us popup through a persistent singleton. Awake returns right after destroying
 * a duplicate, so only the registered instance subscribes to the connection result and calls
 * Connect. Achievement calls check the static connection state each time and do nothing unless it
 * is connected. Share and rating outcomes are logged to both BGGameAnalytics and BGAnalytics, and
 * a RATED answer also raises an event through BGEventHandler.
 */
using UnityEngine;

public class BGPlayServices : MonoBehaviour {

    #region Singleton
	public static BGPlayServices Instance { get; private set; }
	
	void Awake()
	{
		if (Instance != null && Instance != this) 
        {
			Destroy(this.gameObject);
			// Returning here keeps a duplicate from subscribing a second handler to the static
			// connection event and connecting again.
			return;
		} else 
        {
			Instance = this;
		}
		
		GameObject.DontDestroyOnLoad(this.gameObject);
		
		Init();
	}
	#endregion
	
	private void Init() 
    {
        // The handler is attached before Connect, so the result reaches it however soon Connect
        // reports back.
        GooglePlayConnection.ActionConnectionResultReceived += OnActionConnectionResultReceived;
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
    }

    private void OnActionConnectionResultReceived(GooglePlayConnectionResult result) 
    {
        if(result.IsSuccess) 
        {
            
        }
    } 	

    /// <summary>
    /// Achievement IDs used by UnlockAchievementByLevel, where level n maps to the constant
    /// numbered n+1.
    /// </summary>
    public const string achievement_01 = "ACHIEVEMENT_ID_01";
    public const string achievement_02 = "ACHIEVEMENT_ID_02";
    public const string achievement_03 = "ACHIEVEMENT_ID_03";
    public const string achievement_04 = "ACHIEVEMENT_ID_04";
    public const string achievement_05 = "ACHIEVEMENT_ID_05";
    public const string achievement_06 = "ACHIEVEMENT_ID_06";
    public const string achievement_07 = "ACHIEVEMENT_ID_07";
    public const string achievement_08 = "ACHIEVEMENT_ID_08";
    public const string achievement_09 = "ACHIEVEMENT_ID_09";
    public const string achievement_10 = "ACHIEVEMENT_ID_10";
    public const string achievement_11 = "ACHIEVEMENT_ID_11";
    public const string achievement_12 = "ACHIEVEMENT_ID_12";
    public const string achievement_13 = "ACHIEVEMENT_ID_13";
    public const string achievement_14 = "ACHIEVEMENT_ID_14";
    public const string achievement_15 = "ACHIEVEMENT_ID_15";

	/// <summary>
	/// Opens the Android share sheet with the picture and a text naming the character, then logs
	/// one share to each analytics service.
	/// </summary>
	public void ShareProgress (Texture2D picture, string characterName)
	{
		AndroidSocialGate.StartShareIntent("Tap Evolution Share", "I passed the level and discovered new species " + characterName + "\nhttp://share.example/tapevolution\n #tapevolution #evolutionrocks" ,picture, "");
        BGGameAnalytics.Instance.LogShare();
        BGAnalytics.Instance.LogShare();
	}
	
    private const string rateUsUrl = "market://details?id=kz.obvitra.games.tapevolution";

    private const string shareLink = "http://share.example/tapevolution";

    public void RateUs() 
    {
        // The popup links to the store page held in rateUsUrl; its answer arrives later through
        // ActionComplete.
        AndroidRateUsPopUp rateUsPopUp = AndroidRateUsPopUp.Create("Need a boost?", "Rate us", rateUsUrl);
        rateUsPopUp.ActionComplete += onRatePopUpClose;
    }

    /// <summary>
    /// Maps the popup answer to a log entry in both analytics services; answers not listed here
    /// fall through with no effect.
    /// </summary>
    private void onRatePopUpClose(AndroidDialogResult result) 
    {
        switch(result) 
        {
            case AndroidDialogResult.RATED:
                // RATED raises AD_COMPLETE, the same event BGUnityAds raises when a rewarded video
                // finishes, so listeners of that event respond to a rating as they do to a watched
                // video.
                BGEventHandler.Instance.TriggerEvent(this, Event.AD_COMPLETE, null);
                BGGameAnalytics.Instance.LogRateUs(BGGameAnalytics.RATE_US_RATED);
                BGAnalytics.Instance.LogRateUs(BGAnalytics.RATE_US_RATED);
                break;
            case AndroidDialogResult.REMIND:
                BGGameAnalytics.Instance.LogRateUs(BGGameAnalytics.RATE_US_REMIND);
                BGAnalytics.Instance.LogRateUs(BGAnalytics.RATE_US_REMIND);
                break;
            case AndroidDialogResult.DECLINED:
                BGGameAnalytics.Instance.LogRateUs(BGGameAnalytics.RATE_US_DECLINED);
                BGAnalytics.Instance.LogRateUs(BGAnalytics.RATE_US_DECLINED);
                break;
        }
    }
	
	public void UnlockAchievementById(string id_achievement) 
	{	
        // When not connected the unlock is dropped, not queued, so a call made before the
        // connection succeeds has no effect.
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
		{
			SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(id_achievement);
		} 
	}

    public void UnlockAchievementByLevel (int level)
    {
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
		{
            // Level 0 unlocks achievement_01 and level 14 unlocks achievement_15; negative levels
            // or levels above 14 unlock nothing.
            switch (level)
            {
                case 0:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_01);
                    break;
            
                case 1:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_02);
                    break;

                case 2:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_03);
                    break;

                case 3:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_04);
                    break;

                case 4:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_05);
                    break;

                case 5:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_06);
                    break;

                case 6:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_07);
                    break;

                case 7:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_08);
                    break;

                case 8:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_09);
                    break;

                case 9:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_10);
                    break;

                case 10:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_11);
                    break;

                case 11:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_12);
                    break;

                case 12:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_13);
                    break;

                case 13:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_14);
                    break;

                case 14:
                    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(achievement_15);
                    break;

                default:
                    break;
            }
		} 
    }
	
	public void ShowAchievements() 
	{
        // Same connection gate as the unlock methods: the UI simply does not open while
        // disconnected.
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) 
		{
			SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}
	}

    private void Start () {
	    
    }
}
