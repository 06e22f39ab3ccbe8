/*
 * Connects to Photon at startup and shows the lobby UI once the master server is reached. The form
 * fields then join or create a room, and entering it spawns the local player's networked capsule.
 * If the local client becomes master client, it leaves the room and reloads the first scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SceneManagement;

public class NetworkManager : MonoBehaviourPunCallbacks
{
    //UI
    public TMP_InputField playerName;
    public TMP_InputField roomName;
    public TMP_InputField maxPlayer;
    public Toggle roomVisible;
    public Toggle roomCanEnter;
    //transform
    public Transform[] spawnPoints;
    //gameObject
    public GameObject lobbyCam;
    public GameObject lobbyPanel;
    public GameObject canvas;
    void Awake()
    {
        PhotonNetwork.ConnectUsingSettings();
        print("ayarlarEklendi");
        // Twenty packets and twenty OnPhotonSerializeView passes per second.
        PhotonNetwork.SendRate = 20;
        PhotonNetwork.SerializationRate = 20;
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        print("lobbyeGirildi");
        PhotonNetwork.JoinLobby();
        canvas.SetActive(true);
        lobbyPanel.SetActive(true);
    }
    public override void OnJoinedRoom()
    {
        lobbyCam.SetActive(false);
        lobbyPanel.SetActive(false);
        PhotonNetwork.NickName = playerName.text;
        base.OnJoinedRoom();
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to
        // spawnPoints.Length - 1.
        int spawnPicker = Random.Range(0, spawnPoints.Length);
        PhotonNetwork.Instantiate("Capsule", spawnPoints[spawnPicker].position, transform.rotation);
        print("odayaGirdi+" + PhotonNetwork.CurrentRoom.Name + "+" + PhotonNetwork.NickName);
    }


    public void EnterRoomForButton()
    {
        // MaxPlayers is a byte, so empty, non-numeric or out-of-range text (outside 0–255) becomes
        // "4" before the byte.Parse below.
        if (!byte.TryParse(maxPlayer.text, out _))
        {
            maxPlayer.text = "4";
        }
        if (playerName.text == "")
        {
            // A blank name becomes a random float as text, for example "523.4187".
            playerName.text = Random.Range(0f, 999f).ToString();
        }
        RoomOptions roomOptions = new RoomOptions { MaxPlayers = byte.Parse(maxPlayer.text), IsVisible = roomVisible.isOn, IsOpen = roomCanEnter.isOn };
        OnJoinedLobby();
        if (roomName.text == "")
        {
            roomName.text = "m";
        }
        PhotonNetwork.JoinOrCreateRoom(roomName.text, roomOptions, TypedLobby.Default);
        print("OdaOlustu");
    }


    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        Debug.Log("Master client changed to: " + newMasterClient.NickName);
        // Only the client that takes over as master runs this exit.
        if (newMasterClient.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber)
        {
            LeaveRoomForAllPlayers();
        }
    }
    private void LeaveRoomForAllPlayers()
    {
        PhotonNetwork.LeaveRoom();
        lobbyPanel.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Debug.Log("Left the room for all players.");
        SceneManager.LoadScene(0); // Loading the scene with index 0
    }

}
