/*
 * Exercises game rules by scripting input through the statically imported JobTests helpers. Each
 * test calls Enter first, passes commands such as look, press, wait and click to Do or Menu in
 * order, then asserts on objects found through Get or Engine.Objects. Waits advance time, so the
 * spacing of the steps is what each check rests on.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void TheOutlineGoesOffSoonAfterThePlayerLooksAway()
    {
        Enter();
        Do("look LeftDoor");
        Outline outline = Get("LeftDoor").GetComponent<Outline>();
        Assert.True(outline.enabled);
        // Still looking at the door after 0.2 seconds, the outline stays on; it is expected off
        // only after looking away and waiting.
        Do("wait 0.2");
        Assert.True(outline.enabled);
        Do("look 0 10 0", "wait 0.2");
        Assert.False(outline.enabled);
    }

    [Fact]
    public void ARemoteDoorStateIsIgnoredWhileATurnRunsAndAppliedAfter()
    {
        Enter();
        Do("look LeftDoor", "press E");
        DoorManager door = Get("LeftDoor").GetComponent<DoorManager>();
        // A reading stream arriving mid-turn must not stop the door at 270 degrees, while the same
        // message after the turn brings it to 0.
        door.OnPhotonSerializeView(new PhotonStream(false, new object[] { false, true }), default);
        Do("wait 1.2");
        Assert.Equal(270, door.transform.localEulerAngles.y, 2);
        door.OnPhotonSerializeView(new PhotonStream(false, new object[] { false, true }), default);
        Do("wait 1.2");
        Assert.Equal(0, door.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void NoSecondSwingStartsUntilTheFirstEnds()
    {
        Enter();
        Menu("MainSelector 1");
        // Tree2 keeps its tag at 0.3 seconds because the first swing still runs, and loses it by
        // 0.6.
        Do("look Tree1", "down Mouse0", "look Tree2", "wait 0.3");
        Assert.Equal("Tree", Get("Tree2").tag);
        Do("wait 0.3");
        Assert.Equal("Untagged", Get("Tree2").tag);
    }

    [Fact]
    public void BuildingSnapsToTheHalfCellTurnsBothWaysWaitsAndEndsWithEscape()
    {
        Character player = Enter();
        BuildMod build = player.GetComponent<BuildMod>();
        Menu("MainSelector 0", "BuildSelector 0");
        Do("look 1.3 0 2.9");
        // Aiming at x 1.3, z 2.9 snaps to 1.25 and 2.75.
        Assert.Equal(1.25f, build.groundHitObj.transform.position.x, 3);
        Assert.Equal(2.75f, build.groundHitObj.transform.position.z, 3);
        // A negative scroll reads as 10 degrees on putVector, and a positive scroll reads as 350
        // on groundHitObj.
        Do("axis Mouse ScrollWheel -0.1", "axis Mouse ScrollWheel 0");
        Assert.Equal(10, build.putVector.eulerAngles.y, 2);
        Do("axis Mouse ScrollWheel 0.1", "wait 0.02", "axis Mouse ScrollWheel 0");
        Assert.Equal(350, build.groundHitObj.transform.eulerAngles.y, 2);

        // Two quick clicks place one floor; a second floor appears only after the 0.4 second wait.
        Do("press Mouse0", "press Mouse0");
        Assert.Single(Engine.Objects, g => g.name == "Floor(Clone)");
        Do("wait 0.4", "press Mouse0");
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "Floor(Clone)"));

        Do("press Escape");
        Assert.Equal(State.idle, player.state);
        Assert.Equal(0, build.groundHitObj.transform.childCount);
    }

    [Fact]
    public void AtThreeHundredNothingIsSoldAndClosingTwiceChangesNothing()
    {
        Character player = Enter();
        Do("look Market", "press E");
        Market market = Object.FindAnyObjectByType<Market>();
        // At 300 the Box purchase must leave the money and the scene unchanged.
        market.money = 300;
        Do("click Buy Box");
        Assert.Equal(300, market.money);
        Assert.DoesNotContain(Engine.Objects, g => g.name == "Box(Clone)");
        Do("click CloseMarket", "wait 0.5", "click CloseMarket", "wait 0.5");
        Assert.Same(player.characterSetup.camParent, player.cam.parent);
        Assert.True(player.gameObject.activeSelf);
    }

    [Fact]
    public void AHeldChickStopsAndIdlesAndWalksAgainOnceDropped()
    {
        Enter();
        Do("look Market", "press E", "click Buy Chick", "click CloseMarket", "wait 0.5", "look Chick(Clone)", "press E");
        GameObject chick = Get("Chick(Clone)");
        Animator animator = chick.GetComponent<Animator>();
        Assert.True(chick.GetComponent<NpcMovements>().inHand);
        Assert.False(chick.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
        Assert.True(animator.GetBool("Idle"));
        Do("press E");
        Assert.False(animator.GetBool("Idle"));
        // Polls one frame at a time, up to 650 frames, until the dropped chick walks.
        for (int i = 0; i < 650 && !animator.GetBool("Walk"); i++) Play.Frames(1);
        Assert.True(animator.GetBool("Walk"));
    }

    [Fact]
    public void SafeInstantiateOfAnUnknownPrefabLogsATimeoutAfterFiveSeconds()
    {
        Enter();
        NetworkCare care = Object.FindAnyObjectByType<NetworkCare>();
        var console = new System.IO.StringWriter();
        System.IO.TextWriter before = System.Console.Out;
        // Output is captured to read the log, and finally restores it even when an assert fails.
        System.Console.SetOut(console);
        try
        {
            care.StartCoroutine(care.SafeInstantiate("Unknown", Vector3.zero, Quaternion.identity));
            // No timeout at 4.9 seconds but one by 5.1 brackets the five second limit.
            Do("wait 4.9");
            Assert.DoesNotContain("timeout", console.ToString());
            Do("wait 0.2");
            Assert.Contains("Error: SafeInstantiate: Instantiate timeout!", console.ToString());
        }
        finally
        {
            System.Console.SetOut(before);
        }
    }
}
