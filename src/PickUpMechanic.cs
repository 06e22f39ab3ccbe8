/*
 * Lets the local player pick up, drop and throw objects. Each frame, a ray from HitCam highlights
 * a tagged object, and pressing E picks it up through NetworkCare onto the hand or the log holder.
 * Pressing E again drops it, and a log is also flung along the camera's forward direction. The
 * Character state gates each step: idle for picking and pick for dropping.
 */
using UnityEngine;

public class PickUpMechanic : Photon.Pun.MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    NetworkCare care;
    public LayerMask layerMask;
    Character cr;
    public Transform hand;
    public Transform logPos;
    GameObject droppedLog;
    float flingForce = 10f;
    private void Awake()
    {
        cr = GetComponent<Character>();
        care = FindAnyObjectByType<NetworkCare>();
    }
    private void Update()
    {
        // Returning here keeps the same E press from picking the dropped object straight back up
        // this frame.
        if (Input.GetKeyDown(KeyCode.E) && cr.state == State.pick && photonView.IsMine)
        {
            DropObject();
            return;
        }

        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit hit, 10, layerMask) && cr.state == State.idle && photonView.IsMine)
        {
            if (hit.collider.CompareTag("pickuble"))
                HandlePickup(hit);
            if (hit.collider.CompareTag("Log"))
                LogPickUp(hit);
        }


    }

    void HandlePickup(RaycastHit hit)
    {

        // The outline is re-enabled on every frame the ray stays on the object.
        Outline outline = hit.collider.GetComponent<Outline>();
        outline.enabled = true;
        outline.closeTime = 0.1f;
        if (Input.GetKeyDown(KeyCode.E))
        {
            care.PickObj(hand.gameObject, hit.collider.gameObject);
            outline.enabled = false;
            cr.state = State.pick;

        }

    }
    void LogPickUp(RaycastHit hit)
    {
        Outline outline = hit.collider.GetComponent<Outline>();
        outline.enabled = true;
        outline.closeTime = 0.1f;
        if(Input.GetKeyDown(KeyCode.E))
        {
            care.PickObj(logPos.gameObject, hit.collider.gameObject);
            outline.enabled = false;
            cr.state = State.pick;
        }
    }

    void DropObject()
    {
        // A held object is the first child of its holder, because SyncPickObj parents it there.
        if (hand.childCount > 0)
        {
            cr.state = State.idle;
            care.DropObj(hand.GetChild(0).gameObject, "pickuble");
        }
        if(logPos.childCount > 0)
        {
            // The log is cached first because the drop unparents it from logPos before the fling.
            droppedLog = logPos.GetChild(0).gameObject;
            cr.state = State.idle;
            care.DropObj(logPos.GetChild(0).gameObject, "Log");
            care.Fling(droppedLog, HitCam.gameObject);
        }


    }
}
