using System.Linq;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the game, each run from the start as a player would, with its typed commands.</summary>
public class JobTests
{
    internal static void Do(params string[] commands)
    {
        foreach (string command in commands) Play.Run(command);
    }

    /// <summary>From the start: the lobby form left empty, EnterRoom clicked; gives the spawned player.</summary>
    internal static GameObject Enter()
    {
        Play.Start();
        Do("click EnterRoom", "wait 0.1");
        return GameObject.Find("Capsule(Clone)");
    }

    [Fact]
    public void AnEmptyLobbyFormJoinsRoomMForFourAndSpawnsTheOwnPlayer()
    {
        Play.Start();
        Assert.NotNull(GameObject.Find("LobbyPanel"));
        Do("click EnterRoom", "wait 0.1");
        GameObject player = GameObject.Find("Capsule(Clone)");
        Assert.Equal("m", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.True(PhotonNetwork.CurrentRoom.IsVisible && PhotonNetwork.CurrentRoom.IsOpen);
        Assert.NotEmpty(PhotonNetwork.NickName);
        Assert.Null(GameObject.Find("LobbyCamera"));
        Assert.Null(GameObject.Find("LobbyPanel"));
        Assert.Single(Engine.Objects, g => g.name == "Capsule(Clone)");
        Assert.True(player.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(player.GetComponent<SimpleCharacterController>().enabled);
    }
}
