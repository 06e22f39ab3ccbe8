/*
 * Lets the locally owned player act on whatever its camera ray hits within 6 units on layerMask:
 * doors, trees and destroyable objects, each gated by a different Character state. A hit with a
 * matching tag gets its outline refreshed every frame, and a key or mouse press starts the action.
 * Tree and destroy actions play the hammer animation through NetworkCare, set inAction, and finish
 * in a half-second coroutine that resets the animation and clears inAction.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

public class Activator : MonoBehaviourPun
{
    public Transform HitCam;
    Character cr;
    NetworkCare care;
    public LayerMask layerMask;

    /// <summary>
    /// Set when a cut or destroy starts and cleared by its coroutine after 0.5 s; CutTree will not
    /// start another cut while it is set.
    /// </summary>
    bool inAction;
    private void Awake()
    {
        cr = GetComponent<Character>();
        care= FindAnyObjectByType<NetworkCare>();
    }
    private void Update()
    {
        if (photonView.IsMine)
        {
            HandleInput();
        }
    }

    private void HandleInput()
    {
        // The three tag checks are independent, so one hit runs every handler whose tag matches,
        // though a collider has only one tag.
        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit hit, 6, layerMask)&&photonView.IsMine)
        {
            if (hit.collider.CompareTag("Door"))
            {
                OpenDoor(hit);
            }
            if (hit.collider.CompareTag("Tree"))
            {
                CutTree(hit);
            }
             if (hit.collider.CompareTag("CanDestroy"))
            {
                DestroyObj(hit);
            }
        }
    }

    private void OpenDoor(RaycastHit hit)
    {
        if (cr.state == State.idle)
        {
            hit.collider.GetComponent<Outline>().enabled = true;
            // closeTime is written again on every frame the ray keeps hitting this collider, so
            // the value is refreshed only while the player aims at it.
            hit.collider.GetComponent<Outline>().closeTime = 0.1f;

            // GetKeyDown is true only on the frame E goes down, so holding E toggles the door
            // once.
            if (Input.GetKeyDown(KeyCode.E))
            {
                hit.collider.GetComponent<DoorManager>().OpenCloseDoor();
            }
        }
    }

    private void CutTree(RaycastHit hit)
    {
        if (cr.state == State.axe&&!inAction)
        {
            cr.axe.SetActive(true);
            hit.collider.GetComponent<Outline>().enabled = true;
                hit.collider.GetComponent<Outline>().closeTime = 0.1f;

                // GetMouseButton is true on every held frame, so inAction, set below, is what
                // stops a new cut from starting each frame.
                if (Input.GetMouseButton(0))
                {
                hit.collider.GetComponent<TreeManager>().ChangeMyTag();

                care.AnimPlay(cr.toolAnims.gameObject, "HammerAnim");
                    inAction = true;
                StartCoroutine(CutTreeCoroutine(hit));
                }
            }
    }
    void DestroyObj(RaycastHit hit)
    {
        if (cr.state == State.destroy)
        {
            hit.collider.GetComponent<Outline>().enabled = true;
            hit.collider.GetComponent<Outline>().closeTime = 0.1f;

            if (Input.GetMouseButton(0))
            {
                hit.collider.GetComponent<TreeManager>().ChangeMyTag();

                care.AnimPlay(cr.toolAnims.gameObject, "HammerAnim");
                inAction = true;
                StartCoroutine(DestroyObjCoroutine(hit));
            }
        }
    }
    IEnumerator CutTreeCoroutine(RaycastHit hit)
    {
        // The RaycastHit is captured, so after 0.5 s the same collider is acted on even if the
        // player has since looked away.
        yield return new WaitForSeconds(0.5f);
        hit.collider.GetComponent<TreeManager>().CreateObj();

        hit.collider.GetComponent<TreeManager>().CutTree();
        inAction = false;
        care.AnimPlay(cr.toolAnims.gameObject, "null");
    }
    IEnumerator DestroyObjCoroutine(RaycastHit hit)
    {
        yield return new WaitForSeconds(0.5f);
        hit.collider.GetComponent<TreeManager>().CutTree();
        inAction = false;
        care.AnimPlay(cr.toolAnims.gameObject, "null");
    }
}
