/*
 * Shows the play screen's state and turns its button presses into events. The Render, Show and
 * Hide methods only write the values they are given into texts, fill bars, animation speed and
 * active flags. The evolution, ad and restart buttons each raise one event (GREY, AD_CLICK and
 * RESTART) through BGEventHandler. The share button instead waits for the frame, captures the
 * screen and passes the picture on with the name last given to ShowShare.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Spine.Unity;

/// <summary>
/// The play screen. GameController hands it what to show; its buttons raise their events.
/// </summary>
public class GameView : MonoBehaviour
{
  public GameObject playScreen;
  public Transform characterParent;

  public Text scoreText;
  public Image scoreBar;

  public Text boostText;
  public Image boostBar;

  public Button adBoostButton;
  public Text adBoostText;
  public Image adBoostBar;

  public SkeletonAnimation dnaAnim;

  public Button evolutionButton;

  public GameObject comingSoon;
  public Button restartButton;

  public Button shareButton;

  private string shareName;

  void Awake()
  {
    // The lambdas read BGEventHandler.Instance only when a button is pressed, so the handler does
    // not have to exist yet when Awake runs.
    evolutionButton.onClick.AddListener(() => { BGEventHandler.Instance.TriggerEvent(this, Event.GREY, null); });
    adBoostButton.onClick.AddListener(() => { BGEventHandler.Instance.TriggerEvent(this, Event.AD_CLICK, null); });
    restartButton.onClick.AddListener(() => { BGEventHandler.Instance.TriggerEvent(this, Event.RESTART, null); });
    shareButton.onClick.AddListener(() => { StartCoroutine(ShareCoroutine()); });
  }

  public void Show()
  {
    playScreen.SetActive(true);
    evolutionButton.gameObject.SetActive(false);
  }

  public void Hide()
  {
    playScreen.SetActive(false);
  }

  public void RefreshCharacter(GameObject prefab)
  {
    // Every existing child is destroyed, so once the refresh takes effect only the new copy of the
    // prefab remains.
    for (int i = characterParent.childCount - 1; i >= 0; i--)
    {
      Destroy(characterParent.GetChild(i).gameObject);
    }

    var characterObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
    // The copy was made at world zero and is parented with false, so it keeps zero local values
    // and sits at the parent's origin.
    characterObj.transform.SetParent(characterParent, false);
  }

  public void ShakeCharacter()
  {
    // Each call snaps the scale to 0.9 and tweens it back to 1 over 0.1 seconds, so each tap
    // starts the shrink from 0.9 again.
    characterParent.localScale = new Vector3(0.9f, 0.9f, 1.0f);
    characterParent.DOScale(1.0f, 0.1f);
  }

  public void RenderScore(float score)
  {
    // Rounds up, so a score of 12.1 shows as 13 and 12.0 shows as 12.
    scoreText.text = ((int)Math.Ceiling(score)).ToString();
  }

  public void RenderScoreBar(float fill)
  {
    scoreBar.fillAmount = fill;
  }

  public void RenderBoost(int value, float fill)
  {
    // A boost of 3 shows as x3; the fill goes to the bar unchanged.
    boostText.text = "x" + value;
    boostBar.fillAmount = fill;
  }

  public void RenderBoostAd(int value)
  {
    adBoostText.text = "+" + value;
  }

  public void ShowAdBoost(int adBoost)
  {
    adBoostButton.gameObject.SetActive(true);
    RenderBoostAd(adBoost);
  }

  public void HideAdBoost()
  {
    adBoostButton.gameObject.SetActive(false);
  }

  public void RenderAdBoost(float fill)
  {
    adBoostBar.fillAmount = fill;
  }

  public void ChangeAnimationSpeedDNA(float speed)
  {
    dnaAnim.timeScale = speed;
  }

  public void RenderEvolution()
  {
    evolutionButton.gameObject.SetActive(true);
  }

  public void ShowComingSoon()
  {
    comingSoon.SetActive(true);
  }

  public void HideComingSoon()
  {
    comingSoon.SetActive(false);
  }

  public void ShowShare(string characterName)
  {
    // The name is kept until the share button is pressed; the coroutine then passes it on with the
    // screenshot.
    shareName = characterName;
    shareButton.gameObject.SetActive(true);
  }

  /// <summary>
  /// The screen can only be captured once the frame is drawn.
  /// </summary>
  IEnumerator ShareCoroutine()
  {
    yield return new WaitForEndOfFrame();

    BGPlayServices.Instance.ShareProgress(ScreenCapture.CaptureScreenshotAsTexture(), shareName);
  }
}
