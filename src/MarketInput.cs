/*
 * Lets the owning player open a market it looks at within 10 units. A "Market"-tagged hit gets its
 * outline refreshed. Pressing E while idle hands the player's camera parts to that Market, points
 * the market canvas at the player camera with UI raycasting on, and moves the camera via
 * NCharacterSetup.OpenMarket. The player object stays hidden until Market.CloseMarket reactivates
 * it.
 */
using DG.Tweening;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class MarketInput : MonoBehaviourPunCallbacks
{
    public Transform HitCam;
    NetworkCare care;
    public LayerMask layerMask;
    Character cr;
    public NCharacterSetup characterSetup;
    public Transform parent;
    private void Awake()
    {
        cr = GetComponent<Character>();
        care = FindAnyObjectByType<NetworkCare>();
    }
    private void Update()
    {
        if (photonView.IsMine)
            CheckMarketInteraction();
    }

    private void CheckMarketInteraction()
    {
        if (Physics.Raycast(HitCam.position, HitCam.forward, out RaycastHit hit, 10, layerMask))
        {
            if (hit.collider.CompareTag("Market"))
            {
                HandleMarket(hit);
            }
        }
    }

    private void HandleMarket(RaycastHit hit)
    {
        Outline outline = hit.collider.GetComponent<Outline>();
        outline.enabled = true;
        outline.closeTime = 0.1f;

        // The idle requirement keeps the market from opening while building or holding a tool.
        if (Input.GetKeyDown(KeyCode.E)&&cr.state == State.idle)
        {
            Market market =hit.collider.GetComponent<Market>();
            market.GetComps(characterSetup.playerCam, characterSetup.camParent, characterSetup.camRoot, characterSetup.characterController, parent.gameObject);
            // The canvas must be the market's first child; Market.CloseMarket later clears this
            // worldCamera and disables the raycaster again.
            Canvas canvas = hit.collider.transform.GetChild(0).GetComponent<Canvas>();
            canvas.worldCamera = characterSetup.playerCam.GetComponent<Camera>();
            canvas.GetComponent<GraphicRaycaster>().enabled = true;
            characterSetup.OpenMarket(hit.collider.transform);
            // The player object is hidden last; Market.CloseMarket reactivates it through the
            // reference passed to GetComps.
            parent.gameObject.SetActive(false);
        }
    }
}
