// Stand-in for Mirror in host mode: Commands and ClientRpcs run as plain calls, a changed SyncVar runs its hook at the end of the frame, and spawning starts an object's client side.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public class CommandAttribute : Attribute
    {
    }

    public class ClientRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        FieldInfo[] syncVars;
        object[] synced;

        public bool isLocalPlayer { get; private set; }

        public virtual void OnStartClient()
        {
        }

        internal void Spawn(bool localPlayer)
        {
            isLocalPlayer = localPlayer;
            syncVars = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.GetCustomAttribute<SyncVarAttribute>()?.hook != null).ToArray();
            synced = syncVars.Select(f => f.GetValue(this)).ToArray();
            OnStartClient();
        }

        internal override void EndOfFrame()
        {
            if (syncVars == null)
            {
                return;
            }
            for (int i = 0; i < syncVars.Length; i++)
            {
                object old = synced[i];
                synced[i] = syncVars[i].GetValue(this);
                if (!Equals(old, synced[i]))
                {
                    Call(syncVars[i].GetCustomAttribute<SyncVarAttribute>().hook, old, synced[i]);
                }
            }
        }
    }

    public static class NetworkServer
    {
        /// <summary>
        /// Starts only the NetworkBehaviours on this object and needs neither a NetworkIdentity nor
        /// an active server, whereas Mirror's Spawn refuses without both.
        /// </summary>
        public static void Spawn(GameObject obj, bool isLocalPlayer = false)
        {
            foreach (var behaviour in obj.components.OfType<NetworkBehaviour>())
            {
                behaviour.Spawn(isLocalPlayer);
            }
        }
    }
}
