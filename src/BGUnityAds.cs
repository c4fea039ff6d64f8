/*
 * Loads and plays Unity Ads rewarded videos through a persistent singleton and reports progress
 * through BGEventHandler. ShowRewardedVideo does nothing until an ad is ready, which
 * CacheRewardedVideo initializes and waits for before raising AD_SHOW.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class BGUnityAds : MonoBehaviour {

	private const string GAME_ID = "YOUR_GAME_ID";
	private ShowOptions showOptions;

    #region Singleton
    public static BGUnityAds Instance { get; private set; }

	void Awake()
	{
		if (Instance != null && Instance != this) 
		{
			Destroy(this.gameObject);
		} else 
		{
			Instance = this;
		}

		GameObject.DontDestroyOnLoad(this.gameObject);

		Init();
	}
    #endregion

    private void Init () 
    {
		showOptions = new ShowOptions();
		showOptions.resultCallback = HandleShowResult;
	}
	
	public void CacheRewardedVideo () 
	{
		if (Advertisement.isSupported) 
		{
			StartCoroutine (CacheRewardedVideoCoroutine());
		}
	}
	
	private IEnumerator CacheRewardedVideoCoroutine() 
	{
		Advertisement.Initialize (GAME_ID);

		// Polls readiness once per frame; the coroutine keeps running until an ad is ready, with
		// no timeout.
		while (!Advertisement.isReady(null)) 
		{
			yield return new WaitForEndOfFrame();
		}


        BGEventHandler.Instance.TriggerEvent (this, Event.AD_SHOW, null);
	}
	
	public void ShowRewardedVideo() 
	{
        if (Advertisement.IsReady()) 
        {
            Advertisement.Show(null, showOptions);
        }
    }
	
	private void HandleShowResult(ShowResult result)
	{
		// Only a finished video raises AD_COMPLETE; failed or skipped views raise nothing.
		switch (result)
		{
		case ShowResult.Finished:
			BGEventHandler.Instance.TriggerEvent (this, Event.AD_COMPLETE, null);
			break;
		case ShowResult.Failed:
			break;
		case ShowResult.Skipped:
			break;
		}
	}
}
