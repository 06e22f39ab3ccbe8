/*
 * Swings a door open or shut over one second with DOTween and keeps it in step across the room.
 * OpenCloseDoor sends the toggled target to all clients by RPC, and SyncOpenDoor acts only if that
 * target changes isOpen. OnPhotonSerializeView also streams isOpen and isLeftDoor; receivers
 * replay the open or close tween whenever no tween is running.
 */
using DG.Tweening;
using Photon.Pun;
using UnityEngine;

public class DoorManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public bool isOpen = false;
    public bool inAction = false;
    public bool isLeftDoor = false;

    private void Start()
    {
    }

    private void Update()
    {
    }
    public void OpenCloseDoor()
    {
        // The target comes from the caller's local isOpen, so if two players press at once both
        // send the same value and SyncOpenDoor ignores the second.
        photonView.RPC("SyncOpenDoor", RpcTarget.All, !isOpen);
    }
    [PunRPC]
    private void SyncOpenDoor(bool targetState)
    {
        if (targetState && !isOpen)
        {
            OpenDoor();
        }
        else if (!targetState && isOpen)
        {
            CloseDoor();
        }
    }

    private void OpenDoor()
    {
            inAction = true;
            isOpen = true;
            if (isLeftDoor)
            {
                 // Left doors swing to -90 degrees of local Y and all others to +90; CloseDoor
                 // always returns to identity.
                 transform.DOLocalRotateQuaternion(Quaternion.Euler(0f, -90f, 0f), 1).OnComplete(() => { inAction = false; });
            }
            else
            {
            transform.DOLocalRotateQuaternion(Quaternion.Euler(0f, 90f, 0f), 1).OnComplete(() => { inAction = false; });

            }
      
    }

    private void CloseDoor()
    {
        inAction = true;
            isOpen = false;
            transform.DOLocalRotateQuaternion(Quaternion.identity, 1).OnComplete(() => { inAction = false; });
        
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(isOpen);
            stream.SendNext(isLeftDoor);
        }
        else
        {
            isOpen = (bool)stream.ReceiveNext();
            isLeftDoor = (bool)stream.ReceiveNext();

            // Received state restarts a tween only while inAction is false, so a tween already
            // playing is not cut off.
            if (!inAction)
            {
                if (isOpen)
                {
                    OpenDoor();
                }
                else
                {
                    CloseDoor();
                }
            }
        }
    }
}
