using Photon.Pun;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DoorTests
{
    [Fact]
    public void LeftAndRightDoorsTurnOpenOverOneSecondAndCloseOnTheNextCall()
    {
        Engine.Reset();
        DoorManager left = Door(true), right = Door(false);
        left.OpenCloseDoor();
        right.OpenCloseDoor();
        for (int i = 0; i < 50; i++) Engine.Step();
        Assert.Equal(270, left.transform.localEulerAngles.y, 2);
        Assert.Equal(90, right.transform.localEulerAngles.y, 2);
        Assert.False(left.inAction);

        left.OpenCloseDoor();
        for (int i = 0; i < 50; i++) Engine.Step();
        Assert.Equal(0, left.transform.localEulerAngles.y, 2);
        Assert.False(left.isOpen);
    }

    static DoorManager Door(bool isLeft)
    {
        GameObject door = new GameObject("Door");
        door.AddComponent<PhotonView>();
        DoorManager manager = door.AddComponent<DoorManager>();
        manager.isLeftDoor = isLeft;
        return manager;
    }
}
