/*
 * Runs a tap game in which each character has a score that counts down as the player taps; once it
 * drops below zero, except on the last level, an evolution to the next character begins. Taps,
 * path choice, restarts and ad results arrive as events through OnEvent, which changes level,
 * score, boost and ad state. Update reads that state every frame, checks for evolution, drains
 * score through HandleBoost or HandleAdBoost and pushes the results to the view. A score of -1
 * acts as a marker telling InitCharacter to load the character's full score. Level, path, score
 * and total play time are read from PlayerPrefs in Awake and on resume, and written on pause and
 * quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Spine.Unity;

public class GameController : MonoBehaviour, IBGEventListener
{
  /// <summary>
  /// Length in seconds of one ad boost, and the divisor that turns adDuration into the fraction
  /// passed to RenderAdBoost.
  /// </summary>
  const float adDurationConst = 10.0f;

  public GameView gameView;

  public Transform dnaParent;
  public Camera mainCamera;
  public GameObject dnaBone;

  public SkeletonAnimation smokeAnim;

  /// <summary>
  /// Character index; together with levelPath it decides which character InitCharacter loads.
  /// </summary>
  private int level;
  /// <summary>
  /// Stays 0 until PLAY supplies a path; 1 to 3 pick a branch from level 6 on.
  /// </summary>
  private int levelPath;
  /// <summary>
  /// Points left before evolution, counting down from character.score; below zero the goal is
  /// passed, and -1 also marks that InitCharacter should take the full score.
  /// </summary>
  private float score;

  /// <summary>
  /// Seconds left of the 0.5 s window after a tap, during which boost bands above the first also
  /// drain score each frame.
  /// </summary>
  private float clickTime;
  /// <summary>
  /// Boost meter whose whole part picks the band (0.1 up to 1 is band 1, 1 up to 2 is band 2, and
  /// so on); taps raise it and each frame lowers it by 0.015.
  /// </summary>
  private float boostAmount;
  private int boostValue;
  /// <summary>
  /// Points removed per tap: 1 normally, character.adBoost while an ad boost runs; Update sets it
  /// every frame.
  /// </summary>
  private int clickForce;

  private Character character;
  /// <summary>
  /// Set by CheckScore once score passes zero; while set, taps, boosts and ads are ignored until
  /// PLAY clears it.
  /// </summary>
  private bool evolution;

  /// <summary>
  /// Seconds left of the ad boost: above 0 it is running, below 0 it has just expired and is
  /// cleaned up next frame, 0 means idle.
  /// </summary>
  private float adDuration;

  private bool nextAd;
  /// <summary>
  /// When this counts down to zero with nextAd set, Update caches one rewarded video and clears
  /// nextAd.
  /// </summary>
  private float nextAdTime;

  /// <summary>
  /// Seconds during which a second Escape press quits.
  /// </summary>
  private float exitDuration;

  /// <summary>
  /// Taps since launch or since the last resume, sent to analytics on pause and quit.
  /// </summary>
  private int tapCount;
  /// <summary>
  /// Saved play time, offset on resume by realtimeSinceStartup so that adding realtimeSinceStartup
  /// gives the total.
  /// </summary>
  private float playedTime;

  void Awake()
  {
    level = PlayerPrefs.GetInt("PLAYER_PREFS_LEVEL", 0);
    levelPath = PlayerPrefs.GetInt("PLAYER_PREFS_LEVEL_PATH", 0);
    // The -1 default lets a first run take the character's full score in InitCharacter.
    score = PlayerPrefs.GetFloat("PLAYER_PREFS_SCORE", -1.0f);
    playedTime = PlayerPrefs.GetFloat("PLAYER_PREFS_PLAYED_TIME", 0);
  }

  void Start()
  {
    DOTween.Init(true, true, LogBehaviour.ErrorsOnly);

    BGEventHandler.Instance.Subscribe(this, Event.EVOLUTION_END);
    BGEventHandler.Instance.Subscribe(this, Event.PLAY);
    BGEventHandler.Instance.Subscribe(this, Event.CLICK);
    BGEventHandler.Instance.Subscribe(this, Event.GREY);
    BGEventHandler.Instance.Subscribe(this, Event.AD_CLICK);
    BGEventHandler.Instance.Subscribe(this, Event.RESTART);
    BGEventHandler.Instance.Subscribe(this, Event.AD_SHOW);
    BGEventHandler.Instance.Subscribe(this, Event.AD_COMPLETE);

    // Must run before Update, which reads character every frame.
    InitCharacter();

    evolution = false;

    smokeAnim.gameObject.SetActive(false);

    clickForce = 1;
    boostAmount = 0.1f;
    boostValue = 1;

    adDuration = 0.0f;

    exitDuration = 0.0f;

    nextAdTime = 0.0f;
    nextAd = true;

    tapCount = 0;

    BGUnityAds.Instance.CacheRewardedVideo();

    gameView.HideAdBoost();
  }

  void Update()
  {
    // Runs first so the evolution flag is set before the boost handlers, which do nothing while it
    // is set.
    CheckScore();

    // For example, adDuration 0.01 with deltaTime 0.016 becomes -0.006, so the next frame takes
    // the cleanup branch below.
    if (adDuration > 0.0f)
    {
      adDuration -= Time.deltaTime;
      // Reset every frame so taps during the ad remove adBoost points instead of 1.
      clickForce = character.adBoost;

      HandleAdBoost();
    }
    else if (adDuration < 0.0f)
    {
      boostAmount = 0.1f;
      adDuration = 0.0f;

      gameView.HideAdBoost();

      // Schedules the next rewarded video cache after the boost ends.
      AdBoostNext();
    }
    else
    {
      clickForce = 1;

      HandleBoost();
    }

    // The first press shows a toast and opens a 2-second window; a second press inside that window
    // quits.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if (exitDuration <= 0f)
      {
        Toast.Instance.ShowText("Press once again to exit");
        exitDuration = 2.0f;
      }
      else
      {
        Application.Quit();
      }
    }

    if (exitDuration > 0.0f)
    {
      exitDuration -= Time.deltaTime;
    }

    // Caches at most one video per countdown, because nextAd is cleared until AdBoostNext or PLAY
    // sets it again.
    if (nextAdTime > 0.0f)
    {
      nextAdTime -= Time.deltaTime;
    }
    else if (nextAd == true)
    {
      nextAd = false;

      BGUnityAds.Instance.CacheRewardedVideo();
    }
  }

  /// <summary>
  /// Levels below 6 map straight to character indices. From level 6 on, levelPath picks one of
  /// three branches by offsetting the index by 0, 4 or 8, so level 6 on path 3 loads character 14.
  /// A levelPath of 0 (no branch picked yet) loads the level's own character without unlocking
  /// its achievement. If levelPath is anything other than 0 to 3, character is left unchanged.
  /// </summary>
  void InitCharacter()
  {
    GameObject characterObj;

    if (level < 6)
    {
      character = CharacterManager.Instance.GetCharacter(level);
      characterObj = ResourceManager.Instance.GetPrefab(character.prefab);

      gameView.RefreshCharacter(characterObj);

      BGPlayServices.Instance.UnlockAchievementByLevel(level);
    }
    else
    {
      switch (levelPath)
      {
        case 0:
          character = CharacterManager.Instance.GetCharacter(level);
          characterObj = ResourceManager.Instance.GetPrefab(character.prefab);

          gameView.RefreshCharacter(characterObj);
          break;
        case 1:
          character = CharacterManager.Instance.GetCharacter(level);
          characterObj = ResourceManager.Instance.GetPrefab(character.prefab);

          gameView.RefreshCharacter(characterObj);

          BGPlayServices.Instance.UnlockAchievementByLevel(level);
          break;
        case 2:
          character = CharacterManager.Instance.GetCharacter(level + 4);
          characterObj = ResourceManager.Instance.GetPrefab(character.prefab);

          gameView.RefreshCharacter(characterObj);

          BGPlayServices.Instance.UnlockAchievementByLevel(level + 4);
          break;
        case 3:
          character = CharacterManager.Instance.GetCharacter(level + 8);
          characterObj = ResourceManager.Instance.GetPrefab(character.prefab);

          gameView.RefreshCharacter(characterObj);

          BGPlayServices.Instance.UnlockAchievementByLevel(level + 8);
          break;
      }
    }

    // The -1 marker, from first run, restart, PLAY with a path or CheckLevel, becomes the loaded
    // character's full score.
    if (score < 0.0f)
    {
      score = character.score;
    }

    // The last level has no further character, so the view announces more to come.
    if (level == CharacterManager.Instance.GetLevelsCount() - 1)
    {
      gameView.ShowComingSoon();
    }
  }

  /// <summary>
  /// Ignored during evolution.
  /// </summary>
  void AdBoost()
  {
    if (evolution == false)
    {
      BGUnityAds.Instance.ShowRewardedVideo();
    }
  }

  void AdBoostNext()
  {
    if (evolution == false)
    {
      nextAd = true;
      // Random.Range with int arguments excludes the upper bound, so the wait is a whole number of
      // seconds from 30 to 119.
      nextAdTime = UnityEngine.Random.Range(30, 120);
    }
  }

  /// <summary>
  /// Below the last level, a negative score starts evolution once, guarded by the flag; on the last
  /// level the score refills so play continues without evolving.
  /// </summary>
  void CheckScore()
  {
    if (score < 0.0f)
    {
      if (level < CharacterManager.Instance.GetLevelsCount() - 1)
      {
        if (evolution == false)
        {
          gameView.RenderEvolution();

          evolution = true;
        }
      }
      else
      {
        score = character.score;
      }
    }
  }

  /// <summary>
  /// Runs on GREY while evolution is set. It advances level and then reloads the character through
  /// InitCharacter, which applies the path offset again for levels of 6 and above. Setting score
  /// to -1 first makes InitCharacter take the full score of the character it loads.
  /// </summary>
  void CheckLevel()
  {
    // Plays the smoke animation once, without looping.
    smokeAnim.gameObject.SetActive(true);
    smokeAnim.state.SetAnimation(0, "animation_smoke_1_idle2",
                                 false);

    level++;

    // The new character starts with the boost meter back at its floor.
    boostAmount = 0.1f;

    character = CharacterManager.Instance.GetCharacter(level);
    score = -1.0f;

    InitCharacter();

    // The data carries the new level and path; this controller also subscribes, so its OnEvent
    // hides the view and logs level - 1, the level just finished.
    EvolutionData data = new EvolutionData();
    data.level = level;
    data.levelPath = levelPath;

    BGEventHandler.Instance.TriggerEvent(this, Event.EVOLUTION_END, data);
  }

  /// <summary>
  /// Each frame outside evolution, decays the boost meter, picks its band and renders score,
  /// progress and boost; score drains passively only inside the tap window.
  /// </summary>
  void HandleBoost()
  {
    if (evolution == false)
    {
      // Only inside the 0.5 s tap window do bands 2 and up subtract a per-frame amount from score.
      if (clickTime > 0.0f)
      {
        clickTime -= Time.deltaTime;

        // Progress toward evolution, e.g. character.score 100 and score 25 give 0.75.
        float scorePercent = 1.0f - (score / character.score);

        gameView.RenderScore(score);
        gameView.RenderScoreBar(scorePercent);

        // Below 0.1 no band matches, so the meter stops decaying at its floor and no boost is
        // rendered that frame; e.g. 0.1 drops once to 0.085 and stays there.
        if (boostAmount >= 0.1f && boostAmount < 1.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 1;

          gameView.ChangeAnimationSpeedDNA(1.0f);
          gameView.RenderBoost(boostValue, boostAmount);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 1.0f && boostAmount < 2.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 2;

          score -= 0.05f;

          gameView.ChangeAnimationSpeedDNA(2.0f);
          // Passes the part of the meter inside the current band, e.g. 1.4 shows as 0.4 of band 2.
          gameView.RenderBoost(boostValue, boostAmount - 1.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 2.0f && boostAmount < 3.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 3;

          score -= 0.1f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 2.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 3.0f && boostAmount < 4.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 4;

          score -= 0.15f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 3.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 5.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 5;

          score -= 0.2f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 4.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
      }
      else
      {
        // Outside the window the same bands apply, but only the meter decays; score is untouched.
        clickTime = 0.0f;

        float scorePercent = 1.0f - (score / character.score);

        gameView.RenderScore(score);
        gameView.RenderScoreBar(scorePercent);

        if (boostAmount >= 0.1f && boostAmount < 1.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 1;

          gameView.ChangeAnimationSpeedDNA(1.0f);
          gameView.RenderBoost(boostValue, boostAmount);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 1.0f && boostAmount < 2.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 2;

          gameView.ChangeAnimationSpeedDNA(2.0f);
          gameView.RenderBoost(boostValue, boostAmount - 1.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 2.0f && boostAmount < 3.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 3;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 2.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 3.0f && boostAmount < 4.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 4;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 3.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 5.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 5;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 4.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
      }
    }
    else
    {
      clickTime = 0.0f;
    }
  }

  /// <summary>
  /// Mirrors HandleBoost while an ad boost runs, and also renders the remaining ad time.
  /// </summary>
  void HandleAdBoost()
  {
    if (evolution == false)
    {
      if (clickTime > 0.0f)
      {
        clickTime -= Time.deltaTime;

        float scorePercent = 1.0f - (score / character.score);
        // Remaining ad time as a fraction, e.g. 4 seconds left of 10 gives 0.4.
        float adBoostPercent = adDuration / adDurationConst;

        gameView.RenderScore(score);
        gameView.RenderScoreBar(scorePercent);
        gameView.RenderAdBoost(adBoostPercent);

        if (boostAmount >= 0.1f && boostAmount < 1.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 1;

          // In bands 1 and 2 the passive drain is scaled by clickForce; from band 3 on it uses
          // fixed amounts.
          score -= 0.001f * clickForce;

          gameView.ChangeAnimationSpeedDNA(1.0f);
          gameView.RenderBoost(boostValue, boostAmount);
          // Update has just set clickForce to character.adBoost, so this matches the
          // character.adBoost form used in the higher bands.
          gameView.RenderBoostAd(boostValue * clickForce);
        }
        else if (boostAmount >= 1.0f && boostAmount < 2.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 2;

          score -= 0.05f * clickForce;

          gameView.ChangeAnimationSpeedDNA(2.0f);
          gameView.RenderBoost(boostValue, boostAmount - 1.0f);
          gameView.RenderBoostAd(boostValue * clickForce);
        }
        else if (boostAmount >= 2.0f && boostAmount < 3.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 3;

          score -= 0.1f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 2.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 3.0f && boostAmount < 4.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 4;

          score -= 0.15f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 3.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 5.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 5;

          score -= 0.2f;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 4.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
      }
      else
      {
        clickTime = 0.0f;

        float scorePercent = 1.0f - (score / character.score);
        float adBoostPercent = adDuration / adDurationConst;

        gameView.RenderScore(score);
        gameView.RenderScoreBar(scorePercent);
        gameView.RenderAdBoost(adBoostPercent);

        if (boostAmount >= 0.1f && boostAmount < 1.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 1;

          gameView.ChangeAnimationSpeedDNA(1.0f);
          gameView.RenderBoost(boostValue, boostAmount);
          gameView.RenderBoostAd(boostValue * clickForce);
        }
        else if (boostAmount >= 1.0f && boostAmount < 2.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 2;

          gameView.ChangeAnimationSpeedDNA(2.0f);
          gameView.RenderBoost(boostValue, boostAmount - 1.0f);
          gameView.RenderBoostAd(boostValue * clickForce);
        }
        else if (boostAmount >= 2.0f && boostAmount < 3.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 3;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 2.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 3.0f && boostAmount < 4.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 4;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 3.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
        else if (boostAmount >= 5.0f)
        {
          boostAmount -= 0.015f;
          boostValue = 5;

          gameView.ChangeAnimationSpeedDNA(4.0f);
          gameView.RenderBoost(boostValue, boostAmount - 4.0f);
          gameView.RenderBoostAd(boostValue * character.adBoost);
        }
      }
    }
    else
    {
      clickTime = 0.0f;
    }
  }

  /// <summary>
  /// Takes clickForce points off the score, opens the 0.5 s tap window and raises the boost meter,
  /// unless evolution is in progress.
  /// </summary>
  void ComputeClick()
  {
    if (evolution == false)
    {
      score -= clickForce;
      clickTime = 0.5f;

      // Each band adds less: 0.2, then 0.15, then 0.125; from the 0.085 floor, five quick taps
      // reach 1.085 and band 2. The last step only adds below 3.2, so taps alone take the meter to
      // at most about 3.325.
      if (boostAmount < 1.0f)
      {
        boostAmount += 0.2f;
      }
      else if (boostAmount >= 1.0f && boostAmount < 2.0f)
      {
        boostAmount += 0.15f;
      }
      else if (boostAmount >= 2.0f && boostAmount < 3.2f)
      {
        boostAmount += 0.125f;
      }

      gameView.ShakeCharacter();

      // Counted only for taps that reached the score.
      tapCount++;
    }
  }

  void DestroyDna(GameObject dnaTemp)
  {
    Destroy(dnaTemp);
  }

  /// <summary>
  /// Spawns a DNA piece where the player tapped, spins and drops it toward the bottom over one
  /// second, then destroys it.
  /// </summary>
  IEnumerator SpawnDnaCoroutine(Vector3 dnaPos)
  {
    yield return new WaitForEndOfFrame();

    var dnaTemp = Instantiate(dnaBone, dnaPos, Quaternion.identity);
    // Passing false keeps the local values, so dnaPos becomes a position relative to dnaParent.
    dnaTemp.transform.SetParent(dnaParent, false);

    // A random x between -2.5 and 2.5 at y -3.5 gives each piece its own fall target.
    var movePos = new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), -3.5f, 0);
    var rotatePos = new Vector3(0, 0, UnityEngine.Random.Range(-720.0f, 720.0f));

    // FastBeyond360 lets the spin exceed a full turn, up to two turns either way.
    dnaTemp.transform.DORotate(rotatePos, 1.0f, RotateMode.FastBeyond360);
    dnaTemp.transform.DOMove(movePos, 1.0f).OnComplete(() =>
    {
      DestroyDna(dnaTemp);
    });
  }

  public void OnEvent(BGEvent e)
  {
    if (e.id == Event.EVOLUTION_END)
    {
      gameView.Hide();

      // level has already been advanced by CheckLevel, so level - 1 is the level that ended.
      BGGameAnalytics.Instance.LevelEnd(level - 1);
      BGAnalytics.Instance.LevelEnd(level - 1);
    }
    else if (e.id == Event.PLAY)
    {
      if (e.data != null)
      {
        // A path of 0 leaves the saved levelPath unchanged, so PLAY can resume without choosing a
        // path again. A chosen path starts its character at its own full score.
        int path = (int)e.data;

        if (path != 0)
        {
          levelPath = path;
          score = -1.0f;
        }
      }

      // Clears the evolution lock and puts the boost meter back at its floor for the new round.
      evolution = false;
      boostAmount = 0.1f;

      gameView.Show();

      InitCharacter();

      // Together with the direct cache below, resets the ad cache cycle so Update caches again on
      // its next frame.
      nextAdTime = 0.0f;
      nextAd = true;

      BGUnityAds.Instance.CacheRewardedVideo();

      gameView.HideAdBoost();

      // From level 6 on, each PLAY asks the player to rate.
      if (level >= 6)
      {
        BGPlayServices.Instance.RateUs();
      }

      gameView.ShowShare(character.name);

      BGGameAnalytics.Instance.LevelStart(level);
      BGAnalytics.Instance.LevelStart(level);

      // Level 6 is the first level where the path picks the character, so its name records the
      // player's choice.
      if (level == 6)
      {
        string animalName = character.name;

        BGGameAnalytics.Instance.LogSelectAnimal(animalName);
        BGAnalytics.Instance.LogSelectAnimal(animalName);
      }

      if (level == CharacterManager.Instance.GetLevelsCount() - 1)
      {
        // playedTime plus realtimeSinceStartup gives total play time with paused intervals left
        // out.
        BGGameAnalytics.Instance.LogFinishGame(
          playedTime + Time.realtimeSinceStartup);
        BGAnalytics.Instance.LogFinishGame(
          playedTime + Time.realtimeSinceStartup);
      }
    }
    else if (e.id == Event.CLICK)
    {
      if (e.data != null)
      {
        // The payload is a screen position; z is forced to 0 so the piece sits on the game's
        // plane.
        var clickPos = (Vector2)e.data;
        var dnaPos = mainCamera.ScreenToWorldPoint(clickPos);
        dnaPos.z = 0;

        StartCoroutine(SpawnDnaCoroutine(dnaPos));
      }

      // Runs whether or not a position came with the event.
      ComputeClick();
    }
    else if (e.id == Event.GREY)
    {
      // During evolution this advances to the next level; otherwise it counts as a tap without a
      // DNA piece.
      if (evolution == true)
      {
        CheckLevel();
      }
      else
      {
        ComputeClick();
      }
    }
    else if (e.id == Event.AD_CLICK)
    {
      // A new ad is offered only when no boost is running or waiting for cleanup.
      if (adDuration == 0.0f)
      {
        AdBoost();

        BGGameAnalytics.Instance.LogBoostClick(level);
        BGAnalytics.Instance.LogBoostClick(level);
      }
    }
    else if (e.id == Event.RESTART)
    {
      // Back to level 0 with no path, and the -1 marker gives the first character its full score.
      level = 0;
      levelPath = 0;
      score = -1f;

      InitCharacter();

      gameView.HideComingSoon();
    }
    else if (e.id == Event.AD_SHOW)
    {
      gameView.ShowAdBoost(character.adBoost);

      BGGameAnalytics.Instance.LogAdsShow(level);
      BGAnalytics.Instance.LogAdsShow(level);
    }
    else if (e.id == Event.AD_COMPLETE)
    {
      // Starts the boost countdown that Update runs down to zero.
      adDuration = adDurationConst;
      gameView.ShowAdBoost(character.adBoost);

      BGGameAnalytics.Instance.LogAdsComplete(level);
      BGAnalytics.Instance.LogAdsComplete(level);
    }
  }

  void OnApplicationQuit()
  {
    // realtimeSinceStartup counts from app launch; a resume takes off the time already saved on
    // pause, so each save adds only the time played since.
    playedTime += Time.realtimeSinceStartup;

    PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL", level);
    PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL_PATH", levelPath);
    PlayerPrefs.SetFloat("PLAYER_PREFS_SCORE", score);
    PlayerPrefs.SetFloat("PLAYER_PREFS_PLAYED_TIME", playedTime);
    PlayerPrefs.Save();

    BGGameAnalytics.Instance.LogTapCount(tapCount);
    BGAnalytics.Instance.LogTapCount(tapCount);
  }

  /// <summary>
  /// On pause, adds the session time to playedTime and saves progress; on resume, reloads the saved
  /// state and rebuilds the character.
  /// </summary>
  void OnApplicationPause(bool pauseStatus)
  {
    if (pauseStatus)
    {
      // Saves the same values as OnApplicationQuit, so progress survives if the app is closed
      // while paused.
      playedTime += Time.realtimeSinceStartup;

      PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL", level);
      PlayerPrefs.SetInt("PLAYER_PREFS_LEVEL_PATH", levelPath);
      PlayerPrefs.SetFloat("PLAYER_PREFS_SCORE", score);
      PlayerPrefs.SetFloat("PLAYER_PREFS_PLAYED_TIME", playedTime);
      PlayerPrefs.Save();

      BGGameAnalytics.Instance.LogTapCount(tapCount);
      BGAnalytics.Instance.LogTapCount(tapCount);
    }
    else
    {
      // Reloads what was written on pause, so the resumed state matches the saved one.
      level = PlayerPrefs.GetInt("PLAYER_PREFS_LEVEL", 0);
      levelPath = PlayerPrefs.GetInt("PLAYER_PREFS_LEVEL_PATH", 0);
      score = PlayerPrefs.GetFloat("PLAYER_PREFS_SCORE", -1.0f);

      InitCharacter();

      // The count was already logged on pause, so the next log reports only taps after this
      // resume.
      tapCount = 0;
      playedTime -= Time.realtimeSinceStartup;
    }
  }
}
