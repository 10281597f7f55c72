/*
 * Each frame, sets the camera's visible layers from the network role: layer 0, plus the server or
 * client layer while connected as one.
 */
using System;
using UnityEngine;

[Serializable]
public class PeerCullingMask : MonoBehaviour
{
    public PeerCullingMask()
    {
        ServerMask = 14;
        ClientMask = 15;
        Player = 9;
    }

    public void Start()
    {
    }

    public void Update()
    {
        if (Network.peerType == NetworkPeerType.Server)
            this.camera.cullingMask = 1 << ServerMask | 1;
        if (Network.peerType == NetworkPeerType.Client)
            this.camera.cullingMask = 1 << ClientMask | 1;
        if (Network.peerType == NetworkPeerType.Disconnected)
            this.camera.cullingMask = 1;
    }

    public void Main()
    {
    }

    public int ServerMask;
    public int ClientMask;
    public int Player;
}
