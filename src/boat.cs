using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class boat : NetworkBehaviour {

    public GameObject bullet;

    public float yMinSpeed = 1f;
    public float yMaxSpeed = 3f;
    public float turnSpeed = 90f;

    // Use this for initialization
    void Start () {
        // A boat starting on the server is a player joining, so the boats send their hulls again.
        if (isServer)
        {
            GameObject.Find("GM").GetComponent<GM>().addedNewPlayer = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if (!isLocalPlayer) return;

        float speed = Input.GetKey("w") ? yMaxSpeed : yMinSpeed;
        transform.Translate(Vector2.up * speed * Time.deltaTime);

        float turn = (Input.GetKey("a") ? 1 : 0) - (Input.GetKey("d") ? 1 : 0);
        transform.rotation = transform.rotation * Quaternion.Euler(0, 0, turn * turnSpeed * Time.deltaTime);
    }

    [Command]
    public void Cmd_Shoot(int direction)
    {
        // The bullet heads from the bow turned by the cannon's direction, and carries the shooter's netId.
        var shot = Instantiate(bullet, transform.position, transform.rotation * Quaternion.Euler(0, 0, direction));
        NetworkServer.Spawn(shot);
        shot.GetComponent<Bullet>().Rpc_SetPlayerID(netId);
    }

    public void QuickShot(int count)
    {
        StartCoroutine(QuickShots(count));
    }

    IEnumerator QuickShots(int count)
    {
        var kd = GetComponent<BoatKillsandDeaths>();
        for (int i = 0; i < count; i++)
        {
            Cmd_Shoot(kd.bsLeft.direction);
            Cmd_Shoot(kd.bsRight.direction);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void Flash(int distance)
    {
        // distance is in pixels, at Unity's 100 pixels a unit.
        transform.Translate(Vector2.up * (distance / 100f));
    }
}
