// Stand-in for Photon PUN 2 (Photon.Pun) and its realtime client (Photon.Realtime). Photon's cloud is
// a game server and is not rebuilt: there is one client, in this process, that is also the master
// client, with no network. Callbacks come on a later frame, RPCs run at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun;

public enum RpcTarget { All, MasterClient, AllBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
    readonly List<object> data;
    int read;

    public PhotonStream(bool write, object[] incomingData)
    {
        IsWriting = write;
        data = new List<object>(incomingData ?? new object[0]);
    }

    public bool IsWriting { get; }
    public void SendNext(object obj) => data.Add(obj);
    public object ReceiveNext() => data[read++];
}

public class MonoBehaviourPun : MonoBehaviour
{
    PhotonView view;

    /// <summary>The view on this object or its nearest parent.</summary>
    public PhotonView photonView
    {
        get
        {
            for (Transform t = transform; view == null && t != null; t = t.parent) view = t.GetComponent<PhotonView>();
            return view;
        }
    }
}

public class MonoBehaviourPunCallbacks : MonoBehaviourPun
{
    public virtual void OnConnectedToMaster() { }
    public virtual void OnJoinedLobby() { }
    public virtual void OnJoinedRoom() { }
    public virtual void OnLeftRoom() { }
    public virtual void OnMasterClientSwitched(Player newMasterClient) { }
}

public class PhotonView : MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    internal static int lastId;

    public int ViewID { get; }

    public PhotonView()
    {
        ViewID = ++lastId;
        views[ViewID] = this;
    }

    /// <summary>This client owns what it spawns and, as master, every scene object.</summary>
    public bool IsMine => true;

    public static PhotonView Find(int viewID) => views.GetValueOrDefault(viewID);

    internal override void OnRemoved() => views.Remove(ViewID);

    /// <summary>Every target is this client, so each [PunRPC] method of that name on the object runs now.</summary>
    public void RPC(string methodName, RpcTarget target, params object[] parameters)
    {
        bool found = false;
        foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.IsDefined(typeof(PunRPC)))
                    {
                        found = true;
                        m.Invoke(mb, parameters);
                    }
        if (!found) Debug.LogError($"PhotonView with ID {ViewID} has no RPC method named {methodName}.");
    }
}

public class PhotonTransformView : MonoBehaviour { }

public static class PhotonExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

public static class PhotonNetwork
{
    static bool connected;
    static readonly List<(int frame, Action<MonoBehaviourPunCallbacks> call)> pending = new List<(int, Action<MonoBehaviourPunCallbacks>)>();
    static PhotonHandler handler;

    public static int SendRate, SerializationRate;
    public static Player LocalPlayer { get; private set; } = new Player();
    public static Room CurrentRoom { get; private set; }
    public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }

    public static bool ConnectUsingSettings()
    {
        if (connected) return Fail("ConnectUsingSettings() failed. Can only connect while disconnected.");
        connected = true;
        return Later(c => c.OnConnectedToMaster());
    }

    public static bool JoinLobby() => connected ? Later(c => c.OnJoinedLobby()) : Fail("JoinLobby() failed. Not connected.");

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || CurrentRoom != null) return Fail("JoinOrCreateRoom failed. Client is not on the master server or is already in a room.");
        roomOptions ??= new RoomOptions();
        CurrentRoom = new Room { Name = roomName, MaxPlayers = roomOptions.MaxPlayers, IsVisible = roomOptions.IsVisible, IsOpen = roomOptions.IsOpen };
        return Later(c => c.OnJoinedRoom());
    }

    /// <summary>Leaving goes back to the master server, as PUN does, which takes a frame more.</summary>
    public static bool LeaveRoom()
    {
        if (CurrentRoom == null) return Fail("LeaveRoom() failed. Not in a room.");
        CurrentRoom = null;
        Later(c => c.OnLeftRoom());
        return Later(c => c.OnConnectedToMaster(), 2);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (CurrentRoom != null && prefab != null) return UnityEngine.Object.Instantiate(prefab, position, rotation);
        Fail($"Failed to Instantiate prefab: {prefabName}. " + (CurrentRoom == null ? "Client should be in a room." : "Verify the Prefab is in a Resources folder."));
        return null;
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        => Instantiate(prefabName, position, rotation, group, data);

    public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

    static bool Fail(string message)
    {
        Debug.LogError(message);
        return false;
    }

    static bool Later(Action<MonoBehaviourPunCallbacks> call, int frames = 1)
    {
        if (handler == null || handler.destroyed)
        {
            GameObject go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add((Time.frameCount + frames, call));
        return true;
    }

    /// <summary>Sends the callbacks that are due to every enabled callback target.</summary>
    internal static void Dispatch()
    {
        var due = pending.Where(p => p.frame <= Time.frameCount).ToArray();
        pending.RemoveAll(due.Contains);
        foreach (var p in due)
            foreach (MonoBehaviourPunCallbacks c in Engine.Live<MonoBehaviourPunCallbacks>())
                if (c.enabled) p.call(c);
    }

    internal static void Reset()
    {
        connected = false;
        pending.Clear();
        handler = null;
        CurrentRoom = null;
        LocalPlayer = new Player();
        PhotonView.lastId = 0;
    }
}

/// <summary>The hidden object that hands PUN's callbacks on, kept across scene loads.</summary>
class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.Dispatch();
}
