/*
 * Drives the game through the same typed commands a player would give, then checks the scene
 * objects, the Photon room, the cursor and component fields with xUnit. Every test begins from
 * Play.Start, most of them through Enter, which also clicks EnterRoom and hands back the spawned
 * Character. Menu wraps the hold-Tab steps that open the selectors. Parallel runs are switched off
 * for the assembly, so tests that share the static Engine, PhotonNetwork and Cursor state run one
 * at a time.
 */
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
    /// <summary>
    /// Commands run strictly in order, so each one sees the scene the previous one left.
    /// </summary>
    internal static void Do(params string[] commands)
    {
        foreach (string command in commands) Play.Run(command);
    }

    /// <summary>From the start: the lobby form left empty, EnterRoom clicked; gives the player's Character.</summary>
    internal static Character Enter()
    {
        Play.Start();
        Do("click EnterRoom");
        return Object.FindAnyObjectByType<Character>();
    }

    /// <summary>
    /// First throws if no object has this name; with duplicate names, the earliest in
    /// Engine.Objects wins.
    /// </summary>
    internal static GameObject Get(string name) => Engine.Objects.First(g => g.name == name);

    /// <summary>Holds Tab for the main menu, clicks the buttons given as "Selector N", lets Tab go.</summary>
    internal static void Menu(params string[] buttons)
    {
        // The 0.4 s wait comes before any click; the menu test checks after this same wait that
        // the selector buttons are active.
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
        // Single fails if the player capsule is spawned more than once, not only if it is missing.
        Assert.Single(Engine.Objects, g => g.name == "Capsule(Clone)");
        Assert.True(player.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(player.GetComponent<SimpleCharacterController>().enabled);
    }

    [Fact]
    public void EOpensTheLookedAtDoorLeftOrRightAndClosesItAgain()
    {
        Enter();
        // Both doors are opened before the single 1.2 s wait, so they swing together; 270 and 90
        // show that they turn in opposite directions.
        Do("look LeftDoor", "press E", "look RightDoor", "press E", "wait 1.2");
        Assert.Equal(270, Get("LeftDoor").transform.localEulerAngles.y, 2);
        Assert.Equal(90, Get("RightDoor").transform.localEulerAngles.y, 2);
        // RightDoor is still the looked-at door, so this E closes it and clears isOpen.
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
        // While Tab is held, the camera speed is 2 and the cursor is free; after the release
        // below, they are back to 250 and Locked.
        Assert.Equal(2, ui.sens.cameraSpeed);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("click MainSelector 1");
        Assert.Equal(State.axe, player.state);
        Assert.True(player.axe.activeSelf);
        Do("click MainSelector 2");
        Assert.Equal(State.destroy, player.state);
        Assert.True(player.destroyHammer.activeSelf);
        // MainSelector 0 opens the build selector, and BuildSelector 3 puts the stairs preview
        // under groundHitObj.
        Do("click MainSelector 0", "click BuildSelector 3", "up Tab");
        Assert.Equal(State.build, player.state);
        Assert.True(player.hammer.activeSelf);
        Assert.Equal("StairsPreview(Clone)", player.GetComponent<BuildMod>().groundHitObj.transform.GetChild(0).name);
        Assert.False(Get("MainSelectorButton0").activeSelf || Get("BuildSelectorButton0").activeSelf);
        Assert.Equal(250, ui.sens.cameraSpeed);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // A tap of Tab with no click in between drops the tool state to idle and removes the
        // preview child.
        Do("press Tab");
        Assert.Equal(State.idle, player.state);
        Assert.False(player.axe.activeSelf || player.hammer.activeSelf || player.destroyHammer.activeSelf);
        Assert.Equal(0, player.GetComponent<BuildMod>().groundHitObj.transform.childCount);

        NetworkManager before = Object.FindAnyObjectByType<NetworkManager>();
        // F1 yields a different NetworkManager instance and no player capsule, which is why the
        // old instance is kept for the NotSame check.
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
            // The tree loses its tag and the hammer animation starts on the mouse press itself;
            // the tree is gone only after the 0.6 s wait.
            Do("look " + tree, "down Mouse0");
            Assert.Equal("Untagged", Get(tree).tag);
            Assert.Equal("HammerAnim", player.toolAnims.currentState);
            Do("wait 0.6", "up Mouse0");
            Assert.False(Get(tree).activeSelf);
            Assert.Equal("null", player.toolAnims.currentState);
        }
        GameObject[] logs = Engine.Objects.Where(g => g.name == "LogParent(Clone)").ToArray();
        Assert.Equal(2, logs.Length);
        // logs[1] is the second log in Engine.Objects order, and it is expected to lie at
        // LogSpot2's z to 3 decimals.
        Assert.Equal(Get("LogSpot2").transform.position.z, logs[1].transform.position.z, 3);
    }

    [Fact]
    public void TheDestroyHammerBreaksEachRockWithoutALog()
    {
        Enter();
        Menu("MainSelector 2");
        foreach (string rock in new[] { "Rock1", "Rock2" })
        {
            // The rock is still active right after the click and is gone after 0.5 s; no LogParent
            // may appear for rocks.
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
            // The scroll is sent as 0.1 and then 0, so it counts as one step; Escape ends each
            // placement before the next loop.
            Do("look 1.3 0 2", "axis Mouse ScrollWheel 0.1", "axis Mouse ScrollWheel 0", "press Mouse0", "wait 0.4", "press Escape");
            GameObject piece = Get(GameScene.Pieces[i] + "(Clone)");
            Assert.Equal(1.25f, piece.transform.position.x, 3);
            Assert.Equal(1.75f, piece.transform.position.z, 3);
            // The expected yaw falls by 10° each loop: 350, 340, 330 and 320 for i = 0 to 3, so
            // every scroll step turns by -10° and the turn carries over to the next piece.
            Assert.Equal((350 + 350 * i) % 360, piece.transform.eulerAngles.y, 2);
        }
    }

    [Fact]
    public void BecomingMasterLeavesTheRoomForTheLobbyOfAReloadedScene()
    {
        Enter();
        // The callback is invoked directly with the local player; the cursor unlocks at once, but
        // the room and capsule are gone only after the 0.1 s wait.
        Object.FindAnyObjectByType<NetworkManager>().OnMasterClientSwitched(PhotonNetwork.LocalPlayer);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("wait 0.1");
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.Null(GameObject.Find("Capsule(Clone)"));
        Assert.NotNull(GameObject.Find("LobbyPanel"));
    }

    [Fact]
    public void ETakesTheBoxAndALogToTheHandAndDropsThemAndTheLogIsFlung()
    {
        Character player = Enter();
        PickUpMechanic pick = player.GetComponent<PickUpMechanic>();
        GameObject box = Get("Box");
        Do("look Box", "press E");
        // Held objects are parented to the hand, lose their tag and physics, and have their
        // Collider and PhotonTransformView turned off; the second E undoes each of these.
        Assert.Same(pick.hand, box.transform.parent);
        Assert.Equal(State.pick, player.state);
        Assert.Equal("Untagged", box.tag);
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        Assert.False(box.GetComponent<Collider>().enabled || box.GetComponent<PhotonTransformView>().enabled);
        Do("press E");
        Assert.Null(box.transform.parent);
        Assert.Equal("pickuble", box.tag);
        Assert.False(box.GetComponent<Rigidbody>().isKinematic);
        Assert.True(box.GetComponent<Collider>().enabled && box.GetComponent<PhotonTransformView>().enabled);

        Menu("MainSelector 1");
        // Tab puts the axe away after the cut, so the following E picks up the new log into logPos
        // rather than swinging.
        Do("look Tree1", "down Mouse0", "wait 0.6", "up Mouse0", "press Tab", "look LogParent(Clone)", "press E");
        GameObject log = Get("LogParent(Clone)");
        Assert.Same(pick.logPos, log.transform.parent);
        Do("look 10 5 -10", "press E");
        Assert.Equal("Log", log.tag);
        Vector3 velocity = log.GetComponent<Rigidbody>().velocity;
        // The throw speed is 15, and dividing by 15 must give the camera's forward vector within 3
        // decimals, so the log flies where the player looks.
        Assert.Equal(15, velocity.magnitude, 3);
        Assert.Equal(0, Vector3.Distance(velocity / 15, player.cam.forward), 3);
    }

    [Fact]
    public void WalkingIntoTheBoxPushesItUpAndAPlatformCarriesThePlayer()
    {
        Character player = Enter();
        Do("move 3.5 1 -3");
        // Walking into the box from below leaves it with an upward velocity of 1.
        Assert.Equal(1, Get("Box").GetComponent<Rigidbody>().velocity.y, 3);
        Do("move 0 1 8");
        Assert.Same(Get("Platform").transform, player.transform.parent);
        Do("move 0 1 12");
        Assert.Null(player.transform.parent);
    }

    [Fact]
    public void TheShopTakesTheCameraSellsGoodsForThreeHundredAndGivesItBack()
    {
        Character player = Enter();
        NCharacterSetup setup = player.characterSetup;
        Do("look Market", "press E", "wait 0.5");
        Market market = Object.FindAnyObjectByType<Market>();
        Assert.True(Get("ShopCanvas").activeSelf);
        Assert.Same(market.transform, player.cam.parent);
        Assert.Equal(1.783f, player.cam.localPosition.x, 3);
        Assert.False(player.gameObject.activeSelf || setup.camRoot.activeSelf || setup.characterController.enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Only three of the four purchases take effect, two boxes and one chick, leaving 100 in
        // money and in the shown text.
        Do("click Buy Box", "click Buy Chick", "click Buy Box", "click Buy Chick");
        Assert.Equal(100, market.money);
        Assert.Equal("100", market.moneyText.text);
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "Box(Clone)"));
        Assert.Single(Engine.Objects, g => g.name == "Chick(Clone)");
        Do("click CloseMarket", "wait 0.5");
        Assert.True(player.gameObject.activeSelf && setup.camRoot.activeSelf && setup.characterController.enabled);
        Assert.Same(setup.camParent, player.cam.parent);
        // Closing the shop puts the camera back under camParent at local zero and re-enables the
        // player, its camRoot and its controller.
        Assert.Equal(0, player.cam.localPosition.magnitude, 3);
        Assert.False(Get("ShopCanvas").activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TheCarDrivesOnItsFrontWheelsBrakesOnAllAndSteers()
    {
        Enter();
        WheelCollider front = Get("frontRightWheelCollider").GetComponent<WheelCollider>();
        WheelCollider rear = Get("rearLeftWheelCollider").GetComponent<WheelCollider>();
        Do("axis Vertical 1", "axis Horizontal -0.5", "down Space");
        Assert.Equal(50, Get("frontLeftWheelCollider").GetComponent<WheelCollider>().motorTorque);
        Assert.Equal(50, front.motorTorque);
        Assert.Equal(0, rear.motorTorque);
        Assert.Equal(300, rear.brakeTorque);
        Assert.Equal(-15, front.steerAngle);
        Assert.Equal(0, rear.steerAngle);
        // 345 is the -15° steer angle wrapped into 0–360 by eulerAngles.
        Assert.Equal(345, Get("frontRightWheel").transform.eulerAngles.y, 2);
        Do("up Space");
        Assert.Equal(0, rear.brakeTorque);
    }

    [Fact]
    public void ABoughtChickWalksToSpotsWithinFourUnitsAndStopsThere()
    {
        Enter();
        Do("look Market", "press E", "click Buy Chick", "click CloseMarket");
        GameObject chick = Get("Chick(Clone)");
        Animator animator = chick.GetComponent<Animator>();
        // Up to 650 single frames are stepped until Walk turns on, then up to 100 more until it
        // turns off; the assertions after each loop catch a timeout.
        for (int i = 0; i < 650 && !animator.GetBool("Walk"); i++) Play.Frames(1);
        Vector3 from = chick.transform.position, to = chick.GetComponent<UnityEngine.AI.NavMeshAgent>().destination;
        Assert.True(animator.GetBool("Walk"));
        Assert.InRange(Vector3.Distance(from, to), 0.5f, 4);
        for (int i = 0; i < 100 && animator.GetBool("Walk"); i++) Play.Frames(1);
        Assert.False(animator.GetBool("Walk"));
        Assert.InRange(Vector3.Distance(chick.transform.position, to), 0, 0.5f);
    }

    [Fact]
    public void NetworkCareDestroysANetworkedObjectAndSpawnsASceneObject()
    {
        Enter();
        NetworkCare care = Object.FindAnyObjectByType<NetworkCare>();
        care.DestroyObj(Get("Box"));
        // Destruction shows only after 0.02 s, while the SafeInstantiate clone is checked right
        // after StartCoroutine with no frames run.
        Do("wait 0.02");
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Box");
        care.StartCoroutine(care.SafeInstantiate("Chick", new Vector3(1, 0, 1), Quaternion.identity));
        Assert.Equal(1, Get("Chick(Clone)").transform.position.x);
    }

    [Fact]
    public void ATreeToldItIsDestroyedCutsItself()
    {
        Enter();
        TreeManager tree = Get("Tree2").GetComponent<TreeManager>();
        // A reading stream holding one bool: false leaves the tree standing, and true deactivates
        // it and clears its tag.
        tree.OnPhotonSerializeView(new PhotonStream(false, new object[] { false }), default);
        Assert.True(tree.gameObject.activeSelf);
        tree.OnPhotonSerializeView(new PhotonStream(false, new object[] { true }), default);
        Assert.False(tree.gameObject.activeSelf);
        Assert.Equal("Untagged", tree.tag);
    }
}
