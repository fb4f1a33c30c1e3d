using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.Purchasing;
using PaperPlaneTools;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using Facebook.Unity;
using GameAnalyticsSDK;

#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class TGameManager : MonoBehaviour
{
    [Header("Scripts")]
    public THeroController heroController;
    public TAdmobManager admobManager;
    public TPurchaseManager purchaseManager;
    public TLeaderboardManager leaderboardManager;

    [Header("Parameters")]
    public int stack_count = 60;
    public float p_spin_sec_per_round = 1f;
    public float p_break_velocity = -100f;
    public float p_bounce_velocity = 30f;
    public float p_boost_generate_speed = 1f;
    public float p_boost_activate_speed = 1f;
    float powerup_counter = -40f;

    [Header("GameObjects")]
    public GameObject obj_platform;
    public GameObject obj_stacktop;
    public GameObject obj_sword;
    public GameObject obj_background;
    public Slider progress_bar;
    public ProgressBarCircle powerup_bar;
    public Image powerup_bar_circle;
    public GameObject obj_winspark;
    public GameObject obj_winfirework;
    public GameObject obj_swordflame1;
    public GameObject obj_swordflame2;
    public GameObject obj_swordshock;
    public GameObject obj_swordshocksmall;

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
    public Text lb_tapAndHold;
    public Text lb_tapToContinue;
    public TMPro.TextMeshProUGUI lb_levelCompleted;
    public Text currentLevel;
    public Text nextLevel;
    public Text endGameCountdownText;
    public Text tapToSkip;
    public TMPro.TextMeshProUGUI lb_notice;
    public TMPro.TextMeshProUGUI lb_score;
    public TMPro.TextMeshProUGUI lb_bestscore;

    [Header("Images")]
    public Image canvasBackground;

    [Header("Sprites")]
    public Sprite vibrateOn;
    public Sprite vibrateOff;
    public Sprite soundOn;
    public Sprite soundOff;

    [Header("Sounds")]
    public AudioSource soundButton;
    public AudioSource soundFire;
    public AudioSource soundWin;
    public AudioSource soundLose;

    public TextAsset colorData;

    //0: initial state0, 1:playing, 2:stop
    public int state = 0;

    public bool touching = false;
    private float progress_percentage = 0;
    int endGameCountdown;
    bool endGameStarted;
    public int endGameCountdownPause;
    IEnumerator endGameCoroutineDisplay;
    public bool boost_mode = false;

    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        GameAnalytics.Initialize();

        SetUserData();
        SetStackCount();
        DisplayMenu();

        int colorIDBonusPerLevel = ((3 + PlayerPrefs.GetInt("currentLevel")) % 6) + 1;
        int colorID = (PlayerPrefs.GetInt("currentLevel") % 9) + 1;
        Sprite newSprite = Resources.Load("Backgrounds/back" + (((PlayerPrefs.GetInt("currentLevel") % 10) + 1).ToString()), typeof(Sprite)) as Sprite;
        obj_background.GetComponent<SpriteRenderer>().sprite = newSprite;

        string[] textColor = colorData.text.Split(';')[colorID - 1].Split(',');
        Color firstColor;
        Color secondColor;

        ColorUtility.TryParseHtmlString("#" + textColor[0], out firstColor);
        ColorUtility.TryParseHtmlString("#" + textColor[1], out secondColor);

        float dR = (secondColor.r - firstColor.r) / stack_count;
        float dG = (secondColor.g - firstColor.g) / stack_count;
        float dB = (secondColor.b - firstColor.b) / stack_count;

        int pieceCount = 0;
        int threshold = 0;
        int counter = 0;
        int type = 0;
        bool allowed = false;
        int[] has_bad_piece = new int[12];
        
        //Adding stack object to obj_platform stack by stack
        for (int i = 0; i < stack_count; i++)
        {
            GameObject ObjStackTemp = (GameObject)Instantiate(
                Resources.Load("TowerPrefabs/Stackss" + colorIDBonusPerLevel.ToString()),
                new Vector3(0, 1 + i, 0),
                default(Quaternion),
                obj_platform.transform
            );

            ObjStackTemp.transform.rotation = Quaternion.AngleAxis(3 * i, Vector3.up);
            pieceCount = ObjStackTemp.transform.childCount;
            
            if (!allowed)
            {
                type = 0;
                counter = 1;
                allowed = true;
                if ((int)UnityEngine.Random.Range(0f, 3f) == 0)
                {
                    threshold = (int)UnityEngine.Random.Range(1f, 4f);
                }
                else
                {
                    threshold = (int)UnityEngine.Random.Range(6f, 15f);
                    type = (int)UnityEngine.Random.Range(0f, 2f);
                }

                bool has_green = false;
                //generate prequisite
                for (int j=0; j<pieceCount; j++)
                {
                    has_bad_piece[j] = (int)UnityEngine.Random.Range(0f, 3f)==0 ? 1 : 0;
                    if (has_bad_piece[j] == 0)
                    {
                        has_green = true;
                    }
                }

                if (!has_green)
                {
                    has_bad_piece[(int)UnityEngine.Random.Range(0f, pieceCount)] = 0;
                }

            }

            for (int j = 0; j < pieceCount; j++)
            {
                GameObject ObjPieceTemp = ObjStackTemp.transform.GetChild(j).gameObject;
                    
                if (type == 1 && (i%2==0) || (i == stack_count - 1) || has_bad_piece[j] != 1)
                {
                    ObjPieceTemp.GetComponent<TPieceController>().SetColor(
                        new Color(firstColor.r + dR * i, firstColor.g + dG * i, firstColor.b + dB * i),
                        0
                    );
                } else
                {
                    ObjPieceTemp.GetComponent<TPieceController>().SetColor(new Color(127f/255,0,0),1);
                }
            }

            if (counter >= threshold)
            {
                allowed = false;
            } else
            {
                counter++;
            }
        }



        // Sword object position
        obj_sword.transform.position = new Vector3(
            0,
            stack_count + 8,
            -3.5f
        );

        // StackTop object position
        obj_stacktop.transform.position = new Vector3(
            0,
            stack_count + 5,
            0
        );

    }
    void FixedUpdate()
    {
        // platform spin
        float speed = 360f/50f/p_spin_sec_per_round;
        obj_platform.transform.Rotate(0, speed, 0, Space.World);

        // when touching falling motion
        GameObject obj_swordChild = obj_sword.transform.GetChild(0).gameObject;
        obj_swordChild.transform.Rotate(0,0,touching ? 0 : 1, Space.World);

        // TAP
        if (state == 1 && (
            (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
            || Input.GetMouseButton(0)
        ))
        {
            obj_sword.GetComponent<Rigidbody>().velocity = new Vector3(
                0,
                p_break_velocity,
                0
            );
            touching = true;
            
        }
        // RELEAS
        else if (touching)
        {
            obj_sword.GetComponent<Rigidbody>().velocity = new Vector3(
                0,
                p_bounce_velocity,
                0
            );
            touching = false;
        }

        // Progress indicator
        float swordPositionY = obj_sword.gameObject.transform.position.y;
        progress_percentage = Math.Max(0, (stack_count - swordPositionY) / stack_count * 100);
        progress_bar.value = progress_percentage;

        // Powerup indicator
        powerup_counter = Math.Max(-40f, boost_mode ? powerup_counter - 0.8f : powerup_counter - 0.5f);
        if (powerup_counter<0)
        {
            powerup_bar.gameObject.SetActive(false);
            if (boost_mode)
            {
                powerup_bar_circle.color = new Color(0f, 157f/255, 235f/255, 0.5f);
                boost_mode = false;
                obj_swordflame1.gameObject.SetActive(false);
                obj_swordflame2.gameObject.SetActive(false);
            }
        }
        powerup_bar.BarValue = 100f - powerup_counter;
    }
    public void SetStackCount()
    {
        if (PlayerPrefs.GetInt("currentLevel") == 1)
        {
            stack_count = 60;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 2)
        {
            stack_count = 65;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 3)
        {
            stack_count = 70;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 4)
        {
            stack_count = 75;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 5)
        {
            stack_count = 75;
        }
        else if (PlayerPrefs.GetInt("currentLevel") >= 6 && PlayerPrefs.GetInt("currentLevel") <= 11)
        {
            stack_count = 80;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 12)
        {
            stack_count = 90;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 13)
        {
            stack_count = 90;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 14)
        {
            stack_count = 95;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 15)
        {
            stack_count = 95;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 16)
        {
            stack_count = 100;
        }
        else if (PlayerPrefs.GetInt("currentLevel") == 17)
        {
            stack_count = 100;
        }
        else
        {
            stack_count = 100 + 2*(PlayerPrefs.GetInt("currentLevel") - 18);
        }

        if (stack_count > 300)
        {
            stack_count = 300;
        }
    }

    public void SetUserData()
    {
        if (PlayerPrefs.GetInt("score") == 0)
        {
            PlayerPrefs.SetInt("score", 0);
        }
        if (PlayerPrefs.GetInt("bestscore") == 0)
        {
            PlayerPrefs.SetInt("bestscore", 0);
        }
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            PlayerPrefs.SetInt("noads", 0);
        }
        if (PlayerPrefs.GetInt("currentLevel") == 0)
        {
            PlayerPrefs.SetInt("currentLevel", 1);
        }
        if (PlayerPrefs.GetInt("vibe") >= 0)
        {
            PlayerPrefs.SetInt("vibe", 1);
        }
        if (PlayerPrefs.GetInt("sound") >= 0)
        {
            PlayerPrefs.SetInt("sound", 1);
        }
        
        PlayerPrefs.Save();
    }

    public void DisplayMenu()
    {
        Debug.Log("DisplayMenu");

        // Buttons
        startGame.gameObject.SetActive(true);
        lb_tapToContinue.gameObject.SetActive(false);
        lb_levelCompleted.gameObject.SetActive(false);
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            removeAds.gameObject.SetActive(true);
        }
        setting.gameObject.SetActive(true);

        // Vibrate
        vibrate.GetComponent<Image>().sprite = (PlayerPrefs.GetInt("vibe") >= 0 ? vibrateOn : vibrateOff);
        iOSHapticFeedback.Instance.IsEnabled = (PlayerPrefs.GetInt("vibe") >= 0);
        
        // Sound
        sound.GetComponent<Image>().sprite = (PlayerPrefs.GetInt("sound") >= 0 ? soundOn : soundOff);
        AudioListener.volume = (PlayerPrefs.GetInt("sound") >= 0) ? 1 : 0;

        // Labels
        currentLevel.text = PlayerPrefs.GetInt("currentLevel").ToString();
        nextLevel.text = (PlayerPrefs.GetInt("currentLevel") + 1).ToString();
        lb_levelCompleted.text = "LEVEL " + PlayerPrefs.GetInt("currentLevel").ToString() + "\nCOMPLETED!";
        lb_score.text = PlayerPrefs.GetInt("score").ToString();
        lb_bestscore.text = "BEST : " + PlayerPrefs.GetInt("bestscore").ToString();
        lb_score.gameObject.SetActive(true);
        lb_bestscore.gameObject.SetActive(true);
    }

    public void StartGame()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);

        // StartGame can be executed once
        if (state!=0) return;

        Debug.Log("StartGame");
        state = 1;
        
        // Buttons
        lb_bestscore.gameObject.SetActive(false);
        lb_tapAndHold.gameObject.SetActive(false);
        startGame.gameObject.SetActive(false);
        removeAds.gameObject.SetActive(false);
        setting.gameObject.SetActive(false);
        sound.gameObject.SetActive(false);
        vibrate.gameObject.SetActive(false);
        restore.gameObject.SetActive(false);
        leaderboard.gameObject.SetActive(false);

        // Progress indicator
        progress_bar.gameObject.SetActive(true);

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);

        leaderboardManager.PostScoreOnLeaderBoard(PlayerPrefs.GetInt("currentLevel"));
        GameAnalytics.NewProgressionEvent (GAProgressionStatus.Start, "Game", "Normal", "level" + PlayerPrefs.GetInt("currentLevel").ToString());
    }

    // GAME WON
    public void WinGame()
    {
        Debug.Log("Win Game!!");
        if (PlayerPrefs.GetInt("currentLevel")==3)
        {
            RateBox.Instance.Show();
        }
        
        state = 2;
        powerup_counter = -40f; //reset powerup counter

        leaderboardManager.PostScoreOnLeaderBoard(PlayerPrefs.GetInt("currentLevel") + 1);
        GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, "Game", "Normal", "level" + PlayerPrefs.GetInt("currentLevel").ToString(), 1);

        PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") + 1);
        PlayerPrefs.Save();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);

        soundWin.Play();

        lb_bestscore.gameObject.SetActive(true);
        lb_tapToContinue.gameObject.SetActive(true);
        lb_levelCompleted.gameObject.SetActive(true);
        obj_winspark.gameObject.SetActive(true);
        obj_winfirework.gameObject.SetActive(true);
        lb_notice.gameObject.SetActive(false);

    }

    public void LoseWithSaveOption() {

        state = 2;
        powerup_counter = -40f; //reset powerup counter

        endGameStarted = true;
        endGameCoroutineDisplay = EndGameDisplay(10);
        StartCoroutine(endGameCoroutineDisplay);
        StartCoroutine("EndGameCountdown");

        lb_levelCompleted.text = "level " + PlayerPrefs.GetInt("currentLevel").ToString() + "\n " + ((int)progress_percentage).ToString() + "% completed";
        lb_levelCompleted.gameObject.SetActive(true);
        lb_bestscore.gameObject.SetActive(true);
    }
    public void LoseGame()
    {
        Debug.Log("LOSE Game!!");
        soundButton.Play();

        state = 2;
        powerup_counter = -40f; //reset powerup counter

        leaderboardManager.PostScoreOnLeaderBoard(PlayerPrefs.GetInt("currentLevel"));
        GameAnalytics.NewProgressionEvent(
            GAProgressionStatus.Fail,
            "Game",
            "Normal",
            "level" + PlayerPrefs.GetInt("currentLevel").ToString()
        );

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Failure);

        soundLose.Play();

        StopCoroutine(endGameCoroutineDisplay);
        endGameCountdownText.gameObject.SetActive(false);
        secondChance.gameObject.SetActive(false);
        canvasBackground.gameObject.SetActive(false);
        tapToSkip.gameObject.SetActive(false);

        lb_bestscore.gameObject.SetActive(true);

        lb_tapToContinue.text = "TAP TO RESTART";
        lb_levelCompleted.text = "level " + PlayerPrefs.GetInt("currentLevel").ToString() + "\n " + ((int)progress_percentage).ToString() + "% completed";
        lb_tapToContinue.gameObject.SetActive(true);
        lb_levelCompleted.gameObject.SetActive(true);

        obj_sword.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition;

        PlayerPrefs.SetInt("score", 0);
        PlayerPrefs.Save();
    }

    public void NextGame()
    {
        // NextGame is only active after the game has ended
        if (state != 2) return;

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();

        // only shows ad after level 3
        if (PlayerPrefs.GetInt("currentLevel") > 3 && PlayerPrefs.GetInt("noads") == 0)
        {
            admobManager.ShowFullAd();
        }

        NewGame();
    }

    public void NewGame()
    {
        if (PlayerPrefs.GetInt("noads") == 0)
        {
            admobManager.RemoveBannerAd();
            admobManager.OnDestroy();
        }
            
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        System.GC.Collect();
    }

    // Toggle VIBRATE & SOUND
    public void ToggleVibrate()
    {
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
        soundButton.Play();
    }

    public void ToggleSound()
    {
        if (PlayerPrefs.GetInt("sound") == 1)
        {
            PlayerPrefs.SetInt("sound", -1);
            sound.GetComponent<Image>().sprite = soundOff;
            AudioListener.volume = 0;
        }
        else
        {
            PlayerPrefs.SetInt("sound", 1);
            sound.GetComponent<Image>().sprite = soundOn;
            AudioListener.volume = 1f;
        }

        PlayerPrefs.Save();
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();
    }

    // Leaderboard
    public void ToggleLeaderboard()
    {
        Social.ShowLeaderboardUI();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();
    }

    // restore purchase
    public void RestorePurchase()
    {
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();
        purchaseManager.RestorePurchases();
    }

    // remove ads
    public void RemoveAds()
    {
        purchaseManager.BuyNoAds();
        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();
    }

    public void Setting()
    {
        if (!sound.IsActive()) {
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
        soundButton.Play();
    }

    // OTHERS

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    IEnumerator EndGameCountdown()
    {
        Vector3 minScale = endGameCountdownText.transform.localScale;
        Vector3 maxScale = minScale * 1.15f;
        var time = 1;

        while (endGameCountdown > 0)
        {
            yield return RepeatTextFlash(minScale, maxScale, time);
            yield return RepeatTextFlash(maxScale, minScale, time);
        }
    }

    IEnumerator RepeatTextFlash(Vector3 a, Vector3 b, float time)
    {
        float speed = 2f;
        float i = 0.0f;
        while (i < 1.0f)
        {
            i += Time.deltaTime * (1 / time) * speed;
            endGameCountdownText.transform.localScale = Vector3.Lerp(a, b, i);
            yield return null;
        }
    }

    IEnumerator EndGameDisplay(int countdownValue)
    {
        endGameCountdown = countdownValue;

        while (endGameCountdown > 0)
        {
            endGameCountdownText.text = endGameCountdown.ToString();
            Debug.Log("TC-EndGameCountdown: " + endGameCountdown);

            canvasBackground.gameObject.SetActive(true);

            yield return new WaitForSeconds(1);

            endGameCountdown--;
            endGameCountdown += endGameCountdownPause;
            endGameCountdownText.gameObject.SetActive(true);

            if (endGameCountdown == 9)
            {
                secondChance.gameObject.SetActive(true);
            } else if (endGameCountdown == 8)
            {
                tapToSkip.gameObject.SetActive(true);
            } else if (endGameCountdown == 0)
            {
                LoseGame();
            }
        }
    }

    public void ToggleSecondChance()
    {
        admobManager.ShowRewardVideoAd();

        iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        soundButton.Play();
    }

    public void ContinueGame()
    {
        endGameCountdownPause = 0;
        endGameStarted = false;
        StopCoroutine(endGameCoroutineDisplay);
        StopCoroutine("EndGameCountdown");


        endGameCountdownText.gameObject.SetActive(false);
        secondChance.gameObject.SetActive(false);
        canvasBackground.gameObject.SetActive(false);
        tapToSkip.gameObject.SetActive(false);

        lb_levelCompleted.gameObject.SetActive(false);
        lb_bestscore.gameObject.SetActive(false);

        state = 1;
    }
    public void RemoveBannerAdsOnPurchase()
    {
        PlayerPrefs.SetInt("noads", 1);
        PlayerPrefs.Save();
        removeAds.gameObject.SetActive(false);
        admobManager.RemoveBannerAd();
    }

    public void AddBoost()
    {
        powerup_counter += 5.5f;

        if (powerup_counter>0)
        {
            powerup_bar.gameObject.SetActive(true);
        }

        if (powerup_counter >= 100)
        {
            powerup_counter = 100;
            boost_mode = true;
            powerup_bar_circle.color = new Color(255f/255, 48f/255, 72f/255, 0.5f);
            obj_swordflame1.gameObject.SetActive(true);
            obj_swordflame2.gameObject.SetActive(true);

            // Notice display
            lb_notice.text = "PERFECT! x 2";
            lb_notice.gameObject.SetActive(true);
            StartCoroutine("HideNotice");

            // Vibrate and sound
            iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
            soundFire.Play();
        }
    }

    private IEnumerator HideNotice() {
        yield return new WaitForSeconds(1.5f);
        lb_notice.gameObject.SetActive(false);
    }

    public void AddScore(bool in_boost_mode)
    {
        int bestscoreTemp = PlayerPrefs.GetInt("bestscore");
        int scoreTemp = PlayerPrefs.GetInt("score") + 1;

        if (in_boost_mode)
        {
            scoreTemp+=1;
        } 
        if (scoreTemp > bestscoreTemp)
        {
            bestscoreTemp = scoreTemp;
        }
        lb_score.text = scoreTemp.ToString();
        lb_bestscore.text = "BEST : " + bestscoreTemp.ToString();

        PlayerPrefs.SetInt("score", scoreTemp);
        PlayerPrefs.SetInt("bestscore", bestscoreTemp);
        PlayerPrefs.Save();
    }
}
