/*
 * Tracks a boat's health and handles its death and respawn. Bullet sets the bullet field and calls
 * TakeDamage. A hit that drops health to zero credits the bullet's owner with a kill on the
 * server, spawns a coin effect and starts Respawn. Respawn hides parts, counts a death, and after
 * three seconds restores health, position and parts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BoatStats : NetworkBehaviour {

    public GameObject addCoinEffect;

    public int maxHealth = 100;

    public GameObject bullet;

    //respawn variable
    private Transform _spawnPoint;
    [SyncVar]
    [SerializeField] private int currentHealth;
    [SyncVar]
    [SerializeField] private int kills;

    [SerializeField] private GameObject[] objsNeedToDisabled;
    [SyncVar]
    [SerializeField] private int deaths;

    /// <summary>
    /// Set from death until respawn finishes, so further hits during the three-second wait cannot
    /// trigger a second kill and death.
    /// </summary>
    private bool isDead;

    private void Start()
    {
        currentHealth = maxHealth;
    }

    private void Update()
    {
    }

    public void TakeDamage(int damage)
    {
        currentHealth -= damage;

        if (currentHealth <= 0 && !isDead)
        {
            // The killer is read from the bullet that caused this hit, which Bullet assigns just
            // before calling TakeDamage.
            var id = bullet.GetComponent<Bullet>().playerID;
            if (isServer) NetworkServer.FindLocalObject(id).GetComponent<BoatKillsandDeaths>().AddKills();
            Instantiate(addCoinEffect, transform.position, Quaternion.identity);
            Respawn();
        }
    }

    private void Respawn()
    {
        isDead = true;
        for (int i = 0; i < objsNeedToDisabled.Length; i++)
        {
            objsNeedToDisabled[i].SetActive(false);    
        }

        gameObject.GetComponent<BoatKillsandDeaths>().AddDeaths();

        _spawnPoint = NetworkManager.singleton.GetStartPosition();
        StartCoroutine(SettingRespawn());
    }

   IEnumerator SettingRespawn()
    {
        yield return new WaitForSeconds(3);
        currentHealth = maxHealth;

        if(_spawnPoint != null)
        {
            transform.position = _spawnPoint.position;
            transform.rotation = _spawnPoint.rotation;
        }
        else
        {
            // Without a registered start position, the boat returns to the world origin.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        for (int i = 0; i < objsNeedToDisabled.Length; i++)
        {
            objsNeedToDisabled[i].SetActive(true);
        }

        isDead = false;
    }

    public int GetCurrentHealth()
    {
        return currentHealth;
    }
}
