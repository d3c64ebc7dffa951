/*
 * Main-menu controller that moves the player through three panels (play, level select, character
 * select) and saves choices in PlayerPrefs for the GamePlay scene to read. Start sets the
 * purchase-dependent UI from saved flags, wires the buttons and unlocks levels. Update then polls
 * PlayerPrefs each frame so that a purchase recorded while the menu is open takes effect. Starting
 * a level needs onLevel to store "Level" before a character button loads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using ChartboostSDK;

public class uiManager : MonoBehaviour
{
    /// <summary>
    /// Found at Start and used only to start the character and ad-removal purchases.
    /// </summary>
    iapManager iap_obj;
    public GameObject addPopUp;
    public Button closePopUp;

    /// <summary>
    /// Level lock overlays, indexed in level order.
    /// </summary>
    public GameObject[] locks;


    public GameObject playPanel;
    public GameObject removeAdd;
    public Button play;
    public Button rateUs;
    public Button moreGames;

    //level panle
    public GameObject levelPanel;
    public Button l_back;

    // character panel
    public GameObject characterPanel;
    public Button Char_back;
    public Button player1, player2;

    public GameObject freetxt;
    public GameObject buytxt;

	void Start()
    {

        // "character_Bought" is the string flag tested for the paid character; it picks which
        // price label is shown.
        if (PlayerPrefs.GetString("character_Bought", "no") == "yes")
        {
            buytxt.SetActive(false);
            freetxt.SetActive(true);
        }
        else
        {
            buytxt.SetActive(true);
            freetxt.SetActive(false);
        }
            
        if (PlayerPrefs.GetString("ads_removed") == "yes")
        {
            removeAdd.SetActive(false);
        }

        iap_obj = FindObjectOfType<iapManager>();
        closePopUp.onClick.AddListener(onClose);

        removeAdd.GetComponent<Button>().onClick.AddListener(onRemoveAdd);
        play.onClick.AddListener(onPlay);
        rateUs.onClick.AddListener(onRateUs);
        moreGames.onClick.AddListener(onMoreGames);

        player1.onClick.AddListener(onPlayer1);
        player2.onClick.AddListener(onPlayer2);

        Char_back.onClick.AddListener(onBack);
        l_back.onClick.AddListener(onBack);

        // Unlocks the first LevelComplete - 1 levels; for example LevelComplete 3 hides locks[0]
        // and locks[1]. With no saved value GetInt returns 0, so the loop does not run.
        for (int i = 0; i <PlayerPrefs.GetInt("LevelComplete") - 1; i++)
        {
            locks[i].SetActive(false);
        }
       
    }


    void Update()
    {
        // The int flag "charBought" makes this fire once after "character_Bought" turns "yes". The
        // new character is then selected and the game starts directly, without another tap.
        if (PlayerPrefs.GetString("character_Bought", "no") == "yes" && PlayerPrefs.GetInt("charBought",0) == 0)
        {
            PlayerPrefs.SetInt("charBought", 1);
            PlayerPrefs.SetInt("player", 1);
            SceneManager.LoadScene("GamePlay");
        }


        // Same one-shot pattern: "adBought" keeps the confirmation popup from reopening every
        // frame once ads are removed.
        if (PlayerPrefs.GetString("ads_removed") == "yes" && PlayerPrefs.GetInt("adBought", 0) == 0)
        {
            PlayerPrefs.SetInt("adBought", 1);
            addPopUp.SetActive(true);
            removeAdd.SetActive(false);
        }
    }

    #region Play panel
    public void onPlay()
    {
        // An interstitial is shown only while "ads_removed" is missing or "no".
        if (PlayerPrefs.GetString("ads_removed", "no") == "no")
        {
            Chartboost.showInterstitial(CBLocation.Default);
            Debug.Log("charboost showing");
        }


        playPanel.SetActive(false);
        levelPanel.SetActive(true);
    }

    public void onRateUs()
    {
        //rate url here
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");

    }
    public void onMoreGames()
    {
        //more games url here
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }
    #endregion

    #region level panel
    /// <summary>
    /// Stores the chosen level index for the GamePlay scene, then moves on to character selection.
    /// </summary>
    public void onLevel(int l)
    {
        PlayerPrefs.SetInt("Level", l);
        levelPanel.SetActive(false);
        characterPanel.SetActive(true);
    }

    #endregion

    #region character panel
    /// <summary>
    /// Character 0 is free, so it always starts the game.
    /// </summary>
    void onPlayer1()
    {
        PlayerPrefs.SetInt("player", 0);
        SceneManager.LoadScene("GamePlay");
        
    }
    void onPlayer2()
    {
        
        // Character 1 starts the game only once bought; otherwise a purchase is started and the
        // menu stays open.
        if(PlayerPrefs.GetString("character_Bought", "no") == "yes")
        {
            PlayerPrefs.SetInt("player", 1);
            SceneManager.LoadScene("GamePlay");
        }
        else
        {
            iap_obj.buyCharacter();
        }
    }

    #endregion


    #region add popup
    void onRemoveAdd()
    {
        if (PlayerPrefs.GetString("ads_removed", "no") == "no")
        {
            iap_obj.removeAdds();
        }

    }
    void onClose()
    {
        addPopUp.SetActive(false);
    }
    #endregion

    #region back
    /// <summary>
    /// Both back buttons share this handler and step back one panel, depending on which panel is
    /// active. The level panel is checked first.
    /// </summary>
    void onBack()
    {
        if (levelPanel.activeInHierarchy)
        {
            levelPanel.SetActive(false);
            playPanel.SetActive(true);
        }
        else if (characterPanel.activeInHierarchy)
        {
            characterPanel.SetActive(false);
            levelPanel.SetActive(true);
        }
    }
    #endregion
}
