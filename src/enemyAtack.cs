/*
 * Melee damage from an enemy: trigger events track whether the selected player is inside the
 * enemy's trigger, and while it is, Update strikes once the cooldown has passed. The player is
 * looked up from lvlManager using the index stored in PlayerPrefs under "player".
 */
using UnityEngine;

public class enemyAtack : MonoBehaviour
{

    private lvlManager lvl_obj;
    public float timeBtwAtack = 0.15f;
    public int atackDamage = 5;

    private Animator anim;
    AudioSource atckAudio;


    GameObject player;
    playerHealth p_health;
    enemyHealth e_health;
    bool playerInRange;
    float timer;

    void Awake()
    {
        lvl_obj = FindObjectOfType<lvlManager>();
        player = lvl_obj.players[PlayerPrefs.GetInt("player")].gameObject;
        atckAudio = GetComponent<AudioSource>();
        p_health = player.GetComponent<playerHealth>();
        e_health = GetComponent<enemyHealth>();
        anim = GetComponent<Animator>();
    }
    void Start()
    {

    }
    void Update()
    {

        timer += Time.deltaTime;
        // All three checks must hold: the cooldown has passed, the player is in range, and this
        // enemy is still alive.
        if (timer > timeBtwAtack && playerInRange && e_health.currunetHealth > 0)
        {
            attack();
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == player)
        {
            playerInRange = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject == player)
        {
            playerInRange = false;
            // Goes back to the walking animation once the player leaves the trigger.
            anim.Play("walkShoot");
        }
    }

    void attack()
    {
        // The timer resets even when the player is already dead, so a dead player leads to the
        // Idle animation at the same rate instead.
        timer = 0f;
        if (p_health.currentHealth > 0)
        {
            anim.Play("Attack");
            atckAudio.Play();
            p_health.takeDamage(atackDamage);

        }
        else
        {
            anim.Play("Idle");
        }
    }
}
