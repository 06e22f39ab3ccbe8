/*
 * Relays object interactions across the Photon room. Each public method turns its GameObject
 * arguments into PhotonView ViewIDs and sends them through this component's own PhotonView. The
 * matching [PunRPC] method then finds the objects again with PhotonView.Find and changes physics,
 * parenting, tags, activity or animation on each receiving client. RPCs sent to All run on every
 * client, MasterClient ones run only on the master, and AllBuffered ones are also replayed to
 * players who join later.
 */
using Photon.Pun;
using UnityEngine;

public class NetworkCare : MonoBehaviourPunCallbacks
{
    #region(ObjectPush)
    public void PushObject(Vector3 force, GameObject obj)
    {
        // The impulse is applied on every client, including the sender, so each local Rigidbody
        // gets the same push.
        photonView.RPC("SyncObjectPush", RpcTarget.All, force, obj.GetPhotonView().ViewID);
    }

    [PunRPC]
    public void SyncObjectPush(Vector3 force, int photonViewID)
    {
        GameObject obj = PhotonView.Find(photonViewID).gameObject;
        Rigidbody targetRb = obj.GetComponent<Rigidbody>();
        targetRb.AddForce(force, ForceMode.Impulse);
    }
    #endregion
    #region Object Pick

    public void PickObj(GameObject hand, GameObject objToPick)
    {
        photonView.RPC("SyncPickObj", RpcTarget.All, hand.GetPhotonView().ViewID, objToPick.GetPhotonView().ViewID);
    }




    [PunRPC]
    public void SyncPickObj(int handViewID, int objViewID)
    {
        GameObject hand = PhotonView.Find(handViewID).gameObject;
        GameObject objToPick = PhotonView.Find(objViewID).gameObject;
        Transform objTransform = objToPick.transform;
        Rigidbody objRb = objToPick.GetComponent<Rigidbody>();
        Transform handTransform = hand.transform;
        Collider objColl = objToPick.GetComponent<Collider>();
        PhotonTransformView objView = objToPick.GetComponent<PhotonTransformView>();
        // Transform sync is switched off while the object is held, so networked position updates
        // don't fight the parenting below.
        objView.enabled = false;

        // Zeroing the local position and angles snaps the object onto the holder's origin. Making
        // it kinematic and disabling its collider keep physics and raycasts from moving or hitting
        // it while it is carried.
        objTransform.SetParent(handTransform);
        objTransform.localPosition = Vector3.zero;
        objTransform.localEulerAngles = Vector3.zero;
        objRb.isKinematic = true;
        objColl.enabled = false;
        // The cleared tag stops the tag checks in the pick-up raycast from matching the held
        // object; DropSync restores whichever tag its caller passes.
        objToPick.tag = "Untagged";
        // Instantiated copies carry the "(Clone)" suffix, so only spawns of the prefab named Chick
        // match here. Their agent is stopped and inHand is set, so NpcMovements stops wandering
        // and plays Idle.
        if (objToPick.name == "Chick(Clone)")
        {
            NpcMovements npcMov = objToPick.GetComponent<NpcMovements>();
            UnityEngine.AI.NavMeshAgent npcAgent = objToPick.GetComponent<UnityEngine.AI.NavMeshAgent>();
            npcAgent.enabled = false;
            npcMov.inHand = true;
            print(objToPick.name);
        }

    }
    #endregion
    #region Drop Object
    public void DropObj(GameObject objToDrop, string tag)
    {
        photonView.RPC("DropSync", RpcTarget.All, objToDrop.GetPhotonView().ViewID, tag);
    }

    [PunRPC]
    public void DropSync(int objViewID, string tag)
    {
        GameObject obj = PhotonView.Find(objViewID).gameObject;
        Transform objTransform = obj.transform;
        Rigidbody objRb = obj.GetComponent<Rigidbody>();
        PhotonTransformView objView = obj.GetComponent<PhotonTransformView>();
        Collider objColl = obj.GetComponent<Collider>();
        // Collider, physics and transform sync come back before unparenting. SetParent(null) keeps
        // the world position, so the object falls from where it was held.
        objColl.enabled = true;
        objRb.isKinematic = false;
        objView.enabled = true;
        obj.tag = tag;
        objTransform.SetParent(null);
        if (obj.name == "Chick(Clone)")
        {
            NpcMovements npcMov = obj.GetComponent<NpcMovements>();
            UnityEngine.AI.NavMeshAgent npcAgent = obj.GetComponent<UnityEngine.AI.NavMeshAgent>();
            npcAgent.enabled = true;
            npcMov.inHand = false;
        }
    }
    #endregion
    #region Instance Obj
    public void CreateObj(GameObject pos, string prefabName, Quaternion rotation)
    {
        // This goes only to the master client, so the scene object is created once rather than
        // once per client. The pos object supplies only its position.
        photonView.RPC("CreateSync", RpcTarget.MasterClient, pos.GetPhotonView().ViewID, prefabName, rotation);
    }

