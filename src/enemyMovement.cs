/*
 * Drives an enemy toward the selected player with its NavMeshAgent while both are alive, turning
 * to face the player. Once either one dies, the agent is switched off, and when the player is dead
 * the enemy plays Idle.
 */
using UnityEngine;

public class enemyMovement : MonoBehaviour {

    lvlManager lvl_obj;
    Transform player;
    UnityEngine.AI.NavMeshAgent nav;
    playerHealth p_health;
    enemyHealth e_health;
    Animator e_Anim;
    public float target_distance;
    float distance;
    bool setNav;
    void Awake () {
        lvl_obj = FindObjectOfType<lvlManager>();
        e_Anim = GetComponent<Animator>();
        player = lvl_obj.players[PlayerPrefs.GetInt("player")].gameObject.transform;
        p_health = player.GetComponent<playerHealth>();
        e_health = GetComponent<enemyHealth>();
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();
	}
	void Start () {
        e_Anim.Play("walkShoot");
	}
	void Update () {
        if (p_health.currentHealth > 0 && e_health.currunetHealth > 0)
        {
            // The destination is renewed every frame, so the path follows a moving player.
            nav.SetDestination(player.position);
            transform.LookAt(player.position);
        }
        else
        {
            // Once disabled, the agent is not re-enabled here, even if health values change later.
            nav.enabled = false;
        }
        if (p_health.currentHealth <= 0)
        {
            // Runs every frame once the player is dead, whether or not the enemy itself is alive.
            e_Anim.Play("Idle");
            
        }
    }
}
