/*
 * Runs one level from the menu to a win or a loss, coordinated through the static state field that
 * both this class and HeroController set. Update turns the hero's z distance into a progress
 * value. At 100 it records the win and, a little further on, loads the next level. When state
 * becomes 2 it starts a ten-second countdown that reloads the scene unless a rewarded video is
 * watched. AdmobManager pauses that countdown through endGameCountdownPause and calls ContinueGame
 * after a reward, while settings, level and ad status persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class GameManager : MonoBehaviour
{
    [Header("Buttons")]
    public Button startGame;
    public Button removeAds;
    public Button setting;
    public Button sound;
    public Button leaderboard;
    public Button vibrate;
    public Button restore;
    public Button secondChance;

    [Header("Labels")]
    public Text currentLevel;
    public Text nextLevel;
    public Text endGameCountdownText;
    public TextMeshPro currentLevelOnFloor;
    public Text tapToSkip;
    

    [Header("Images")]
    public Image background;

    [Header("Sprites")]
    public Sprite vibrateOn;
    public Sprite vibrateOff;
    public Sprite soundOn;
    public Sprite soundOff;

    [Header("Sounds")]
    public AudioClip buttonSound;
    public AudioSource audioSource;

    [Header("GameObjects")]
    public GameObject hero;
    public GameObject shield;
    public Slider progress_bar;

    [Header("Scripts")]
    public AdmobManager admobManager;
    public PurchaseManager purchaseManager;
    public LeaderboardManager leaderboardManager;
    public HeroController heroController;
    
    // game state, i.e.
    // 0 - starting position
    // 1 - running
    // 2 - hit by an enemy/danger element
    // 4 - final position
    public static int state;

    private float heroCurrentPosition;
    private float heroStartPosition;
    private float progressPercentage;

    // Game end
    private int endGameCountdown;
    private bool endGameStarted;
    /// <summary>
    /// Added back to the countdown after each one-second step, so 1 holds the number still and 0
    /// lets it fall. AdmobManager sets it to 1 while a rewarded video opens or plays and back to 0
    /// when it closes.
    /// </summary>
    public int endGameCountdownPause;
    /// <summary>
    /// Both coroutine handles are kept so ContinueGame can stop exactly the pair started for the
    /// current loss.
    /// </summary>
    private IEnumerator endGameCoroutineCountdown;
    private IEnumerator endGameCoroutineDisplay;

    [Header("GameObjects")]
    public GameObject FinishConfetti1;
    public GameObject FinishConfetti2;
    public GameObject FinishConfetti3;

    void Awake()
    {
        GameAnalytics.Initialize();

        // state is static, so it survives the scene reload in NewGame; resetting it here puts
        // every freshly loaded level back at the menu.
        state = 0; // before start
        endGameStarted = false;

        // SetUserData must run before DisplayMenu and SetShieldSize, because both read the
        // PlayerPrefs keys it fills in.
        SetUserData();
        DisplayMenu();
        SetShieldSize();

        currentLevel.text = PlayerPrefs.GetInt("currentLevel").ToString();
        nextLevel.text = (PlayerPrefs.GetInt("currentLevel") + 1).ToString();
        currentLevelOnFloor.text = "- - - LEVEL " + PlayerPrefs.GetInt("currentLevel").ToString() + "0 - - -";

        // The z position at load is the zero point for every later progress calculation in Update.
        heroCurrentPosition = heroStartPosition = hero.gameObject.transform.position.z;

        Debug.Log("Ad_status: " + PlayerPrefs.GetInt("noads"));
    }

    // Update is called once per frame
    void Update()
    {
        heroCurrentPosition = hero.gameObject.transform.position.z;
        // Example: 50 units past the start gives (50 - 10) * 1.17 = 46.8. The bar reaches 100
        // about 95.5 units past the start, and anything under 10 units clamps to 0.
        progressPercentage = Math.Max(0, (heroCurrentPosition - heroStartPosition - 10) * 1.17f); // fix the starting position offset and define a distance from start 
        progress_bar.value = progressPercentage; // move the progress bar

        // Finish the game
        if (state == 1 && progressPercentage >= 100)
        {

            // Leaderboard
            // Leaderboard score
            leaderboardManager.PostScoreOnLeaderBoard(PlayerPrefs.GetInt("currentLevel"));

            // Log level to GA
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Game", "Normal", "level" + PlayerPrefs.GetInt("currentLevel").ToString(), 1);
                
            state = 4;
            Debug.Log("Win Game!!");
            // Slows the hero for the walk past the finish line that happens before the next level
            // loads.
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 1.5f;
            // The level counter advances and the per-level keys go back to 0 before Save, so the
            // win is stored even if the app closes before the reload.
            PlayerPrefs.SetInt("currentLevel", (PlayerPrefs.GetInt("currentLevel") + 1));
            PlayerPrefs.SetInt("colorset", 0);
            PlayerPrefs.SetInt("section0", 0);
            PlayerPrefs.SetInt("section1", 0);
            PlayerPrefs.SetInt("section2", 0);
            PlayerPrefs.SetInt("section3", 0);
            PlayerPrefs.SetInt("section4", 0);
            PlayerPrefs.Save();
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
            FinishConfetti1.SetActive(true);
            FinishConfetti2.SetActive(true);
            FinishConfetti3.SetActive(true);
        }
        // Display normal end game coroutine
        else if (state == 2 && !endGameStarted)
        {
            // endGameStarted stops a new pair of coroutines from starting on every frame while
            // state stays 2; ContinueGame clears it so a later hit can start them again.
            endGameStarted = true;
            // EndGameDisplay must start first. It sets endGameCountdown to 10 before its first
            // yield, and EndGameCountdown's loop would otherwise see 0 and end at once.
            endGameCoroutineDisplay = EndGameDisplay(10);
            StartCoroutine(endGameCoroutineDisplay);
            endGameCoroutineCountdown = EndGameCountdown();
            StartCoroutine(endGameCoroutineCountdown);

            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Game", "Normal", "level" + PlayerPrefs.GetInt("currentLevel").ToString());
        }
        // Next Game
        else if (state == 4 && progressPercentage >= 106)
        {
            Debug.Log("New Game!");
            NextGame();
        }

    }

    /// <summary>
    /// Pulses the countdown text between its current scale and 15% larger, one second per
    /// grow-and-shrink cycle, for as long as EndGameDisplay keeps the count above 0.
    /// </summary>
    private IEnumerator EndGameCountdown()
    {
        Vector3 minScale = endGameCountdownText.transform.localScale;
        Vector3 maxScale = minScale * 1.15f;

        float duration = 1f;

        while (endGameCountdown > 0)
        {
            yield return RepeatTextFlash(minScale, maxScale, duration);
            yield return RepeatTextFlash(maxScale, minScale, duration);
        }
    }

    private IEnumerator RepeatTextFlash(Vector3 a, Vector3 b, float time)
    {
        float speed = 2f;
        float i = 0.0f;
        while (i < 1.0f)
        {
            // With time 1 and speed 2, i grows by twice the frame time, so each call takes about
            // 0.5 seconds. Vector3.Lerp clamps i, so overshooting 1 on the last frame lands
            // exactly on b.
            i += Time.deltaTime * ((1.0f / time) * speed);
            endGameCountdownText.transform.localScale = Vector3.Lerp(a, b, i);
            yield return null;
        }
    }


    /* Normal game level end coroutines */
    private IEnumerator EndGameDisplay(int countdownValue)
    {
        // The counter is a field rather than a local so EndGameCountdown can watch it and stop
        // pulsing when it reaches 0.
        endGameCountdown = countdownValue;

        while (endGameCountdown > 0)
        {
            endGameCountdownText.text = endGameCountdown.ToString();

            Debug.Log("TC-EndGameCountdown: " + endGameCountdown);

            yield return new WaitForSeconds(1);

            // Example with no pause: 10 is shown, and one second later it becomes 9, which reveals
            // the second-chance button and background. 8 adds the skip hint, and reaching 0
            // reloads the level. With the pause at 1, each step adds back what it took, so the
            // number holds.
            endGameCountdown -= 1;
            endGameCountdown += this.endGameCountdownPause; // hold the countdown while endGameCountdownPause = 1

            endGameCountdownText.gameObject.SetActive(true);

            if (endGameCountdown == 9)
            {
                secondChance.gameObject.SetActive(true);
                background.gameObject.SetActive(true); // show the semi-transparent background
            }
            else if (endGameCountdown == 8)
            {
                tapToSkip.gameObject.SetActive(true);
            }
            // restart the game when countdown is over
            else if (endGameCountdown == 0)
            {
                NewGame();
            }

        }
    }

    public void NewGame()
    {

        // The banner is destroyed and this AdmobManager's handlers are detached from the shared
        // RewardBasedVideoAd.Instance before the reload, so they no longer fire afterwards.
        admobManager.RemoveBannerAd();
        admobManager.OnDestroy();

        // Reloading the active scene restarts the level; only the static state and PlayerPrefs
        // carry over.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        GC.Collect();
    }

    public void ToggleSecondChance()
    {
        // Only shows the rewarded video, or requests one if none is loaded. The actual continue
        // happens later, when AdmobManager's close handler sees the reward and calls ContinueGame.
        admobManager.ShowRewardVideoAd();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void RemoveAds()
    {
        purchaseManager.BuyNoAds();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void Setting()
    {
        // The sound button's visibility stands for the whole settings panel. Hidden means open the
        // panel and hide the leaderboard; shown means close it again.
        if (!sound.IsActive())
        {
            sound.gameObject.SetActive(true);
            vibrate.gameObject.SetActive(true);
            restore.gameObject.SetActive(true);
            leaderboard.gameObject.SetActive(false);
        }
        else
        {
            sound.gameObject.SetActive(false);
            vibrate.gameObject.SetActive(false);
            restore.gameObject.SetActive(false);
            leaderboard.gameObject.SetActive(true);
        }


        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void NextGame()
    {
        endGameCountdownPause = 0; // reset for coroutine

        // sound
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();

        admobManager.ShowFullAd();

        NewGame();
    }

    public void ContinueGame()
    {
        // Called from AdmobManager when a rewarded video closes after granting its reward.
        // Stopping both coroutines keeps the countdown from reaching 0 and reloading the level.
        endGameCountdownPause = 0; // reset for coroutine
        endGameStarted = false;
        StopCoroutine(endGameCoroutineDisplay);
        StopCoroutine(endGameCoroutineCountdown);

        endGameCountdownText.gameObject.SetActive(false);
        secondChance.gameObject.SetActive(false);
        background.gameObject.SetActive(false);
        tapToSkip.gameObject.SetActive(false);

        heroController.Revive(); // restore the correct agent position
        state = 1; // reset the game state back to running
    }

    public void ToggleVibrate()
    {
        // After SetUserData, vibe holds only 1 or -1, so any value other than 1 turns vibration
        // on.
        if (PlayerPrefs.GetInt("vibe") == 1)
        {
            PlayerPrefs.SetInt("vibe", -1);
            iOSHapticFeedback.Instance.IsEnabled = false;
            vibrate.GetComponent<Image>().sprite = vibrateOff;
        }
        else
        {
            PlayerPrefs.SetInt("vibe", 1);
            iOSHapticFeedback.Instance.IsEnabled = true;
            vibrate.GetComponent<Image>().sprite = vibrateOn;
        }
        PlayerPrefs.Save();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void ToggleSound()
    {
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            PlayerPrefs.SetInt("sound", -1);
            sound.GetComponent<Image>().sprite = soundOff;
            // Setting the volume on AudioListener mutes or restores every sound in the scene at
            // once, not just the button click.
            AudioListener.volume = 0.0f;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 1);
            sound.GetComponent<Image>().sprite = soundOn;
            AudioListener.volume = 1.0f;
        }
        PlayerPrefs.Save();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void ToggleLeaderboard()
    {
        Social.ShowLeaderboardUI();

        // sound
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();
    }

    public void RestorePurchase()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        audioSource.clip = buttonSound;
        audioSource.Play();

        purchaseManager.RestorePurchases();
    }

    public void StartGame()
    {
        state = 1; // right before start, so the level end countdown doesn't display at start!

        // HeroController sees gameStart on its next Update and sends the run target, which starts
        // the hero moving.
        hero.GetComponent<HeroController>().gameStart = true;
        startGame.gameObject.SetActive(false);
        removeAds.gameObject.SetActive(false);
        setting.gameObject.SetActive(false);
        sound.gameObject.SetActive(false);
        vibrate.gameObject.SetActive(false);
        restore.gameObject.SetActive(false);
        leaderboard.gameObject.SetActive(false);
        progress_bar.gameObject.SetActive(true);

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

        // Leaderboard Score
        leaderboardManager.PostScoreOnLeaderBoard(PlayerPrefs.GetInt("currentLevel"));

        // New Level to GA // Start game!
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Game", "Normal", "level" + PlayerPrefs.GetInt("currentLevel").ToString());
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so a 0 level marks a first run below.
    /// </summary>
    public void SetUserData()
    {
        // Never showed ad
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            PlayerPrefs.SetInt("noads", 0);
        }

        // First time playing
        if (PlayerPrefs.GetInt("currentLevel") == 0)
        {
            PlayerPrefs.SetInt("currentLevel", 1);
        }

        // First time playing
        if (PlayerPrefs.GetInt("vibe") >= 0)
        {
            PlayerPrefs.SetInt("vibe", 1);
        }

        // First time playing
        if (PlayerPrefs.GetInt("sound") >= 0)
        {
            PlayerPrefs.SetInt("sound", 1);
        }

        PlayerPrefs.Save();
    }

    public void DisplayMenu()
    {
        startGame.gameObject.SetActive(true);

        // The remove-ads button appears only while noads is still 0.
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            removeAds.gameObject.SetActive(true);
        }

        setting.gameObject.SetActive(true);

        // Vibrate
        if (PlayerPrefs.GetInt("vibe") >= 0)
        {
            vibrate.GetComponent<Image>().sprite = vibrateOn;
            iOSHapticFeedback.Instance.IsEnabled = true;
        }
        else
        {
            vibrate.GetComponent<Image>().sprite = vibrateOff;
            iOSHapticFeedback.Instance.IsEnabled = false;
        }


        // Sound
        if (PlayerPrefs.GetInt("sound") >= 0)
        {
            sound.GetComponent<Image>().sprite = soundOn;
            AudioListener.volume = 1.0f;
        }
        else
        {
            sound.GetComponent<Image>().sprite = soundOff;
            AudioListener.volume = 0.0f;
        }
    }

    /// <summary>
    /// Lower levels get a bigger shield and a slower hero. Example: level 7 fails the first test (7
    /// &gt; 5) and passes the second, giving scale 1.1 and speed 3.3. Levels above 100 get 0.7 and
    /// 5.0.
    /// </summary>
    public void SetShieldSize()
    {
        if (PlayerPrefs.GetInt("currentLevel") <= 5)
        {
            shield.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 2.5f;
        }
        else if (PlayerPrefs.GetInt("currentLevel") <= 10)
        {
            shield.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 3.3f;
        }
        else if (PlayerPrefs.GetInt("currentLevel") <= 30)
        {
            shield.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 4.0f;
        }
        else if (PlayerPrefs.GetInt("currentLevel") <= 60)
        {
            shield.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 4.5f;
        }
        else if (PlayerPrefs.GetInt("currentLevel") <= 100)
        {
            shield.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 4.75f;
        }
        else
        {
            shield.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            hero.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 5.0f;
        }
    }
}
