using System.Reflection;
using CMF;
using MenteBacata.ScivoloCharacterControllerDemo;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xamin;

/// <summary>
/// What the Unity editor's game scene (scene 0) and prefabs hold, built in code, with every field
/// filled as the inspector would.
/// </summary>
public static class GameScene
{
    public const int GroundLayer = 6;
    public static readonly string[] Pieces = { "Floor", "Wall", "Pillar", "Stairs" };

    public static void Register()
    {
        Engine.RegisterScene(0, Build);
        Engine.RegisterPrefab("Capsule", Player);
        Engine.RegisterPrefab("LogParent", () => Pickup("LogParent", "Log", new Vector3(1, 0.4f, 0.4f)));
        Engine.RegisterPrefab("Box", () => Pickup("Box", "pickuble", new Vector3(0.5f, 0.5f, 0.5f)));
        Engine.RegisterPrefab("Chick", () =>
        {
            GameObject chick = Pickup("Chick", "pickuble", new Vector3(0.4f, 0.4f, 0.4f));
            chick.AddComponent<NavMeshAgent>();
            chick.AddComponent<Animator>();
            chick.AddComponent<NpcMovements>();
            return chick;
        });
        foreach (string piece in Pieces)
        {
            Engine.RegisterPrefab(piece, () => Box(Obj(piece, view: true), new Vector3(1, 1, 1)).gameObject);
            Engine.RegisterPrefab(piece + "Preview", () => Obj(piece + "Preview"));
        }
    }

    static void Build()
    {
        NetworkManager network = Obj("NetworkManager").AddComponent<NetworkManager>();
        network.canvas = Obj("Canvas", active: false);
        network.lobbyPanel = Obj("LobbyPanel", parent: network.canvas, active: false);
        network.playerName = Obj("PlayerName", parent: network.lobbyPanel).AddComponent<TMP_InputField>();
        network.roomName = Obj("RoomName", parent: network.lobbyPanel).AddComponent<TMP_InputField>();
        network.maxPlayer = Obj("MaxPlayer", parent: network.lobbyPanel).AddComponent<TMP_InputField>();
        network.roomVisible = Obj("RoomVisible", parent: network.lobbyPanel).AddComponent<Toggle>();
        network.roomCanEnter = Obj("RoomCanEnter", parent: network.lobbyPanel).AddComponent<Toggle>();
        network.roomVisible.isOn = network.roomCanEnter.isOn = true;
        network.spawnPoints = new[] { Obj("SpawnPoint1", 0, 1, 0).transform, Obj("SpawnPoint2", 2, 1, 0).transform };
        network.lobbyCam = Obj("LobbyCamera", 0, 5, -10);
        network.lobbyCam.AddComponent<Camera>();
        Obj("NetworkCare", view: true).AddComponent<NetworkCare>();

        CircleSelector main = Selector("MainSelector", 3), build = Selector("BuildSelector", 4);
        main.Buttons[0].GetComponent<Button>().action.AddListener(build.Open);

        GameObject ground = Obj("Ground", 0, -0.5f, 0);
        ground.layer = GroundLayer;
        Box(ground, new Vector3(100, 1, 100));

        Looked("LeftDoor", "Door", -0.5f, 1, 3.5f, new Vector3(1, 2, 0.2f)).AddComponent<DoorManager>().isLeftDoor = true;
        Looked("RightDoor", "Door", 2.5f, 1, 3.5f, new Vector3(1, 2, 0.2f)).AddComponent<DoorManager>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject tree = Looked("Tree" + i, "Tree", 5, 1.5f, i == 1 ? 1.5f : -1.5f, new Vector3(0.6f, 3, 0.6f));
            tree.AddComponent<TreeManager>().insPos = new[] { Obj("LogSpot" + i, -1.2f, -1.25f, 0, tree, view: true) };
        }
        Looked("Rock1", "CanDestroy", -1, 0.5f, -3, new Vector3(1, 1, 1)).AddComponent<TreeManager>();
        Looked("Rock2", "CanDestroy", 1.5f, 0.5f, -3.5f, new Vector3(1, 1, 1)).AddComponent<TreeManager>();
        Pickup("Box", "pickuble", new Vector3(0.5f, 0.5f, 0.5f)).transform.position = new Vector3(3.5f, 0.25f, -3);

        GameObject marketObj = Looked("Market", "Market", -4, 1, 0, new Vector3(1, 2, 3), false);
        GameObject shop = Obj("ShopCanvas", parent: marketObj, active: false);
        shop.AddComponent<Canvas>();
        shop.AddComponent<GraphicRaycaster>().enabled = false;
        Market market = marketObj.AddComponent<Market>();
        market.money = 1000;
        market.moneyText = Obj("MoneyText", parent: shop).AddComponent<TextMeshProUGUI>();
        market.inputField = Obj("ItemField", parent: shop).AddComponent<TMP_InputField>();
        market.posses = new[] { Obj("ShopSpot1", -3, 0.25f, 2, view: true), Obj("ShopSpot2", -3, 0.25f, -2, view: true) };

