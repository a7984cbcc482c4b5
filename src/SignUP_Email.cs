/*
 * Registers a new user by email and then connects in the same way as the login flow. SignUP resets
 * the saved character flag and posts the name, email and password as JSON. The callback then
 * either starts a network client and opens character creation, or shows the server's message in a
 * pop-up. On success the returned token is stored on APIManager for later authorised calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Linq;
public class SignUP_Email : MonoBehaviour
{
    public Dropdown serverDropdown;
    public Button hostButton;
    
    public NetworkManagerMMO manager;
    public NetworkAuthenticatorMMO auth;
    [Header("Sign UP")]
    [SerializeField] InputField Input_Name, Input_Email, Input_Password;
    [SerializeField] Transform ApiLoader;
    public Transform character_Creation;
    [SerializeField] Transform Signup_pop_Panel;
    [SerializeField] TextMeshProUGUI TextMeshProUGUI;
    [Header("API Response classes ")]
    public bool signup = false;
    public void SignUP()
    {
        // The character key is set to 0 and signup is set to true before the request, so both hold
        // even when sign-up fails.
        PlayerPrefs.SetInt("character", 0);
        signup = true;
        ApiLoader.gameObject.SetActive(true);
        string m_Post_Body = (JsonUtility.ToJson(new SignUpWithEmail
        {
            name = Input_Name.text,
            email = Input_Email.text,
            password = Input_Password.text
        }));
        APIManager.instance.CALL("/user/userSignUp", CRUD.POST, m_Post_Body, null, response =>
        {
            // The reply is parsed into the public res field, which keeps it visible after the
            // callback.
            res = JsonUtility.FromJson<Root>(response);
            Debug.Log(res.code);
            if (res.code == 200)
            {
                Debug.Log("rreponse: " + res.message);
                ApiLoader.gameObject.SetActive(false);
                Debug.Log(res.body.user_id.ToString());
                Debug.Log("login");
                if (manager.state == NetworkState.Offline ||
                    manager.state == NetworkState.Handshake)
                {
                    // The dropdown value indexes serverList to pick the address to connect to.
                    manager.networkAddress = manager.serverList[serverDropdown.value].ip;
                    // Each busy case only logs a message: the manager is already connecting, or it
                    // is in handshake. Only an offline, idle manager starts the client.
                    if (manager.IsConnecting())
                    {
                        Debug.Log("Connecting");
                    }
                    else if (manager.state == NetworkState.Handshake)
                    {
                        Debug.Log("Conneting");
                    }
                    else
                    {
                        manager.StartClient();
                        character_Creation.gameObject.SetActive(true);
                        // The user_id returned by sign-up becomes the authenticator's login
                        // account, as it does after login.
                        auth.loginAccount = res.body.user_id.ToString();
                    }

                    serverDropdown.interactable = !manager.isNetworkActive;
                    serverDropdown.options = manager.serverList.Select(sv => new Dropdown.OptionData(sv.name)).ToList();

                }
                // This step sits outside the state check, so the token is stored whatever the
                // network state was.
                APIManager.instance.JWTToken = res.body.generateToken;
            }
            else
            {
                // Any code other than 200 hides the loader and shows the message in the sign-up
                // pop-up.
                ApiLoader.gameObject.SetActive(false);
                Signup_pop_Panel.gameObject.SetActive(true);
                TextMeshProUGUI.text = res.message.ToString();
            }
        });
    }

    public Root res = new Root();
}

#region Signup with email request and response class
[System.Serializable]

public class SignUpWithEmail
{
    public string name;
    public string email;
    public string password;
}

/// <summary>
/// Root and Body1 have the same fields as Root1 and Body2, so sign-up and sign-in replies parse the
/// same way.
/// </summary>
[System.Serializable]
public class Root
{
    public int code;
    public string message;
    public Body1 body;
}

[System.Serializable]
public class Body1
{
    public string generateToken;
    public string user_id;
}
#endregion
