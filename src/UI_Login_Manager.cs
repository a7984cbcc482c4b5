/*
 * Switches between the email login and sign-up screens. Both screens start hidden. LoginWithEmail
 * shows the login screen, and SignUpWithEmail hides login and shows sign-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Login_Manager : MonoBehaviour
{
    #region UI

    [Header("UI LOGIN")]
    [SerializeField] GameObject Email_Login_Screen;
    [SerializeField] GameObject Email_SignUp_Screen;
    private void Start()
    {
        Email_Login_Screen.SetActive(false);
        Email_SignUp_Screen.SetActive(false);
    }
    private void Update()
    {
    }
    public void LoginWithEmail()
    {      
        // The sign-up screen is not hidden here, so if it is open it stays shown alongside login.
        Email_Login_Screen.SetActive(true);

    }

    public void SignUpWithEmail()
    {
        Email_Login_Screen.SetActive(false);
        Email_SignUp_Screen.SetActive(true);
    }
    #endregion
}
