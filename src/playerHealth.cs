/*
 * Holds the player's health, set to startingHealth on Awake; takeDamage subtracts from it and
 * reports the first fall to zero or below to the gameplay UI as a failure.
 */
using UnityEngine;

public class playerHealth : MonoBehaviour
{
    uiManagerGameplay ui_obj;
    public int startingHealth = 100;
    public int currentHealth;
    bool isDead;

    void Awake()
    {
        ui_obj = FindObjectOfType<uiManagerGameplay>();
        currentHealth = startingHealth;
    }

    public void takeDamage(int amount)
    {
        currentHealth -= amount;
        // The level fails once, the first time health reaches 0.
        if (currentHealth <= 0 && !isDead)
        {
            isDead = true;
            ui_obj.onFail();
        }
    }
}
