/*
 * Drives the local player's radial menus and tool modes. Selector buttons set the Character state
 * and show tools through NetworkCare. Update times the Tab key: a tap resets to idle and hides
 * every tool, while a 0.3-second hold opens the main menu. Releasing Tab closes the menus and
 * relocks the cursor.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xamin;


public class UiManager : MonoBehaviourPunCallbacks
{
    Character cr;
    public CircleSelector buildCircle;
    public CircleSelector mainCircle;
    public CMF.ThirdPersonCameraController sens;
    BuildMod build;
    public float timing;
    bool locked;
    NetworkCare care;
    private void Awake()
    {
        timing = 0.3f;
        cr = GetComponent<Character>();
        buildCircle = GameObject.Find("BuildSelector").GetComponent<CircleSelector>();
        mainCircle = GameObject.Find("MainSelector").GetComponent<CircleSelector>();
        build = GetComponent<BuildMod>();
        care = FindAnyObjectByType<NetworkCare>();
        // The selectors are scene objects found by name, so only the owning copy adds listeners;
        // remote copies would otherwise add duplicates acting on their own Character.
        if (!photonView.IsMine) return;
        buildCircle.Buttons[0].GetComponent<Xamin.Button>().action.AddListener(() => GetObj(0));
        buildCircle.Buttons[1].GetComponent<Xamin.Button>().action.AddListener(() => GetObj(1));
        buildCircle.Buttons[2].GetComponent<Xamin.Button>().action.AddListener(() => GetObj(2));
        buildCircle.Buttons[3].GetComponent<Xamin.Button>().action.AddListener(() => GetObj(3));
        mainCircle.Buttons[1].GetComponent<Xamin.Button>().action.AddListener(() => ChangeMod("Axe"));
        mainCircle.Buttons[2].GetComponent<Xamin.Button>().action.AddListener(() => ChangeMod("Destroy"));
    }
    private void Start()
    {

    }

    public void GetObj(int i)
    {
        build.InstantiateObject(i);
        build.constValue = i;
        cr.state = State.build;
        // The hammer is shown through a buffered RPC, so late joiners see it too.
        care.OpenCloseGameObject(cr.hammer, true);
    }
    public void ChangeMod(string type)
    {
        if(type == "Axe")
        {
            cr.state = State.axe;
            care.OpenCloseGameObject(cr.axe, true);
        }
        else if(type == "Destroy")
        {
            cr.state = State.destroy;
            care.OpenCloseGameObject(cr.destroyHammer, true);
        }
    }

    private void Update()
    {
        if (!photonView.IsMine) return;
        // On the frame Tab goes down, this block runs first. timing drops from 0.3 to about 0.284
        // at 60 fps, still above zero, so the tap branch below also fires.
        if ((cr.state == State.idle || cr.state == State.build || cr.state == State.axe) && Input.GetKey(KeyCode.Tab))
        {
            timing -= Time.deltaTime;
            if (timing < 0 && !locked)
            {
                // locked keeps the menu from reopening on every frame while Tab stays held.
                locked = true;
                mainCircle.Open();
                cr.state = State.idle;
                sens.cameraSpeed = 2;
                Cursor.lockState = CursorLockMode.None;
                // The single child under groundHitObj is destroyed locally, not through Photon.
                if (build.groundHitObj.transform.childCount == 1)
                {
                    Destroy(build.groundHitObj.transform.GetChild(0).gameObject);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Tab) && timing > 0)
        {
            cr.state = State.idle;
            sens.cameraSpeed = 2;
            Cursor.lockState = CursorLockMode.None;
            care.OpenCloseGameObject(cr.axe, false);
            care.OpenCloseGameObject(cr.hammer, false);
            care.OpenCloseGameObject(cr.destroyHammer, false);
            if (build.groundHitObj.transform.childCount == 1)
            {
                Destroy(build.groundHitObj.transform.GetChild(0).gameObject);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Tab))
        {
            // Releasing Tab resets timing so the next press starts a fresh 0.3-second hold.
            locked = false;
            mainCircle.Close();
            buildCircle.Close();
            sens.cameraSpeed = 250;
            Cursor.lockState = CursorLockMode.Locked;
            timing = 0.3f;
        }
        else if (Input.GetKeyDown(KeyCode.F1))
        {
            // F1 is reached only when no Tab press or release happened this frame, since it shares
            // the else-if chain.
            SceneManager.LoadScene(0); // Loading the scene with index 0
        }
    }
}
