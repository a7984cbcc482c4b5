/*
 * Builds a scene of GameObjects and components on the Host engine, then runs console commands, one
 * per line, until input ends or a line reads quit. Obj registers each GameObject it creates by
 * name in objects, and Add sets component fields by reflection from name and value pairs. Do, with
 * Click, Type and Row, later reaches objects only through those registered names. After each
 * command one frame runs, and Print writes the active tree and the network state. Without an
 * argument, Main starts a Backend on a free loopback port and uses its address for the API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// A later object with a reused name replaces the earlier entry, so lookups find the newest
    /// one; Build clears the dictionary together with the scene.
    /// </summary>
    public static readonly Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
    static readonly string[] Slots = { "Shirtst", "Bottom", "Shoes", "Hair", "Moustache", "Beard", "Shoulder", "Hat", "Belt", "Gloves" };

    public static void Main(string[] args)
    {
        Build(args.Length > 0 ? args[0] : new Backend(Backend.FreeAddress()).address);
        Print();
        for (string line; (line = Console.ReadLine()) != null && line != "quit";)
        {
            try
            {
                // A failing command, such as an unknown word or a missing row, is only logged, and
                // the frame and Print still follow.
                Do(line);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Host.RunFrame();
            Print();
        }
    }

    public static void Build(string apiAddress)
    {
        Host.NewScene();
        objects.Clear();
        // The root starts inactive, so components added under it get no Awake or OnEnable until
        // scene.SetActive(true) below, after Add has set their fields.
        var scene = Obj("Scene", null, false);
        Add<APIManager>(Obj("API Manager", scene), "baseURL", apiAddress);
        var manager = Add<NetworkManagerMMO>(Obj("Network Manager", scene));
        manager.serverList.Add(new ServerInfo { name = "World", ip = "127.0.0.1" });
        var auth = Add<NetworkAuthenticatorMMO>(manager.gameObject);

        var menu = Obj("Login Menu", scene);
        var loginScreen = Obj("Email Login Screen", scene);
        var signUpScreen = Obj("Email SignUp Screen", scene);
        var loginManager = Add<UI_Login_Manager>(menu, "Email_Login_Screen", loginScreen, "Email_SignUp_Screen", signUpScreen);
        Button("Open login", menu, loginManager.LoginWithEmail);
        Button("Open signup", menu, loginManager.SignUpWithEmail);

        var loader = Obj("Api Loader", scene, false).transform;
        var popup = Obj("Popup", scene, false);
        var message = Add<TextMeshProUGUI>(Obj("Message", popup));
        var creation = Obj("Character Creation", scene, false);
        var hair = Items("Hair", creation, 3);
        var chest = Items("Chest", creation, 2);
        hair[0].SetActive(true);
        chest[0].SetActive(true);
        Button("Hair Button", creation, Add<PlayerClothChanger>(creation, "Hair", hair, "Chest", chest).P_Hair);
        var server = Add<Dropdown>(Obj("Server", scene));

        var login = Add<Login_Email>(loginScreen, "serverDropdown", server, "manager", manager, "auth", auth,
            "Input_Email", Field("Login Email", loginScreen), "Input_Password", Field("Login Password", loginScreen),
            "ApiLoader", loader, "PopUpPanel", popup.transform, "TextMeshProUGUI", message, "character_Creation", creation.transform);
        // Assigned after Add because the button's listener is the new component's own
        // LoginWithEmail.
        login.loginButton = Button("Log In", loginScreen, login.LoginWithEmail);
        var signUp = Add<SignUP_Email>(signUpScreen, "serverDropdown", server, "manager", manager, "auth", auth,
            "Input_Name", Field("SignUp Name", signUpScreen), "Input_Email", Field("SignUp Email", signUpScreen),
            "Input_Password", Field("SignUp Password", signUpScreen), "ApiLoader", loader,
            "Signup_pop_Panel", popup.transform, "TextMeshProUGUI", message, "character_Creation", creation.transform);
        Button("Sign Up", signUpScreen, signUp.SignUP);

        var stakePanel = Obj("Stake Panel", scene, false);
        var acceptPanel = Obj("Stake Accept Panel", scene, false);
        var row = Obj("Row", Obj("Prefabs", scene, false));
        var block = Add<StakBlock>(row, "Name", Add<Text>(Obj("Name", row)), "Amount", Add<Text>(Obj("Amount", row)),
            "status", Add<Text>(Obj("Status", row)), "Accept_Btn", Button("Accept", row), "Rejected_Btn", Button("Reject", row));
        var staking = Add<PlayerStaking>(Obj("Staking", scene), "stackcoin_text", Field("Coins", stakePanel), "stack_Panel", stakePanel.transform,
            "stack_Accept_Panel", acceptPanel.transform, "_prefab", block, "parent", Obj("Rows", acceptPanel).transform);
        Button("Send Stake", stakePanel, staking.RequestStakDuel);
        Button("Stake", scene, () => stakePanel.SetActive(true));
        Button("Duels", scene, () => acceptPanel.SetActive(true), staking.GetStackDuel);

        var cube = Obj("Cube", scene);
        cube.transform.position = new Vector3(1, 0, 0);
        // Print reads renderer.material, which copies this shared Material on first access, so the
        // printed offset and colour are that copy's.
        Add<Renderer>(cube, "sharedMaterial", new Material());
        Add<MaterialTilingOffset>(cube, "xOffset", 0.5f, "yOffset", 0.25f, "color", new Color(1, 0, 0));

        // Activation runs Awake and OnEnable down the active part of the tree, each object's
        // components in the order added and then its active children; the frame that follows gives
        // Start and a first Update.
        scene.SetActive(true);
        Host.RunFrame();
    }

    public static GameObject NewPlayer()
    {
        var player = Obj("Player", objects["Scene"]);
        player.transform.position = new Vector3(5, 0, 2);
        Add<Player>(player);
        // Since the scene is active, AddComponent awakens a MonoBehaviour at once, so its Awake
        // and OnEnable run before Add assigns the ten slot fields.
        Outfit<CustomProps>(player);
        Add<playerposition>(player);
        return player;
    }

    public static void Do(string line)
    {
        // Empty pieces are dropped, so extra spaces do not shift word positions; Word gives an
        // empty string past the end, so a missing argument arrives as empty text.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string Word(int i) => i < words.Length ? words[i] : "";
        switch (Word(0))
        {
            case "open":
                Click("Open " + Word(1));
                break;
            case "hair":
                Click("Hair Button");
                break;
            case "spawn":
                // Spawn runs Player's OnStartClient with isLocalPlayer true, which makes the new
                // player Player.localPlayer; after a second spawn, the names Character and Player
                // refer to the newest objects.
                Outfit<CustomCharactershow>(Obj("Character", objects["Scene"]));
                NetworkServer.Spawn(NewPlayer(), true);
                break;
            case "key":
                // Enum.Parse takes a name such as K, or a number, and throws for an unknown or
                // empty word; the press lasts one frame, since RunFrame clears keys after Update.
                Host.Press(Enum.Parse<KeyCode>(Word(1)));
                break;
            case "signup":
                Type("SignUp Name", Word(1));
                Type("SignUp Email", Word(2));
                Type("SignUp Password", Word(3));
                Click("Sign Up");
                break;
            case "login":
                Type("Login Email", Word(1));
                Type("Login Password", Word(2));
                Click("Log In");
                break;
            case "stake":
                Click("Stake");
                Type("Coins", Word(1));
                Click("Send Stake");
                break;
            case "list":
                Click("Duels");
                break;
            case "accept":
                Row(Word(1)).Accept_Btn.onClick.Invoke();
                break;
            case "reject":
                Row(Word(1)).Rejected_Btn.onClick.Invoke();
                break;
            default:
                throw new ArgumentException("unknown command: " + line);
        }
    }

    public static void Print()
    {
        Show(objects["Scene"].transform, "");
        var manager = objects["Network Manager"].GetComponent<NetworkManagerMMO>();
        Console.WriteLine("network: " + manager.state + ", address " + manager.networkAddress);
        if (Player.localPlayer != null)
        {
            Console.WriteLine("local player at " + Player.localPlayer.transform.position + ", party invite: " + Player.localPlayer.partyInvite);
        }
        Console.WriteLine();
    }

    static void Show(Transform transform, string indent)
    {
        var obj = transform.gameObject;
        // An inactive object ends the walk, which hides its whole subtree even where the children
        // are themselves active.
        if (!obj.activeSelf)
        {
            return;
        }
        string line = indent + obj.name;
        // Text wins over InputField, which wins over TextMeshProUGUI; a null text falls through to
        // the next one, and with none of them only the name prints.
        string text = obj.GetComponent<Text>()?.text ?? obj.GetComponent<InputField>()?.text ?? obj.GetComponent<TextMeshProUGUI>()?.text;
        if (text != null)
        {
            line += ": " + text;
        }
        var dropdown = obj.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            // For example, options A and B with value 1 and interactable off print as ": A, B [1]
            // (locked)".
            line += ": " + string.Join(", ", dropdown.options.Select(o => o.text)) + " [" + dropdown.value + "]" + (dropdown.interactable ? "" : " (locked)");
        }
        var renderer = obj.GetComponent<Renderer>();
        if (renderer != null)
        {
            line += ": offset " + renderer.material.mainTextureOffset + ", colour " + renderer.material.color;
        }
        Console.WriteLine(line);
        foreach (Transform child in transform)
        {
            Show(child, indent + "  ");
        }
    }

    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent?.transform;
        obj.SetActive(active);
        objects[name] = obj;
        return obj;
    }

    static T Add<T>(GameObject obj, params object[] fields) where T : Component, new()
    {
        var component = obj.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            // Pairs run name then value. GetField finds inherited public fields but not private
            // ones declared on a base class, so such a name, like an unknown one, gives null and
            // SetValue throws; a value of the wrong type throws too.
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    static T Outfit<T>(GameObject body) where T : Component, new()
    {
        // Each slot is paired with three new inactive children, such as Hair 0, Hair 1 and Hair 2;
        // they are built before Add runs, so they exist when assigned.
        return Add<T>(body, Slots.SelectMany(slot => new object[] { slot, Items(slot, body, 3) }).ToArray());
    }

    static GameObject[] Items(string name, GameObject parent, int count)
    {
        return Enumerable.Range(0, count).Select(i => Obj(name + " " + i, parent, false)).ToArray();
    }

    static InputField Field(string name, GameObject parent)
    {
        return Add<InputField>(Obj(name, parent));
    }

    static Button Button(string name, GameObject parent, params Action[] calls)
    {
        var button = Add<Button>(Obj(name, parent));
        foreach (var call in calls)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }

    static void Click(string name)
    {
        objects[name].GetComponent<Button>().onClick.Invoke();
    }

    static void Type(string name, string text)
    {
        objects[name].GetComponent<InputField>().text = text;
    }

    static StakBlock Row(string number)
    {
        // Row numbers start at 1 and count the children of Rows in order; a non-number throws
        // FormatException, and 0 or a number past the last row throws ArgumentOutOfRangeException.
        return objects["Rows"].transform.Cast<Transform>().ElementAt(int.Parse(number) - 1).GetComponent<StakBlock>();
    }
}
