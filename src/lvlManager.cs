/*
 * Starts a gameplay level from the saved choices: only the player and joystick at the saved player
 * index, and the level at the saved Level minus one, stay on. That level's enemies are counted as
 * the kills needed. checkResult adds a kill and tells the gameplay UI that the level is complete
 * once the kills equal that count.
 */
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
        int player = PlayerPrefs.GetInt("player");
        // Level is saved counting from 1; a value outside 1 to levels.Length makes levels[level]
        // throw below.
        int level = PlayerPrefs.GetInt("Level") - 1;
        for (int i = 0; i < players.Length; i++)
        {
            players[i].SetActive(i == player);
            ui_obj.joyStick[i].SetActive(i == player);
        }
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(i == level);
        }

        enemyToKill = levels[level].GetComponentsInChildren<enemyHealth>().Length;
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
