/*
 * Fires this cannon side of the parent boat, either on the local player's B key or when a
 * Player-tagged collider enters its trigger, passing this cannon's direction to Cmd_Shoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatFire : MonoBehaviour {

    private boat bs;
    private AudioSource _audio;

    public int direction;
    public float fireRate = 1f;

    private float tempTime;

    private void Awake()
    {
        bs = GetComponentInParent<boat>();
        _audio = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown("b") && bs.isLocalPlayer)
        {
            bs.Cmd_Shoot(direction);
        }
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            var time = Time.time;
            // Only trigger shots are throttled: with fireRate 1 and the last shot at 5.0s, a
            // contact at 5.8s is ignored and one at 6.1s fires.
            if (time - tempTime > fireRate)
            {
                bs.Cmd_Shoot(direction);

                _audio.Play();
                tempTime = time;
            }
        }
    }
}
