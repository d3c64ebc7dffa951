/*
 * Ranged attack for an enemy: Update fires at the selected player when the cooldown has passed,
 * both are alive and the player is within trgt_Distance. Each shot plays a sound, spawns
 * short-lived particles and casts a ray forward, damaging whatever it hits if that has
 * playerHealth. A line renderer draws the shot briefly.
 */
using UnityEngine;

public class enemyShooting : MonoBehaviour
{

    lvlManager lvl_obj;
    public float trgt_Distance;
    float distance;
    enemyHealth ehealth_obj;
    GameObject player;
    bool shoot;

    public GameObject shootparticles;
    public GameObject shootparticleposition;
    public GameObject shootparticleclone;

    float timer;
    Ray shootRay;
    RaycastHit shootHit;
    LineRenderer gunLine;
    AudioSource gunAudio;
    Light gunLight;

    public int damagerPerShoot = 5;
    public float timeBtwBullets = 0.15f;
    public float range = 100f;
    float effectsDisplayTime = 0.2f;
    public Animator p_anim;

    void Awake()
    {
        lvl_obj = FindObjectOfType<lvlManager>();
        ehealth_obj = GetComponentInParent<enemyHealth>();
        player = lvl_obj.players[PlayerPrefs.GetInt("player")].gameObject;
        // Overwrites any value set in the Inspector, so shots start only within 50 units.
        trgt_Distance = 50f;
        gunLine = GetComponent<LineRenderer>();
        gunAudio = GetComponent<AudioSource>();
        gunLight = GetComponent<Light>();
    }
    void Update()
    {
        timer += Time.deltaTime;
        distance = Vector3.Distance(transform.position, player.transform.position);
        if (timer > timeBtwBullets &&
           player.GetComponent<playerHealth>().currentHealth > 0 &&
           ehealth_obj.currunetHealth > 0
           && distance < trgt_Distance)
        {
            shootBullet();

        }

        // The line is hidden once the timer reaches 0.15 × 0.2 = 0.03 s with the defaults, so each
        // shot's line shows for only a few frames.
        if (timer >= timeBtwBullets * effectsDisplayTime)
        {
            disableEffects();
        }
    }

    public void disableEffects()
    {
        gunLine.enabled = false;

    }
    void shootBullet()
    {
        timer = 0f;
        gunAudio.Play();

        // The particle clone is removed after 0.2 s, so repeated shots do not pile up.
        shootparticleclone = Instantiate(shootparticles, shootparticleposition.transform.position, shootparticleposition.transform.rotation);
        Destroy(shootparticleclone, 0.2f);

        gunLine.enabled = true;
        gunLine.SetPosition(0, transform.position);
        shootRay.origin = transform.position;
        shootRay.direction = transform.forward;
        // The ray follows this object's forward axis, not a direct line to the player, so it hits
        // only when the enemy is facing the player.
        if (Physics.Raycast(shootRay, out shootHit, range))
        {

            playerHealth p_health = shootHit.collider.GetComponent<playerHealth>();
            // Only colliders with playerHealth take damage; other hits just end the drawn line.
            if (p_health != null)
            {
                p_health.takeDamage(damagerPerShoot);
            }
            gunLine.SetPosition(1, shootHit.point);
        }
        else
        {
            // On a miss, the line runs the full range, 100 units by default.
            gunLine.SetPosition(1, shootRay.origin + shootRay.direction * range);
        }

    }
}
