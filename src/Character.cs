/*
 * Holds the player's shared references and tool state and reacts to trigger contacts. Entering a
 * "pickuble" trigger asks NetworkCare to push that object upward. Entering or leaving a "Platform"
 * trigger passes parent to NetworkCare to attach it to, or detach it from, the platform's parent
 * object.
 */
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using UnityEngine;
using DG.Tweening;


public class Character : MonoBehaviourPunCallbacks
{
    
    public Transform cam;
    public Transform parent;
    public NetworkCare care;
    public NCharacterSetup characterSetup;
    /// <summary>
    /// Activator, BuildMod and MarketInput read this to gate their actions; BuildMod's Escape sets
    /// it back to idle.
    /// </summary>
    public State state;
   public GameObject axe;
    public GameObject hammer;
    public GameObject destroyHammer;
    public Animator toolAnims;
    private void Awake()
    {
        care = FindAnyObjectByType<NetworkCare>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("pickuble"))
        {
            care.PushObject(Vector3.up, other.gameObject);
        }
        if (other.CompareTag("Platform"))
        {
            // The trigger's parent object is passed, so the Platform trigger collider must sit on
            // a child of the platform itself.
            care.PlatformUp(parent.gameObject, other.transform.parent.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        
        if (other.CompareTag("Platform"))
        {
            care.PlatformDown(parent.gameObject);
        }
    }
}
