// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon) and Photon's cloud: one local
// player, master of its room, and no real network. Calls answer with their callbacks on a later frame; RPCs run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    public class Player
    {
        public string NickName { get; set; }
        public override string ToString() => NickName;
    }

    public class RoomInfo
    {
        public RoomInfo(string name, int playerCount) { Name = name; PlayerCount = playerCount; }
        public string Name { get; }
        public int PlayerCount { get; set; }
        public bool RemovedFromList { get; set; }
    }

    public class RoomOptions { }
    public class TypedLobby { }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    public enum RpcTarget { All }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        readonly Queue<object> data = new Queue<object>();
        public bool IsWriting { get; set; }
        public void SendNext(object obj) => data.Enqueue(obj);
        public object ReceiveNext() => data.Dequeue();
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        internal Player owner;
        public Player Owner => owner ?? PhotonNetwork.LocalPlayer;
        public bool IsMine => Owner == PhotonNetwork.LocalPlayer;

        /// <summary>
        /// Unlike PUN, the target is ignored and nothing reaches other clients: every [PunRPC]
        /// method of this name on the object's scripts runs locally at once.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>().ToList())
                foreach (MethodInfo method in m.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    if (method.Name == methodName && method.GetCustomAttribute<PunRPC>(true) != null)
                        method.Invoke(m, parameters);
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
    }

    public static class PhotonNetwork
    {
        public static Player LocalPlayer = new Player();
        public static bool IsConnected;
        // The cloud's rooms, as every player sees them.
        public static readonly List<RoomInfo> cloudRooms = new List<RoomInfo>();
        static int lastViewID;

        static void Answer(Action<MonoBehaviourPunCallbacks> callback) => EngineLoop.nextFrame.Add(() =>
        {
            foreach (MonoBehaviourPunCallbacks c in EngineLoop.Live<MonoBehaviourPunCallbacks>().ToList())
                if (c.enabled && c.gameObject.activeInHierarchy) callback(c);
        });

        public static bool ConnectUsingSettings()
        {
            IsConnected = true;
            Answer(c => c.OnConnectedToMaster());
            return true;
        }

        public static bool JoinLobby()
        {
            Answer(c => c.OnJoinedLobby());
            Answer(c => c.OnRoomListUpdate(cloudRooms.ToList()));
            return true;
        }

        // Host: another player opened, changed or closed a room; the lobby hears of that room alone, as Photon sends only changes.
        public static void AnnounceCloudRoom(RoomInfo room) => Answer(c => c.OnRoomListUpdate(new List<RoomInfo> { room }));

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            // A taken name returns false here, whereas PUN sends the request and reports the
            // failure later through OnCreateRoomFailed.
            if (cloudRooms.Any(r => r.Name == roomName)) return false;
            cloudRooms.Add(new RoomInfo(roomName, 1));
            Answer(c => c.OnJoinedRoom());
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            RoomInfo room = cloudRooms.FirstOrDefault(r => r.Name == roomName);
            if (room == null) return false;
            room.PlayerCount++;
            Answer(c => c.OnJoinedRoom());
            return true;
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
            => JoinRoom(roomName) || CreateRoom(roomName, roomOptions, typedLobby);

        public static void LoadLevel(string levelName) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);

        /// <summary>
        /// PUN refuses to instantiate outside a room, while this stub clones the prefab regardless
        /// and ignores the group argument.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            return UnityEngine.Object.Clone(Resources.Load<GameObject>(prefabName), null, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
                foreach (PhotonView view in Views(go))
                {
                    view.owner = LocalPlayer;
                    view.ViewID = ++lastViewID;
                }
            });
        }

        static IEnumerable<PhotonView> Views(GameObject go) => go.components.OfType<PhotonView>()
            .Concat(go.transform.children.SelectMany(t => Views(t.gameObject)));

        /// <summary>
        /// Only a local Destroy, without PUN's ownership check or network removal.
        /// </summary>
        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }
}
