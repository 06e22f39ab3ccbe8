/*
 * Cuts a tree over the network. CutTree asks the master to clear the tree's tag and deactivate it
 * for everyone through NetworkCare. isDestroy is streamed from the owner, and a client that reads
 * true sends the cut request again. CreateObj spawns a LogParent prefab at the first insPos point.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
public class TreeManager : MonoBehaviourPunCallbacks, IPunObservable
{
    public NetworkCare care;
    public GameObject[] insPos;
    public bool isDestroy;
    public int saveOrNot;

    private void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();

    }
    public override void OnJoinedRoom()
    {
    }
    public void CreateObj()
    {
        care.CreateObj(insPos[0], "LogParent", insPos[0].transform.rotation);
    }


    public void CutTree()
    {
        // SyncCutTree sets isDestroy to true whatever value arrives.
        photonView.RPC("SyncCutTree", RpcTarget.MasterClient, isDestroy);
    }

    [PunRPC]
    void SyncCutTree(bool targetState)
    {
        ChangeMyTag();
        care.OpenCloseGameObject(gameObject, false);
        isDestroy = true;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            // Sınıfın verilerini veya durumunu stream aracılığıyla göndermek için aşağıdaki satırları uygulayın.
            // Örnek olarak:
            stream.SendNext(isDestroy);
        }
        else
        {
            // Sınıfın verilerini veya durumunu stream aracılığıyla almak için aşağıdaki satırları uygulayın.
            // Örnek olarak:
            isDestroy = (bool)stream.ReceiveNext();
            if(isDestroy)
            {
                CutTree();
                print("this is call");
            }
        }
    }

    public void ChangeMyTag()
    {
        care.ChangeTag(gameObject);
    }
}
