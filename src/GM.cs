using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GM : NetworkBehaviour
{

    //Shared Vars
    [SyncVar]
    public float windRot;

    [SyncVar]

    public bool addedNewPlayer;


    public float updateRate = 2.0f;  //How fast our network updates;
    private float lastTime = 0;   //wehn we last updated it
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        float now = Time.time;
        if (now - lastTime > updateRate)
        {
            // Only the host writes windRot; the SyncVar sends each new value to clients.
            if (isServer) //if we are the HOST
            {
                Debug.Log("wind changed");
                ChangeWind();
            }
            lastTime = now;
        }
    }

    private void ChangeWind()
    {
        // Integer overload of Random.Range: gives a whole number from 0 to 359, stored as a float.
        this.windRot = Random.Range(0, 360);
    }

    public float getWindRot()
    {
        return this.windRot;
    }
}
