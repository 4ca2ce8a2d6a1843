/*
 * Prepares match creation: Start takes the shared NetworkManager, starts its matchmaker if none
 * exists, and caches the child InputField; SetRoomName then copies that field's text into roomName
 * rather than using its parameter.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CreatGame : MonoBehaviour
{

    private NetworkManager networkMG;
    public string roomName;
    public uint roomSize = 4;

    private InputField inputField;


    // Use this for initialization
    void Start()
    {
        networkMG = NetworkManager.singleton;
        if (networkMG.matchMaker == null)
        {
            networkMG.StartMatchMaker();
        }


        inputField = GetComponentInChildren<InputField>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetRoomName(string _name)
    {
        roomName = inputField.text;
    }
}
