/*
 * Places build objects on a 0.5-unit grid where the owner's camera ray meets groundMask within 15
 * units. groundHitObj holds one local preview child: InstantiateObject puts it there, and each
 * frame HandleGroundRaycast snaps the holder to the grid and applies the scroll-controlled
 * rotation putVector. A left click in build state asks NetworkCare to create the prefab named by
 * constObjNetwork[constValue] at the holder. inAction blocks another placement for 0.4 s while the
 * hammer animation plays, and Escape removes the preview and returns the character to idle.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildMod : MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    public GameObject groundHitObj;
    Character cr;
    public Quaternion putVector;
    NetworkCare care;
    /// <summary>
    /// constObjPublic gives the Resources names for the local preview; constObjNetwork gives the
    /// name sent to NetworkCare, and constValue must be a valid index into it.
    /// </summary>
    public List<GameObject> constObjPublic = new List<GameObject>();
    public List<GameObject> constObjNetwork = new List<GameObject>();
    public int constValue;
    public LayerMask groundMask;
    bool inAction;
    private void Awake()
    {
        cr = GetComponent<Character>();
        care =FindAnyObjectByType<NetworkCare>();
    }
    
    void Update()
    {
        if (photonView.IsMine)
            HandleInput();
    }

    void HandleInput()
    {
        //Ground Raycast
        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit groundHit, 15, layerMask: groundMask))
        {
            HandleGroundRaycast(groundHit);
        }
        else
        {
            // With no ground hit the holder keeps its last position; only its rotation is
            // refreshed.
            groundHitObj.transform.rotation =  putVector.normalized;
        }
    }

    void HandleGroundRaycast(RaycastHit hit)
    {
        float gridSize = 0.5f;
        Vector3 pos = hit.point;
        // Each axis snaps to the centre of its 0.5 cell, e.g. x = 1.3: 1.3 / 0.5 = 2.6, floor 2,
        // times 0.5 gives 1.0, plus 0.25 gives 1.25.
        pos = new Vector3(
            Mathf.Floor(pos.x / gridSize) * gridSize + gridSize / 2,
            Mathf.Floor(pos.y / gridSize) * gridSize + gridSize / 2,
            Mathf.Floor(pos.z / gridSize) * gridSize + gridSize / 2
        );
        groundHitObj.transform.position = pos;
        groundHitObj.transform.rotation =  putVector.normalized;

        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        if (scrollInput != 0)
            RotateObject(scrollInput);
        // Exactly one preview child is required, so nothing is placed before InstantiateObject has
        // run or after Escape has removed the preview.
        if (Input.GetMouseButtonDown(0) && groundHitObj.transform.childCount == 1 && cr.state == State.build && !inAction)
        {
            // The coroutine is started before inAction is set, but it waits 0.4 s first, so its
            // reset always comes after.
            StartCoroutine(BuildCoroutine());
            inAction = true;
            care.AnimPlay(cr.toolAnims.gameObject, "HammerAnim");
            ReplaceObject(constObjNetwork[constValue].name);
        }
        if (Input.GetKeyDown(KeyCode.Escape) && cr.state == State.build)
        {
            if (groundHitObj.transform.childCount == 1)
                Destroy(groundHitObj.transform.GetChild(0).gameObject);
            cr.state = State.idle;
        }
    }

    void RotateObject(float scrollInput)
    {
        Vector3 euler = putVector.eulerAngles;
        // Scrolling up turns the rotation by -10 degrees about Y and scrolling down by +10; every
        // frame with nonzero scroll adds one step, whatever its size.
        float rotateTo = scrollInput > 0 ? -10f : 10f;
        euler.y += rotateTo;
        putVector = Quaternion.Euler(euler);
    }

    void ReplaceObject(string prefabName)
    {
        care.CreateObj(groundHitObj, prefabName, putVector);
    }
    public void InstantiateObject(int i)
    {
        // Destroy takes effect at the end of the frame, so after the else branch childCount reads
        // 2 for the rest of this frame.
        if (groundHitObj.transform.childCount == 0)
        {
            // i must index constObjPublic; its entry's name is used to load the prefab from
            // Resources.
            GameObject obj = Instantiate(Resources.Load<GameObject>(constObjPublic[i].name), groundHitObj.transform.position, putVector);
            obj.transform.SetParent(groundHitObj.transform);
        }
        else
        {
            Destroy(groundHitObj.transform.GetChild(0).gameObject);
            GameObject obj = Instantiate(Resources.Load<GameObject>(constObjPublic[i].name), groundHitObj.transform.position, putVector);
            obj.transform.SetParent(groundHitObj.transform);
        }

    }
    IEnumerator BuildCoroutine()
    {
        yield return new WaitForSeconds(0.4f);
        
        inAction = false;
        care.AnimPlay(cr.toolAnims.gameObject, "null");
    }
}
