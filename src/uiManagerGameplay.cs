/*
 * Gameplay HUD controller that handles pausing and the complete, fail and pause panels, and sends
 * the player home, to a retry or to the next level. It reads "player" to pick which joystick to
 * hide or show and "Level" to record progress. Pausing and the end panels mute global audio and
 * show an ad; leaving the scene undoes the time scale, and Awake restores volume when the scene
 * loads.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class uiManagerGameplay : MonoBehaviour {

    unityAdsManager unityAd_obj;
    /// <summary>
    /// Indexed by the saved "player" value (0 or 1) set in the main menu.
    /// </summary>
    public GameObject[] joyStick;
    public Text enemy_val;

    public Button pause;

    // level completed
    public GameObject levelComplete;
    public Button c_restart;
    public Button c_home;
    public Button next;

    //level failed
    public GameObject levelFail;
    public Button f_home;
    public Button retry;

    //level pause
    public GameObject levelPause;
    public Button resume;
    public Button p_home;
    public Button p_restart;

    void Awake()
    {
        // AudioListener.volume is global and stays at 0 after a pause or end panel, so it is reset
        // here on each scene load.
        AudioListener.volume = 1;


        unityAd_obj = FindObjectOfType<unityAdsManager>();


        pause.onClick.AddListener(onPause);


        c_restart.onClick.AddListener(onRetry);
        c_home.onClick.AddListener(onHome);
        next.onClick.AddListener(onNext);


        f_home.onClick.AddListener(onHome);
        retry.onClick.AddListener(onRetry);


        resume.onClick.AddListener(onResume);
        p_home.onClick.AddListener(onHome);
        p_restart.onClick.AddListener(onRetry);
    }

    void Start()
    {
       
        
    }

    void Update()
    {

       
    }

    #region level panel


    void onPause()
    {
        unityAd_obj.ShowAd();
        // Time.timeScale stays set across scene loads, which is why onHome and onRetry set it back
        // to 1.
        Time.timeScale = 0;
        levelPause.SetActive(true);
        joyStick[PlayerPrefs.GetInt("player")].SetActive(false);
        AudioListener.volume = 0;
    }

    void onResume()
    {
        Time.timeScale = 1;
        levelPause.SetActive(false);
        joyStick[PlayerPrefs.GetInt("player")].SetActive(true);
        AudioListener.volume = 1;
    }


    public void onComplete()
    {
        unityAd_obj.ShowAd();
        levelComplete.SetActive(true);
        joyStick[PlayerPrefs.GetInt("player")].SetActive(false);

        // Progress only moves forward. Finishing level 2 with LevelComplete 2 sets it to 3, but
        // replaying level 1 leaves it unchanged.
        if (PlayerPrefs.GetInt("Level") + 1 > PlayerPrefs.GetInt("LevelComplete"))
            PlayerPrefs.SetInt("LevelComplete", PlayerPrefs.GetInt("Level") + 1);

        // These are static fields, so they would keep their values into the next scene unless
        // cleared here.
        lvlManager.enemyKilled = 0;
        lvlManager.enemyToKill = 0;
        AudioListener.volume = 0;
    }


    public void onFail()
    {
        unityAd_obj.ShowAd();
        levelFail.SetActive(true);
        joyStick[PlayerPrefs.GetInt("player")].SetActive(false);

        lvlManager.enemyKilled = 0;
        lvlManager.enemyToKill = 0;
        AudioListener.volume = 0;
    }

    void onHome()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
        AudioListener.volume = 1;
    }

    void onRetry()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("GamePlay");
    }

    void onNext()
    {
        // Increments the saved level before reloading, so the reloaded scene reads the next level
        // index.
        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        SceneManager.LoadScene("GamePlay");
    }
    #endregion
}
