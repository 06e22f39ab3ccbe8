using System.Linq;
using CMF;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of the game, each run from the start as a player would, with its typed commands.</summary>
public class JobTests
{
    internal static void Do(params string[] commands)
    {
        foreach (string command in commands) Play.Run(command);
    }

    /// <summary>From the start: the lobby form left empty, EnterRoom clicked; gives the player's Character.</summary>
    internal static Character Enter()
    {
        Play.Start();
        Do("click EnterRoom", "wait 0.1");
        return Object.FindAnyObjectByType<Character>();
    }

    internal static GameObject Get(string name) => Engine.Objects.First(g => g.name == name);

    /// <summary>Holds Tab for the main menu, clicks the buttons given as "Selector N", lets Tab go.</summary>
    internal static void Menu(params string[] buttons)
    {
        Do("down Tab", "wait 0.4");
        foreach (string button in buttons) Do("click " + button);
        Do("up Tab");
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

    [Fact]
    public void EOpensTheLookedAtDoorLeftOrRightAndClosesItAgain()
    {
        Enter();
        Do("look LeftDoor", "press E", "look RightDoor", "press E", "wait 1.2");
        Assert.Equal(270, Get("LeftDoor").transform.localEulerAngles.y, 2);
        Assert.Equal(90, Get("RightDoor").transform.localEulerAngles.y, 2);
        Do("press E", "wait 1.2");
        Assert.Equal(0, Get("RightDoor").transform.localEulerAngles.y, 2);
        Assert.False(Get("RightDoor").GetComponent<DoorManager>().isOpen);
    }

    [Fact]
    public void TabMenusPickToolsAndPiecesAndATapPutsThemAway()
    {
        Character player = Enter();
        UiManager ui = player.GetComponent<UiManager>();
        Do("down Tab", "wait 0.4");
        Assert.True(Get("MainSelectorButton2").activeSelf);
        Assert.Equal(2, ui.sens.cameraSpeed);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("click MainSelector 1");
        Assert.Equal(State.axe, player.state);
        Assert.True(player.axe.activeSelf);
        Do("click MainSelector 2");
        Assert.Equal(State.destroy, player.state);
        Assert.True(player.destroyHammer.activeSelf);
        Do("click MainSelector 0", "click BuildSelector 3", "up Tab");
        Assert.Equal(State.build, player.state);
        Assert.True(player.hammer.activeSelf);
        Assert.Equal("StairsPreview(Clone)", player.GetComponent<BuildMod>().groundHitObj.transform.GetChild(0).name);
        Assert.False(Get("MainSelectorButton0").activeSelf || Get("BuildSelectorButton0").activeSelf);
        Assert.Equal(250, ui.sens.cameraSpeed);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Do("press Tab");
        Assert.Equal(State.idle, player.state);
        Assert.False(player.axe.activeSelf || player.hammer.activeSelf || player.destroyHammer.activeSelf);
        Assert.Equal(0, player.GetComponent<BuildMod>().groundHitObj.transform.childCount);

        NetworkManager before = Object.FindAnyObjectByType<NetworkManager>();
        Do("press F1");
        Assert.NotSame(before, Object.FindAnyObjectByType<NetworkManager>());
        Assert.Null(GameObject.Find("Capsule(Clone)"));
    }

    [Fact]
    public void TheAxeCutsEachTreeIntoALogHalfASecondAfterTheSwingStarts()
    {
        Character player = Enter();
        Menu("MainSelector 1");
        foreach (string tree in new[] { "Tree1", "Tree2" })
        {
            Do("look " + tree, "down Mouse0");
            Assert.Equal("Untagged", Get(tree).tag);
            Assert.Equal("HammerAnim", player.toolAnims.currentState);
            Do("wait 0.6", "up Mouse0");
            Assert.False(Get(tree).activeSelf);
            Assert.Equal("null", player.toolAnims.currentState);
        }
        GameObject[] logs = Engine.Objects.Where(g => g.name == "LogParent(Clone)").ToArray();
        Assert.Equal(2, logs.Length);
        Assert.Equal(Get("LogSpot2").transform.position.z, logs[1].transform.position.z, 3);
    }

    [Fact]
    public void TheDestroyHammerBreaksEachRockWithoutALog()
    {
        Enter();
        Menu("MainSelector 2");
        foreach (string rock in new[] { "Rock1", "Rock2" })
        {
            Do("look " + rock, "press Mouse0");
            Assert.True(Get(rock).activeSelf);
            Do("wait 0.5");
            Assert.False(Get(rock).activeSelf);
        }
        Assert.DoesNotContain(Engine.Objects, g => g.name == "LogParent(Clone)");
    }

    [Fact]
    public void EachPieceIsBuiltOnTheGroundWhereThePlayerLooks()
    {
        Enter();
        for (int i = 0; i < 4; i++)
        {
            Menu("MainSelector 0", "BuildSelector " + i);
            Do("look 1.3 0 2", "axis Mouse ScrollWheel 0.1", "axis Mouse ScrollWheel 0", "press Mouse0", "wait 0.4", "press Escape");
            GameObject piece = Get(GameScene.Pieces[i] + "(Clone)");
            Assert.Equal(1.25f, piece.transform.position.x, 3);
            Assert.Equal(1.75f, piece.transform.position.z, 3);
            Assert.Equal((350 + 350 * i) % 360, piece.transform.eulerAngles.y, 2);
        }
    }
}