        GameObject platform = Obj("Platform", 0, 0.1f, 8, view: true);
        Box(Obj("PlatformTrigger", 0, 0.6f, 0, platform, "Platform"), new Vector3(3, 1, 3)).isTrigger = true;

        GameObject carObj = Obj("Car", -6, 0.5f, -8, view: true);
        CarController car = carObj.AddComponent<CarController>();
        string[] wheels = { "frontLeft", "frontRight", "rearLeft", "rearRight" };
        for (int i = 0; i < 4; i++)
        {
            float x = i % 2 == 0 ? -0.8f : 0.8f, z = i < 2 ? 1.2f : -1.2f;
            Set(car, wheels[i] + "WheelCollider", Obj(wheels[i] + "WheelCollider", x, 0, z, carObj).AddComponent<WheelCollider>());
            Set(car, wheels[i] + "WheelTransform", Obj(wheels[i] + "Wheel", x, 0, z, carObj).transform);
        }
        Set(car, "motorForce", 50f);
        Set(car, "breakForce", 300f);
        Set(car, "maxSteerAngle", 30f);
    }

    /// <summary>The player: root scripts, the camera rig (child 0) with the camera, hand, log spot and tools, and the ground-hit object.</summary>
    static GameObject Player()
    {
        GameObject root = Obj("Capsule", view: true);
        Box(root, new Vector3(1, 2, 1)).isTrigger = true;
        SimpleCharacterController controller = root.AddComponent<SimpleCharacterController>();
        controller.enabled = false;
        Character character = root.AddComponent<Character>();
        NCharacterSetup setup = root.AddComponent<NCharacterSetup>();
        Activator activator = root.AddComponent<Activator>();
        BuildMod build = root.AddComponent<BuildMod>();
        PickUpMechanic pick = root.AddComponent<PickUpMechanic>();
        MarketInput marketInput = root.AddComponent<MarketInput>();
        UiManager ui = root.AddComponent<UiManager>();

        GameObject rig = Obj("CameraRig", 0, 0.6f, 0, root, active: false);
        ui.sens = rig.AddComponent<ThirdPersonCameraController>();
        Transform cam = Obj("PlayerCamera", parent: rig, view: true).transform;
        cam.gameObject.AddComponent<Camera>();
        GameObject tools = Obj("Tools", 0.4f, -0.4f, 0.6f, cam.gameObject, view: true);
        character.toolAnims = tools.AddComponent<Animator>();
        character.axe = Obj("Axe", parent: tools, active: false, view: true);
        character.hammer = Obj("Hammer", parent: tools, active: false, view: true);
        character.destroyHammer = Obj("DestroyHammer", parent: tools, active: false, view: true);
        character.cam = cam;
        character.parent = root.transform;
        character.characterSetup = setup;

        setup.playerCam = cam;
        setup.camParent = rig.transform;
        setup.camRoot = rig;
        setup.characterController = controller;
        activator.HitCam = pick.HitCam = marketInput.HitCam = build.HitCam = cam;
        activator.layerMask = pick.layerMask = marketInput.layerMask = 1;
        pick.hand = Obj("Hand", 0, -0.3f, 1, cam.gameObject, view: true).transform;
        pick.logPos = Obj("LogHold", 0.3f, -0.3f, 1.2f, cam.gameObject, view: true).transform;
        marketInput.characterSetup = setup;
        marketInput.parent = root.transform;
        build.groundHitObj = Obj("GroundHit", parent: root, view: true);
        build.groundMask = 1 << GroundLayer;
        foreach (string piece in Pieces)
        {
            build.constObjNetwork.Add(Resources.Load<GameObject>(piece));
            build.constObjPublic.Add(Resources.Load<GameObject>(piece + "Preview"));
        }
        return root;
    }

    static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, string tag = "Untagged", bool active = true, bool view = false)
    {
        GameObject g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.SetParent(parent.transform);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        if (view) g.AddComponent<PhotonView>();
        return g;
    }

    static Collider Box(GameObject g, Vector3 size)
    {
        Collider c = g.AddComponent<Collider>();
        c.size = size;
        return c;
    }

    /// <summary>An object the player looks at: its tag, a collider and an outline that is off until looked at.</summary>
    static GameObject Looked(string name, string tag, float x, float y, float z, Vector3 size, bool networked = true)
    {
        GameObject g = Obj(name, x, y, z, tag: tag, view: networked);
        Box(g, size);
        g.AddComponent<Outline>().enabled = false;
        return g;
    }

    static GameObject Pickup(string name, string tag, Vector3 size)
    {
        GameObject g = Looked(name, tag, 0, 0, 0, size);
        g.AddComponent<Rigidbody>();
        g.AddComponent<PhotonTransformView>();
        return g;
    }

    static CircleSelector Selector(string name, int buttons)
    {
        GameObject g = Obj(name);
        CircleSelector selector = g.AddComponent<CircleSelector>();
        selector.Buttons = new GameObject[buttons];
        for (int i = 0; i < buttons; i++)
        {
            selector.Buttons[i] = Obj(name + "Button" + i, parent: g, active: false);
            selector.Buttons[i].AddComponent<Button>();
        }
        return selector;
    }

    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
