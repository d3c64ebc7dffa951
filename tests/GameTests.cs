/*
 * Drives the menu and gameplay scenes through a stepped engine and asserts what they show, count
 * and save. Each test starts with Load, which wipes PlayerPrefs, seeds the level, restores time
 * scale and loads a scene. It then presses named buttons with Click, damages enemies with
 * Scenes.Hit and advances simulated seconds with Engine.Run. Assertions read panels' active flags,
 * PlayerPrefs and static counters on the ad services. The results depend on Load clearing shared
 * state before each test.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// One class, so the tests run one at a time: the prefs, lvlManager's counters and the scene are static.
public class GameTests
{
    // A store that pays, for the tests alone.
    class PayingStore(IStoreListener listener) : IStoreController
    {
        /// <summary>
        /// A purchase completes at once because it is handed straight to the listener's
        /// ProcessPurchase, so a test sees the bought state right after the click.
        /// </summary>
        public void InitiatePurchase(string productId) => listener.ProcessPurchase(new PurchaseEventArgs(new Product(productId)));
    }

    static void Load(string scene, int level = 1, System.Action prefs = null)
    {
        // Clearing every key keeps an earlier test's purchases or progress from leaking in; the
        // prefs callback runs afterwards, so it can add keys on top of the seeded Level.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("Level", level);
        prefs?.Invoke();
        // Reset here because pausing sets timeScale to 0, and an earlier test may have ended
        // paused.
        Time.timeScale = 1;
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // Two engine steps let the loaded scene run before anything is inspected; Click waits the
        // same span after each press.
        Engine.Run(2 * Engine.step);
    }

    static void Click(params string[] names)
    {
        foreach (var name in names)
        {
            // Asserting the result fails the test at the first name whose click does not succeed,
            // and later names are then not pressed.
            Assert.True(Scenes.Click(name));
            Engine.Run(2 * Engine.step);
        }
    }

    /// <summary>
    /// Tests call this again after a scene load instead of reusing an earlier result.
    /// </summary>
    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();

    [Fact]
    public void MenuPlaysAnInterstitialWalksThePanelsAndOpensTheStore()
    {
        Load("MainMenu");
        var ui = Find<uiManager>();
        // With no purchases or completed levels, the buy text, the remove-ads button and every
        // lock are shown.
        Assert.True(ui.buytxt.activeSelf && !ui.freetxt.activeSelf && ui.removeAdd.activeSelf && ui.locks.All(l => l.activeSelf));
        int interstitials = Chartboost.interstitials;
        Click("play");
        // With ads not removed, pressing play adds exactly one interstitial; the next test checks
        // that the count stays flat once adBought is set.
        Assert.True(interstitials + 1 == Chartboost.interstitials && ui.levelPanel.activeSelf && !ui.playPanel.activeSelf);
        Click("level1");
        Assert.True(ui.characterPanel.activeSelf && !ui.levelPanel.activeSelf);
        Click("Char_back");
        Assert.True(ui.levelPanel.activeSelf && !ui.characterPanel.activeSelf);
        // Back returns to the play panel first, so rate-us is pressed there and the URL check
        // follows both clicks.
        Click("l_back", "rateUs");
        Assert.True(ui.playPanel.activeSelf && Application.openedURL.EndsWith("details?id=com.example.game"));
        Click("moreGames");
        Assert.EndsWith("developer?id=Example+Studio", Application.openedURL);
    }

    [Fact]
    public void MenuStartHidesWhatIsBoughtAndUnlocksCompletedLevels()
    {
        Load("MainMenu", 1, () =>
        {
            PlayerPrefs.SetString("character_Bought", "yes");
            PlayerPrefs.SetInt("charBought", 1);
            PlayerPrefs.SetString("ads_removed", "yes");
            PlayerPrefs.SetInt("adBought", 1);
            PlayerPrefs.SetInt("LevelComplete", 2);
        });
        var ui = Find<uiManager>();
        // With LevelComplete at 2, locks[0] is hidden while locks[1] stays shown.
        Assert.True(!ui.buytxt.activeSelf && ui.freetxt.activeSelf && !ui.removeAdd.activeSelf && !ui.locks[0].activeSelf && ui.locks[1].activeSelf);
        int interstitials = Chartboost.interstitials;
        Click("play");
        Assert.Equal(interstitials, Chartboost.interstitials);
    }

    [Fact]
    public void ALevelAndCharacterOneStartThatLevelWithThatPlayer()
    {
        Load("MainMenu", 1, () => PlayerPrefs.SetInt("LevelComplete", 3));
        // LevelComplete 3 leaves level2 reachable, and player1 then enters gameplay with the first
        // player and joystick active.
        Click("play", "level2", "player1");
        var lvl = Find<lvlManager>();
        var ui = Find<uiManagerGameplay>();
        Assert.True(lvl.players[0].activeSelf && !lvl.players[1].activeSelf && ui.joyStick[0].activeSelf && !ui.joyStick[1].activeSelf);
        Assert.Equal(new[] { false, true, false }, lvl.levels.Select(l => l.activeSelf));
        // The counter reads killed/total, so level 2 starts with two enemies to kill.
        Assert.Equal("0/2", ui.enemy_val.text);
    }

    [Fact]
    public void CharacterTwoAndRemoveAdsNeedACompletedPurchase()
    {
        Load("MainMenu");
        var ui = Find<uiManager>();
        Click("removeAdd", "play", "level1", "player2");
        // Before the store is initialised, remove-ads opens no popup, player2 keeps the menu
        // loaded, and neither purchase key is written.
        Assert.True(Engine.scene == "MainMenu" && !ui.addPopUp.activeSelf);
        Assert.Equal("", PlayerPrefs.GetString("character_Bought") + PlayerPrefs.GetString("ads_removed"));

        var iap = Find<iapManager>();
        // From here purchase clicks succeed at once; the null argument is the extension provider.
        iap.OnInitialized(new PayingStore(iap), null);
        Click("Char_back", "l_back", "removeAdd");
        Assert.True(ui.addPopUp.activeSelf && !ui.removeAdd.activeSelf);
        Click("closePopUp");
        Assert.False(ui.addPopUp.activeSelf);
        Click("play", "level1", "player2");
        // Choosing player2 stores index 1 in the player pref.
        Assert.True(Engine.scene == "GamePlay" && PlayerPrefs.GetInt("player") == 1);
        int ads = Advertisement.shown;
        Click("pause");
        // After remove-ads is bought, pausing shows no Unity ad.
        Assert.Equal(ads, Advertisement.shown);
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        Load("GamePlay");
        var ui = Find<uiManagerGameplay>();
        int ads = Advertisement.shown;
        Click("pause");
        // Pausing shows one ad, hides the joystick, freezes time and mutes audio; resume reverses
        // the last three.
        Assert.True(ads + 1 == Advertisement.shown && ui.levelPause.activeSelf && !ui.joyStick[0].activeSelf && Time.timeScale == 0 && AudioListener.volume == 0);
        Click("resume");
        Assert.True(!ui.levelPause.activeSelf && ui.joyStick[0].activeSelf && Time.timeScale == 1 && AudioListener.volume == 1);
    }

    [Fact]
    public void KillingTheLastEnemyCompletesTheLevelThenNextAndHome()
    {
        Load("GamePlay", 2);
        var ui = Find<uiManagerGameplay>();
        int ads = Advertisement.shown;
        // Each 100-damage hit is a kill: on level 2 the counter goes from 0/2 to 1/2, and the
        // second kill shows the complete panel.
        Scenes.Hit(1, 100);
        Assert.True(ui.enemy_val.text == "1/2" && !ui.levelComplete.activeSelf);
        Scenes.Hit(2, 100);
        Assert.True(ui.levelComplete.activeSelf && !ui.joyStick[0].activeSelf && AudioListener.volume == 0 && ads + 1 == Advertisement.shown);
        // Completing level 2 saves LevelComplete as 3 and zeroes both static counters, so they
        // cannot carry into the next level.
        Assert.True(PlayerPrefs.GetInt("LevelComplete") == 3 && lvlManager.enemyKilled + lvlManager.enemyToKill == 0);
        Click("next");
        // Next loads level 3, whose counter starts at 0/3.
        Assert.Equal("0/3", Find<uiManagerGameplay>().enemy_val.text);
        Click("pause", "p_home");
        // Leaving through pause and home restores the time scale and volume that pausing set to 0.
        Assert.True(Engine.scene == "MainMenu" && Time.timeScale == 1 && AudioListener.volume == 1);
        Click("play", "level1", "player1");
        Scenes.Hit(1, 100);
        // Finishing level 1 afterwards leaves LevelComplete at 3, so clearing a lower level does
        // not lower saved progress.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelComplete"));
    }

    [Fact]
    public void ShotsAndStrikesFailTheLevelOnceThenRetry()
    {
        Load("GamePlay");
        var ui = Find<uiManagerGameplay>();
        // Moving the first enemy to 10 units along z brings it close enough that five seconds of
        // its fire kill the player.
        Scenes.Enemies()[0].transform.position = new Vector3(0, 0, 10);
        int ads = Advertisement.shown;
        Engine.Run(5);
        Assert.True(Find<playerHealth>().currentHealth <= 0 && ui.levelFail.activeSelf && !ui.joyStick[0].activeSelf && AudioListener.volume == 0);
        // Exactly one ad across all those steps shows that the fail screen is raised once.
        Assert.Equal(ads + 1, Advertisement.shown);
        Click("retry");
        // Retry restarts with health back at 100 and the fail panel hidden.
        Assert.True(Find<playerHealth>().currentHealth == 100 && !Find<uiManagerGameplay>().levelFail.activeSelf);
    }

    [Fact]
    public void EnemiesChaseShootAndStrike()
    {
        Load("GamePlay");
        var enemy = Scenes.Enemies()[0];
        var anim = enemy.GetComponent<Animator>();
        var player = Find<playerHealth>();
        var gun = enemy.transform.GetChild(1);
        var line = gun.GetComponent<LineRenderer>().positions;
        Engine.Run(2);
        // After two seconds the enemy has walked to about 53 units away and plays walkShoot, but
        // has done no damage yet.
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 52.5f, 53.5f);
        Assert.True(player.currentHealth == 100 && anim.state == "walkShoot");

        Engine.Run(1.5f);
        Assert.True(player.currentHealth < 100 && gun.GetComponent<AudioSource>().plays > 0);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "muzzle(Clone)");
        Assert.Equal(0.5f, Vector3.Distance(line[1], player.transform.position), 3);
        // With the player's collider off, shots deal no damage and the line is drawn at its full
        // 100 units.
        player.GetComponent<CapsuleCollider>().enabled = false;
        int health = player.currentHealth;
        Engine.Run(0.5f);
        Assert.Equal(health, player.currentHealth);
        Assert.Equal(100, Vector3.Distance(line[0], line[1]), 3);

        player.GetComponent<CapsuleCollider>().enabled = true;
        // Disabling the gun and standing within 1.8 units checks the melee strike alone: the
        // Attack state and further damage.
        gun.gameObject.SetActive(false);
        enemy.transform.position = new Vector3(0, 0, 1.8f);
        Engine.Run(0.5f);
        Assert.True(anim.state == "Attack" && player.currentHealth < health);
        enemy.transform.position = new Vector3(0, 0, 10);
        // Back at 10 units, one step is enough to return to walkShoot.
        Engine.Run(Engine.step);
        Assert.Equal("walkShoot", anim.state);
        Engine.Run(8);
        // Once the player is dead, the enemy idles and its NavMeshAgent is disabled.
        Assert.True(player.currentHealth <= 0 && anim.state == "Idle" && !enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
    }

    [Fact]
    public void EnemyLosesPipsByTheRuleDiesOnceAndIsGone5sLater()
    {
        Load("GamePlay");
        var enemy = Scenes.Enemies()[0];
        // Counts the active children among the first ten under the life bar.
        int Pips() => Enumerable.Range(0, 10).Count(i => enemy.life.transform.GetChild(i).gameObject.activeSelf);
        // Trace from 100 health: 15 leaves 85 and ten pips, another 15 leaves 70 and seven pips,
        // 75 more reaches -5 and zero pips, and a later hit of 10 still leaves -5.
        Scenes.Hit(1, 15);
        Assert.Equal(10, Pips());
        Scenes.Hit(1, 15);
        Assert.Equal(7, Pips());
        Scenes.Hit(1, 75);
        Scenes.Hit(1, 10);
        Assert.True(Pips() == 0 && enemy.currunetHealth == -5 && Find<uiManagerGameplay>().enemy_val.text == "1/1");
        // The kill counter, the death sound and the Death state each happen once despite the extra
        // hit.
        Assert.True(enemy.GetComponent<Animator>().state == "Death" && enemy.GetComponent<AudioSource>().plays == 1);
        Assert.False(enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled || enemy.GetComponent<SphereCollider>().enabled);
        // The body sinks to y -0.3 at 1.7 s and below -0.4 by 3.2 s, is still present at 4.7 s and
        // is gone by 5.1 s.
        Engine.Run(1.7f);
        Assert.Equal(-0.3f, enemy.transform.position.y, 3);
        Engine.Run(1.5f);
        Assert.True(enemy.transform.position.y < -0.4f);
        Engine.Run(1.5f);
        Assert.Single(Scenes.Enemies());
        Engine.Run(0.4f);
        Assert.Empty(Scenes.Enemies());
    }

    [Fact]
    public void CameraFollowsLooksAtAndQuarterTurnsRoundTheTarget()
    {
        Load("GamePlay");
        var cam = Find<cameraFollow>().transform;
        Find<cameraFollow>().target.position = new Vector3(5, 0, 0);
        Engine.Run(3);
        // The camera sits at the target plus (0, 10, -10) and looks at it; 14.142 is that offset's
        // length, the square root of 200.
        Assert.True(Vector3.Distance(cam.position, new Vector3(5, 10, -10)) < 0.01f);
        Assert.True(Vector3.Distance(cam.position + cam.forward * 14.142f, new Vector3(5, 0, 0)) < 0.01f);
        // camLeft swings the offset a quarter turn to (-10, 10, 0); two camRight presses then turn
        // it half a turn to (10, 10, 0).
        Click("camLeft");
        Engine.Run(3);
        Assert.True(Vector3.Distance(cam.position, new Vector3(-5, 10, 0)) < 0.01f);
        Click("camRight", "camRight");
        Engine.Run(3);
        Assert.True(Vector3.Distance(cam.position, new Vector3(15, 10, 0)) < 0.01f);
    }

    [Fact]
    public void JoystickMovesPlayWalkShootAndReleasePlaysIdle()
    {
        Load("GamePlay");
        var joystick = Find<JoystickEvent>();
        var anim = Find<lvlManager>().players.Select(p => p.GetComponent<Animator>()).ToArray();
        // Half-stick movement plays walkShoot and sets isRunning. A full push keeps the player
        // idle, and the second player's animator is never set.
        Scenes.Joystick().Move(new Vector2(0, 0.5f));
        Assert.True(anim[0].state == "walkShoot" && joystick.isRunning && !joystick.isIdle);
        Scenes.Joystick().Release();
        Assert.True(anim[0].state == "Idle" && joystick.isIdle && !joystick.isRunning);
        Scenes.Joystick().Move(new Vector2(0, 1));
        Assert.True(anim[0].state == "Idle" && joystick.isIdle);
        Scenes.Joystick().Move(new Vector2(0, -0.5f));
        Assert.True(anim[0].state == "walkShoot" && joystick.isRunning && anim[1].state == null);
    }
}
