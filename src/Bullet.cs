/*
 * A projectile that the server moves along its local up axis and destroys after five seconds. On
 * hitting a Player it plays a sound, hands itself to that boat's BoatStats for kill credit, and
 * deals 10 damage.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Bullet : NetworkBehaviour {

    public float speed = 1;

    private AudioSource _audio;

    /// <summary>
    /// Set through Rpc_SetPlayerID; BoatStats reads it to find whom to credit for a kill.
    /// </summary>
    public NetworkInstanceId playerID;

    // Use this for initialization
    void Start()
    {
        _audio = GetComponent<AudioSource>();
        Debug.Log("Bullet is created by:" + playerID);
       
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        if (!isServer) return;

        transform.Translate(Vector2.up * speed * Time.deltaTime);
        Destroy(gameObject, 5f);
    }





    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            _audio.Play();
            var bs = collision.gameObject.GetComponent<BoatStats>();
            bs.bullet = gameObject;
            bs.TakeDamage(10);
            Destroy(gameObject, 0.6f);
        }
    }

    [ClientRpc]
    public void Rpc_SetPlayerID(NetworkInstanceId _id)
    {
        playerID = _id;
    }
}
