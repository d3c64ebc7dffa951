using UnityEngine;

public class lvlManager : MonoBehaviour
{
    uiManagerGameplay ui_obj;
    // indexed like uiManagerGameplay.joyStick, by the saved "player"
    public GameObject[] players;
    // level l is levels[l - 1]
    public GameObject[] levels;

    public static int enemyKilled;
    public static int enemyToKill;

    void Awake()
    {
        ui_obj = FindObjectOfType<uiManagerGameplay>();
    }

    void Start()
    {
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(i == PlayerPrefs.GetInt("player"));
            ui_obj.joyStick[i].SetActive(i == PlayerPrefs.GetInt("player"));
        }
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(i == PlayerPrefs.GetInt("Level") - 1);
        }

        enemyToKill = levels[PlayerPrefs.GetInt("Level") - 1].GetComponentsInChildren<enemyHealth>().Length;
        enemyKilled = 0;
        showKills();
    }

    #region result
    public void checkResult()
    {
        enemyKilled++;
        showKills();
        if (enemyKilled == enemyToKill)
        {
            ui_obj.onComplete();
        }
    }

    void showKills()
    {
        ui_obj.enemy_val.text = enemyKilled + "/" + enemyToKill;
    }
    #endregion
}
