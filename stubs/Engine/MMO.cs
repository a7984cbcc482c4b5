// Stand-in for the MMO network layer (NetworkManagerMMO, NetworkAuthenticatorMMO, Player); the game server behind it is not rebuilt.
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public enum NetworkState
{
    Offline,
    Handshake
}

[Serializable]
public class ServerInfo
{
    public string name;
    public string ip;
}

public class NetworkManagerMMO : MonoBehaviour
{
    public NetworkState state = NetworkState.Offline;
    public List<ServerInfo> serverList = new List<ServerInfo>();
    public string networkAddress = "localhost";
    public bool isNetworkActive;
    public string clientAddress;

    public bool IsConnecting()
    {
        return isNetworkActive && state == NetworkState.Offline;
    }

    public void StartClient()
    {
        isNetworkActive = true;
        state = NetworkState.Handshake;
        clientAddress = networkAddress;
        Debug.Log("StartClient: connecting to " + clientAddress);
    }
}

public class NetworkAuthenticatorMMO : MonoBehaviour
{
    public string loginAccount;
}

public class Player : NetworkBehaviour
{
    public static Player localPlayer;
    public string partyInvite;

    public override void OnStartClient()
    {
        if (isLocalPlayer)
        {
            localPlayer = this;
        }
    }

    [Command]
    public void CmdPartyInvite(string otherName)
    {
        partyInvite = otherName;
    }
}
