// Stand-in for UNet in host mode: this process is the server and every client; commands and RPCs are plain calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Networking;

public class SyncVarAttribute : Attribute { }
public class CommandAttribute : Attribute { }
public class ClientRpcAttribute : Attribute { }

public struct NetworkInstanceId
{
    public uint Value;
    public override string ToString() => Value.ToString();
}

public class NetworkIdentity : Component
{
    public NetworkInstanceId netId;
    public bool isLocalPlayer;
}

public class NetworkBehaviour : MonoBehaviour
{
    public bool isServer => NetworkServer.active;
    public bool isLocalPlayer => GetComponent<NetworkIdentity>()?.isLocalPlayer ?? false;
    public NetworkInstanceId netId => GetComponent<NetworkIdentity>().netId;
}

public static class NetworkServer
{
    public static bool active;
    static uint lastId;

    public static void Spawn(GameObject obj) => obj.AddComponent<NetworkIdentity>().netId = new NetworkInstanceId { Value = ++lastId };

    public static GameObject FindLocalObject(NetworkInstanceId netId) =>
        Scene.Objects.FirstOrDefault(o => o.GetComponent<NetworkIdentity>()?.netId.Value == netId.Value);
}

public class NetworkManager : MonoBehaviour
{
    public static NetworkManager singleton;
    public static List<Transform> startPositions = new List<Transform>();
    public NetworkMatch matchMaker;
    int startPositionIndex;

    void Awake() { singleton = this; }

    public static void RegisterStartPosition(Transform start) => startPositions.Add(start);
    public void StartHost() => NetworkServer.active = true;
    public void StartMatchMaker() => matchMaker = gameObject.AddComponent<NetworkMatch>();

    // In turn; null when there are none.
    public Transform GetStartPosition() =>
        startPositions.Count == 0 ? null : startPositions[startPositionIndex++ % startPositions.Count];
}

// Stand-in for the matchmaking service, which cannot be had here: it only marks it started.
public class NetworkMatch : MonoBehaviour { }
