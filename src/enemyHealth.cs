/*
 * Tracks an enemy's health, hides a row of life icons as health falls, and runs a timed death
 * sequence. takeDamage is the only entry point for damage, and death runs only once because of the
 * isDead guard. After death the body is moved in height, then sunk into the ground and destroyed.
 * Other enemy scripts read currunetHealth and stop acting once it is zero or below.
 */
using UnityEngine;

public class enemyHealth : MonoBehaviour
{
    public GameObject life;
    Transform player;
    lvlManager lvl_obj;
    uiManagerGameplay ui_obj;
    public int startingHealth = 100;
    /// <summary>
    /// Health is read by the enemy's attack, movement and shooting scripts, which stop when it
    /// reaches zero or below.
    /// </summary>
    public int currunetHealth;
    public float sinkSpeed = 1.5f;
    public int scoreValue = 10;
    public AudioClip EdeathClip;


    Animator anim;
    AudioSource enemyAudio;
    CapsuleCollider cps_collider;
    bool isDead;
    bool isSinking;

    void Awake()
    {
        ui_obj = FindObjectOfType<uiManagerGameplay>();
        lvl_obj = FindObjectOfType<lvlManager>();
        player = lvl_obj.players[PlayerPrefs.GetInt("player")].gameObject.transform;
        anim = GetComponent<Animator>();
        enemyAudio = GetComponent<AudioSource>();
        cps_collider = GetComponent<CapsuleCollider>();
        currunetHealth = startingHealth;
    }
    void Start()
    {

    }
    void Update()
    {
        if (isSinking)
        {
            // Moves downward along the enemy's own up axis; at the default 1.5 units per second,
            // the 2 seconds before destruction give a sink of 3 units.
            transform.Translate(-Vector3.up * sinkSpeed * Time.deltaTime);
        }
    }
    public void takeDamage(int amount, Vector3 hitPoint)
    {

        if (isDead)
        {
            // Hits after death are ignored, so death() and the result check cannot run twice.
            return;

        }
        currunetHealth -= amount;
        // Icons change only when health lands exactly on a multiple of ten. With 10 damage per hit
        // from 100, the first hit leaves 90 and hides child 0, and the next leaves 80 and hides
        // children 0 and 1. A hit that leaves 85 changes no icons.
        if (currunetHealth == 90)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (currunetHealth == 80)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
        }
        else if (currunetHealth == 70)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
        }
        else if (currunetHealth == 60)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
        }
        else if (currunetHealth == 50)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
        }
        else if (currunetHealth == 40)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
            life.transform.GetChild(5).gameObject.SetActive(false);
        }
        else if (currunetHealth == 30)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
            life.transform.GetChild(5).gameObject.SetActive(false);
            life.transform.GetChild(6).gameObject.SetActive(false);
        }
        else if (currunetHealth == 20)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
            life.transform.GetChild(5).gameObject.SetActive(false);
            life.transform.GetChild(6).gameObject.SetActive(false);
            life.transform.GetChild(7).gameObject.SetActive(false);
        }
        else if (currunetHealth == 10)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
            life.transform.GetChild(5).gameObject.SetActive(false);
            life.transform.GetChild(6).gameObject.SetActive(false);
            life.transform.GetChild(7).gameObject.SetActive(false);
            life.transform.GetChild(8).gameObject.SetActive(false);
        }
        // This block is not part of the chain above, so it runs on any result of zero or below. It
        // needs life to have at least ten children.
        if (currunetHealth <= 0)
        {
            life.transform.GetChild(0).gameObject.SetActive(false);
            life.transform.GetChild(1).gameObject.SetActive(false);
            life.transform.GetChild(2).gameObject.SetActive(false);
            life.transform.GetChild(3).gameObject.SetActive(false);
            life.transform.GetChild(4).gameObject.SetActive(false);
            life.transform.GetChild(5).gameObject.SetActive(false);
            life.transform.GetChild(6).gameObject.SetActive(false);
            life.transform.GetChild(7).gameObject.SetActive(false);
            life.transform.GetChild(8).gameObject.SetActive(false);
            life.transform.GetChild(9).gameObject.SetActive(false);
            death();
        }
    }

    void death()
    {
        // Set first so that any later takeDamage call returns at once.
        isDead = true;
        anim.Play("Death");
        enemyAudio.clip = EdeathClip;
        enemyAudio.Play();
        // Turns off the agent so the corpse stops pathing. For enemies tagged "hitter", the sphere
        // collider is also disabled.
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        if (gameObject.tag == "hitter")
        {
            GetComponent<SphereCollider>().enabled = false;
        }
        // Timeline after death: the height is adjusted at 1.6 s, the level result is checked right
        // away, sinking starts at 3 s, and the object is destroyed 2 s after that.
        Invoke("resetPos", 1.6f);
        lvl_obj.checkResult();
        Invoke("startSinking", 3f);

    }

    void startSinking()
    {

        // Making the body kinematic and disabling its capsule collider lets it pass through the
        // floor as Update lowers it.
        GetComponent<Rigidbody>().isKinematic = true;
        cps_collider.enabled = false;
        isSinking = true;
        Destroy(gameObject, 2f);
    }
    void resetPos()
    {
        // Keeps x and z and sets the height to 0.3 below the player's current height.
        transform.position = new Vector3(transform.position.x, player.position.y - 0.3f, transform.position.z);
    }
}
