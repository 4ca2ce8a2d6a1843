/*
 * Lets each networked player choose one of the hulls in boats and keeps that choice visible on
 * every client. Start finds the six shared Ship buttons, hooks them to Cmd_SetCharacter only on
 * the local player's boat, and shows hull 0. The server stores the chosen index and broadcasts it
 * with Rpc_SetCharacter, which shows that hull and hides the rest. When GM flags a new player, the
 * server rebroadcasts every boat's stored index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class BoatSelect : NetworkBehaviour {

    public GameObject[] boats;
    public GameObject shipButton0;
    public GameObject shipButton1;
    public GameObject shipButton2;
    public GameObject shipButton3;
    public GameObject shipButton4;
    public GameObject shipButton5;

    public Button ship0;
    public Button ship1;
    public Button ship2;
    public Button ship3;
    public Button ship4;
    public Button ship5;

    GM gm;
    /// <summary>
    /// Server-side record of the chosen hull, kept so it can be resent to players who join later;
    /// it stays zero until a choice is made.
    /// </summary>
    private int index;

    private void Start()
    {
        gm = GameObject.Find("GM").GetComponent<GM>();

        shipButton0 = GameObject.Find("Ship0");
        shipButton1 = GameObject.Find("Ship1");
        shipButton2 = GameObject.Find("Ship2");
        shipButton3 = GameObject.Find("Ship3");
        shipButton4 = GameObject.Find("Ship4");
        shipButton5 = GameObject.Find("Ship5");

        ship0 = shipButton0.GetComponent<Button>();
        ship1 = shipButton1.GetComponent<Button>();
        ship2 = shipButton2.GetComponent<Button>();
        ship3 = shipButton3.GetComponent<Button>();
        ship4 = shipButton4.GetComponent<Button>();
        ship5 = shipButton5.GetComponent<Button>();

        // The shared buttons choose the local player's hull only.
        if (isLocalPlayer)
        {
            ship0.onClick.AddListener(()=> { Cmd_SetCharacter(0); });
            ship1.onClick.AddListener(()=> { Cmd_SetCharacter(1); });
            ship2.onClick.AddListener(()=> { Cmd_SetCharacter(2); });
            ship3.onClick.AddListener(()=> { Cmd_SetCharacter(3); });
            ship4.onClick.AddListener(()=> { Cmd_SetCharacter(4); });
            ship5.onClick.AddListener(()=> { Cmd_SetCharacter(5); });
        }

        for (int i = 0; i < boats.Length; i++)
        {
            boats[i].SetActive(false);
        }

        // Hull 0 is shown by default until the server sends a choice.
        boats[0].SetActive(true);
    }

    // Update is called once per frame
    void Update () {
        // The server sends every boat's stored index again so clients that joined later show the
        // chosen hulls. Clearing the flag limits this to one send per join.
        if (isServer && gm.addedNewPlayer)
        {
            foreach (var select in FindObjectsOfType<BoatSelect>()) select.Rpc_SetCharacter(select.index);
            gm.addedNewPlayer = false;
        }
    }

    [Command]
    public void Cmd_SetCharacter(int _index)
    {
        // Rejects indices outside boats, such as 6 when there are six hulls, before anything is
        // stored.
        if (_index < 0 || _index >= boats.Length)
        {
            return;
        }

        index = _index;
        Rpc_SetCharacter(_index);
    }

    [ClientRpc]
    public void Rpc_SetCharacter(int _index)
    {
        if (_index < 0 || _index >= boats.Length)
        {
            return;
        }

        // Hides every hull first so that exactly one stays active, whichever one was shown before.
        for (int i = 0; i < boats.Length; i++)
        {
            boats[i].SetActive(false);
        }

        boats[_index].SetActive(true);
    }



}
