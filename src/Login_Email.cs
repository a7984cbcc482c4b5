/*
 * Signs a user in by email. LoginWithEmail posts the typed credentials as JSON to the sign-in
 * endpoint and shows a loader while it waits. The callback then either starts a network client and
 * opens character creation, or shows the server's message in a pop-up. On success it stores the
 * returned token on APIManager, where later authorised calls such as the staking requests read it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class Login_Email : MonoBehaviour
{
    public Dropdown serverDropdown;
    public Button hostButton;
    public Button loginButton;
    public NetworkManagerMMO manager;
    public NetworkAuthenticatorMMO auth;
    [Header("Login With Email")]
    [SerializeField] InputField Input_Email,Input_Password;
    [Header("API Response classes ")]
    [SerializeField] Transform ApiLoader;
    [SerializeField] Transform PopUpPanel;
    [SerializeField] TextMeshProUGUI TextMeshProUGUI;
    public Transform character_Creation;
    public bool starhost = false;

    public void LoginWithEmail()
    {
        ApiLoader.gameObject.SetActive(true);
        // JsonUtility writes the public fields of Login, so the body carries email and password.
        string m_Post_Body = (JsonUtility.ToJson(new Login
        {
            email = Input_Email.text,
            password = Input_Password.text
        }));
        APIManager.instance.CALL("/user/userSignIn", CRUD.POST, m_Post_Body, null, response =>
        {
            // The parsed reply is kept in the root field, so it stays readable after the callback.
            // Only code 200 counts as success.
            root = JsonUtility.FromJson<Root1>(response);
            Debug.Log(root.code);
            if (root.code == 200)
            {
                ApiLoader.gameObject.SetActive(false);
                Debug.Log(root.body.user_id.ToString());
                Debug.Log("login");
                // The client starts only when the manager is offline and not already connecting.
                // In handshake, only the dropdown is refreshed, with no second connect attempt.
                if (manager.state == NetworkState.Offline ||
                    manager.state == NetworkState.Handshake)
                {
                    // The dropdown value indexes serverList, so its options must stay in
                    // serverList order, which the rebuild below keeps.
                    manager.networkAddress = manager.serverList[serverDropdown.value].ip;
                    if (!manager.IsConnecting() && manager.state != NetworkState.Handshake)
                    {
                        manager.StartClient();
                        character_Creation.gameObject.SetActive(true);
                        // The user_id from the reply becomes the authenticator's login account.
                        auth.loginAccount = root.body.user_id.ToString();
                    }

                    // Once the network is active the dropdown locks, and its options are rebuilt
                    // from the serverList names.
                    serverDropdown.interactable = !manager.isNetworkActive;
                    serverDropdown.options = manager.serverList.Select(sv => new Dropdown.OptionData(sv.name)).ToList();
                }
                Debug.Log("toekn received");
                // This step sits outside the state check, so the token is saved even when no
                // client was started.
                APIManager.instance.JWTToken = root.body.generateToken;
            }
            else
            {
                // For any other code, the loader is hidden and the server's message is shown in
                // the pop-up.
                ApiLoader.gameObject.SetActive(false);
                PopUpPanel.gameObject.SetActive(true);
                TextMeshProUGUI.text = root.message.ToString();
            }
        });

    }

    Root1 root = new Root1();


}

#region login Request and Response classes
[System.Serializable]
public class Login
{
    public string email;
    public string password;
}

[System.Serializable]
public class Root1
{
    public int code;
    public string message;
    public Body2 body;
}

[System.Serializable]
public class Body2
{
    public string generateToken;
    public string user_id;
}
#endregion