    [PunRPC]
    public void CreateSync(int posViewID, string prefabName, Quaternion rotation)
    {
        PhotonView view = PhotonView.Find(posViewID);
        if (prefabName == null)
        {
            Debug.LogError("CreateSync: One or more parameters are null.");
            return;
        }

        PhotonNetwork.InstantiateSceneObject(prefabName, view.transform.position, rotation, 0);
    }
    #endregion
    #region Destroy Obj
    public void DestroyObj(GameObject obj)
    {
        // Destruction runs on the master alone, and PhotonNetwork.Destroy there removes the object
        // for every client.
        photonView.RPC("SyncDestroy", RpcTarget.MasterClient, obj.GetPhotonView().ViewID);
    }

    [PunRPC]
    public void SyncDestroy(int viewID)
    {
        PhotonView view = PhotonView.Find(viewID);
        PhotonNetwork.Destroy(view.gameObject);
    }
    #endregion
    #region Change Tag
    public void ChangeTag(GameObject obj)
    {
        photonView.RPC("ChangeSyncTag", RpcTarget.All, obj.GetPhotonView().ViewID);
    }

    [PunRPC]
    public void ChangeSyncTag(int viewID)
    {
        PhotonView view = PhotonView.Find(viewID);
        view.gameObject.tag = "Untagged";
    }
    #endregion
    #region Platform
    public void PlatformUp(GameObject character, GameObject platform)
    {
        // Buffered, so late joiners also see the character parented. SetParent keeps the world
        // position, so the character rides the platform without jumping.
        photonView.RPC("SyncPlatformUp", RpcTarget.AllBuffered, character.GetPhotonView().ViewID, platform.GetPhotonView().ViewID);
    }

    [PunRPC]
    public void SyncPlatformUp(int character, int platform)
    {
        PhotonView.Find(character).transform.SetParent(PhotonView.Find(platform).transform);
    }
    public void PlatformDown(GameObject character)
    {
        // Late joiners replay the up and down calls in order and end with whichever came last.
        photonView.RPC("SyncPlatformDown", RpcTarget.AllBuffered, character.GetPhotonView().ViewID);
    }

    [PunRPC]
    public void SyncPlatformDown(int character)
    {
        PhotonView.Find(character).transform.SetParent(null);
    }

    #endregion
    #region Active
    public void OpenCloseGameObject(GameObject obj, bool active)
    {
        photonView.RPC("SetActiveFalseTrue", RpcTarget.AllBuffered, obj.GetPhotonView().ViewID, active);
    }

    [PunRPC]
    public void SetActiveFalseTrue(int viewID, bool active)
    {
        PhotonView view = PhotonView.Find(viewID);
        view.gameObject.SetActive(active);
    }
    #endregion
    #region  Anim
    public void AnimPlay(GameObject animObj, string name)
    {
        photonView.RPC("SyncAnimPlay", RpcTarget.AllBuffered, animObj.GetPhotonView().ViewID, name);
    }

    [PunRPC]
    public void SyncAnimPlay(int viewID, string name)
    {
        PhotonView view = PhotonView.Find(viewID);
        Animator anim = view.GetComponent<Animator>();
        anim.Play(name);

    }
    #endregion
    #region Instance

    /// <summary>
    /// Must be started with StartCoroutine. It retries once per frame until an object comes back or
    /// the summed frame time reaches the timeout; at 60 fps (deltaTime about 0.0167) that is
    /// roughly 300 attempts.
    /// </summary>
    public System.Collections.IEnumerator SafeInstantiate(string prefabName, Vector3 position, Quaternion rotation)
    {
        float timeout = 5f; // 5 saniye timeout süresi
        float elapsedTime = 0f;

        while (true)
        {
            GameObject newObject = PhotonNetwork.InstantiateSceneObject(prefabName, position, rotation, 0);

            if (newObject != null)
            {
                yield break; // Eğer obje oluşturulduysa döngüyü sonlandır
            }

            elapsedTime += Time.deltaTime;
            if (elapsedTime >= timeout)
            {
                Debug.LogError("SafeInstantiate: Instantiate timeout!");
                yield break; // Eğer timeout süresi aşıldıysa döngüyü sonlandır
            }

            yield return null; // Bir sonraki frame'e geç
        }
    }
    #endregion

    #region Flinging

    public void Fling(GameObject gameObj, GameObject cam)
    {
        photonView.RPC("SyncFling", RpcTarget.All, gameObj.GetPhotonView().ViewID, cam.GetPhotonView().ViewID);
    }
    [PunRPC]
    private void SyncFling(int objViewID, int camViewID)
    {
        PhotonView objView = PhotonView.Find(objViewID);
        PhotonView camView = PhotonView.Find(camViewID);
        Rigidbody rb = objView.GetComponent<Rigidbody>();
        if (rb != null)
        {
            // Impulse is mass times velocity change. With forward (0,0,1) and a mass of 1, the
            // object gains 15 m/s along z.
            rb.AddForce(camView.transform.forward * 15f, ForceMode.Impulse);
        }
        else
        {
            Debug.LogWarning("Rigidbody component not found on the object. Make sure the object has a Rigidbody.");
        }
    }
    #endregion
}
