/*
 * Shows a message for two seconds. ShowText sets the text, shows it and restarts the countdown,
 * and Update subtracts each frame's time until the countdown reaches zero and then hides the text.
 * A second message that arrives while one is on show replaces it and gets a fresh two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour {

    private const float showDuration = 2.0f;

    public Text text;

    private float duration;

    #region Singleton
	public static Toast Instance { get; private set; }
	
	void Awake()
	{
		if (Instance != null && Instance != this) {
			Destroy(this.gameObject);
		} else {
			Instance = this;
		}

		GameObject.DontDestroyOnLoad(this.gameObject);

		text.gameObject.SetActive(false);
	}
    #endregion

    void Update ()
    {
        if (duration > 0.0f)
        {
            duration -= Time.deltaTime;

            if (duration <= 0.0f)
            {
                text.gameObject.SetActive(false);
            }
        }
    }

    public void ShowText (string message)
    {
        text.text = message;
        text.gameObject.SetActive(true);

        duration = showDuration;
    }
}
