// Stand-in for Mirror, the networking library: the network flags a behaviour reads and the
// attributes the game's scripts carry. There is no network and no weaver: a [ClientRpc] method
// runs its body where it is called, as the host's own client would, and a [SyncVar] is a plain
// field.
using System;
using UnityEngine;

namespace Mirror
{
    // The host sets both flags; both true is Mirror's host mode, a server with its own local player.
    public class NetworkIdentity : MonoBehaviour
    {
        public bool isServer;
        public bool isLocalPlayer;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => GetComponentInParent<NetworkIdentity>().isServer;
        public bool isLocalPlayer => GetComponentInParent<NetworkIdentity>().isLocalPlayer;
    }

    public class SyncVarAttribute : Attribute
    {
    }

    public class ClientRpcAttribute : Attribute
    {
    }
}
