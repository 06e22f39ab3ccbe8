/*
 * Enables the movement controller and the camera child only on the owning client, and moves that
 * camera into a market view. OpenMarket disables the camera root and controller, reparents
 * playerCam to the market, tweens it to a fixed local offset and rotation over 0.4 s, and frees
 * the cursor. Market.CloseMarket reverses these steps.
 */
using DG.Tweening;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using UnityEngine;

public class NCharacterSetup : MonoBehaviourPun
{
    SimpleCharacterController SimpleCharacterController;
    GameObject cam;
    public Transform playerCam;
    public Transform camParent;
    public GameObject camRoot;
    public SimpleCharacterController characterController;
    void Start()
    {
        SimpleCharacterController = GetComponent<SimpleCharacterController>();
        // The first child is taken to be the camera object; remote copies never activate it here.
        cam = transform.GetChild(0).gameObject;
        if (photonView.IsMine)
        {
            SimpleCharacterController.enabled = true;
            cam.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OpenMarket(Transform t)
    {
        camRoot.SetActive(false);
        characterController.enabled = false;
        playerCam.SetParent(t);
        playerCam.DOLocalMove(new Vector3(1.783f, 0, 0), 0.4f);
        // This rotation is a -90 degree turn about local Y, so the camera faces across the market
        // from its 1.783 offset.
        playerCam.DOLocalRotateQuaternion(new Quaternion(-1.04308114e-07f, -0.7071069f, -1.11758695e-07f, 0.70710677f), 0.4f);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    
}
