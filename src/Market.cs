/*
 * Runs a shop station the player enters and leaves. GetComps stores the visiting player's camera,
 * camera root, controller and body and shows the shop canvas on the first child. CloseMarket
 * undoes MarketInput and NCharacterSetup.OpenMarket: it re-enables those parts, tweens the camera
 * back under its parent, relocks the cursor and clears the stored references. Buy spends 300 money
 * and asks NetworkCare to spawn the named object at a random point from posses.
 */
using DG.Tweening;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Market : MonoBehaviourPunCallbacks
{
    public Transform playerCam;
    public Transform camParent;
    public GameObject camRoot;
    public SimpleCharacterController characterController;
    NetworkCare care;
    public GameObject[] posses;
    public int count;
    public TMP_InputField inputField;
    public int money;
    public TextMeshProUGUI moneyText;
    public GameObject playerGo;
    void Start()
    {
        care = FindAnyObjectByType<NetworkCare>();
        moneyText.text = money.ToString();
    }

    void Update()
    {
    }

    public void GetComps(Transform playerCamera, Transform cameraParent, GameObject cameraRoot, SimpleCharacterController controller, GameObject player)
    {
        playerCam = playerCamera;
        camRoot = cameraRoot;
        camParent = cameraParent;
        characterController = controller;
        playerGo = player;
        transform.GetChild(0).GetComponent<Canvas>().gameObject.SetActive(true);
    }

    public void CloseMarket()
    {
        // camRoot is null until GetComps runs and again after closing, so a second close call does
        // nothing.
        if(camRoot!=null)
        {
            playerGo.SetActive(true);
            camRoot.SetActive(true);
            characterController.enabled = true;
            playerCam.SetParent(camParent);
            // The camera is reparented first, then its local position and rotation tween to zero
            // over 0.4 s, so it returns to its resting pose under camParent.
            playerCam.DOLocalMove(Vector3.zero, 0.4f);
            playerCam.DOLocalRotateQuaternion(Quaternion.identity, 0.4f);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            transform.GetChild(0).GetComponent<Canvas>().worldCamera = null;
            transform.GetChild(0).GetComponent<Canvas>().GetComponent<GraphicRaycaster>().enabled = false;
            playerCam = null;
            camRoot = null;
            camParent = null;
            characterController = null;
            transform.GetChild(0).GetComponent<Canvas>().gameObject.SetActive(false);
            playerGo = null;
        }
    }
    public void Buy(string objName)
    {
        // The test is strict: with exactly 300 nothing is bought, and a purchase leaves at least
        // 1.
        if(money > 300)
        {
            money -= 300;
            moneyText.text = money.ToString();
            // Random.Range with int bounds excludes the upper bound, so the index always falls
            // inside posses.
            care.CreateObj(posses[Random.Range(0, posses.Length)], objName, Quaternion.identity);
        }
    }
}
