/*
 * Handles coin stakes between players through the web API. RequestStakDuel posts a new stake
 * amount. GetStackDuel clears the open stakes and rebuilds them as StakBlock rows, and each row's
 * buttons accept or cancel that stake by its id. Every call sends the JWT token saved at login or
 * sign-up as a Bearer header, and each callback treats code 200 as success. Accepting a stake also
 * sends a party invite through the local player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerStaking : MonoBehaviour
{
    [SerializeField] InputField stackcoin_text;
    [SerializeField] Transform stack_Panel;
    [SerializeField] Transform stack_Accept_Panel;
    

    /// <summary>
    /// The prefab is cloned under parent once for each open stake.
    /// </summary>
    public StakBlock _prefab;
    public Transform parent;
    public Transform teleport;

    //RequestStakDuel Root
    private Root3 Root3;

    //Accept Staking
    public Root5 Root5;

    public void RequestStakDuel()
    {
        // Convert.ToInt32 throws on empty or non-numeric text, so the input must hold a whole
        // number before the request is built.
        var body = new Body
        {
            firstPlayerStakeCoins = Convert.ToInt32(stackcoin_text.text)
        };
        // Only firstPlayerStakeCoins is set. JsonUtility still writes Body's other supported
        // fields at their default values.
        string m_Post_Body = (JsonUtility.ToJson(body));

        var headers = new Dictionary<string, string>();
        // This header repeats in every call here and depends on the token stored by the login or
        // sign-up callback.
        headers.Add("Authorization", "Bearer " + APIManager.instance.JWTToken);

        APIManager.instance.CALL("/staking/stakingRequest", CRUD.POST, m_Post_Body, headers, response =>
        {
            Debug.Log(response);
            Root3 = JsonUtility.FromJson<Root3>(response);
            Debug.Log("Response Staking: " + Root3?.ToString());
            // On success only the request panel closes. On failure the message is only logged, and
            // nothing is shown to the user.
            if (Root3.code == 200)
            {
                stack_Panel.gameObject.SetActive(false);
                Debug.Log("Sucessful stack Request send");
            }
            else
            {
                Debug.Log((Root3.message).ToString());
            }
        });
    }

    /// <summary>
    /// ContextMenu lets this method run from the component's menu in the editor as well as from the
    /// UI.
    /// </summary>
    [ContextMenu("Get Staking")]
    public void GetStackDuel()
    {
        // Every StakBlock in the scene is destroyed first, not only those under parent, so
        // repeated calls do not pile up duplicate rows.
        var blocks = FindObjectsOfType<StakBlock>();
        foreach (var block in blocks)
        {
            Destroy(block.gameObject);
        }
        var headers = new Dictionary<string, string>();
        headers.Add("Authorization", "Bearer " + APIManager.instance.JWTToken);
        // This is a GET with an empty body, and the reply lists the stakes.
        APIManager.instance.CALL("/staking/getAllStakingRequests", CRUD.GET, "", headers, response =>
        {
            Debug.Log(response);
            var Root4 = JsonUtility.FromJson<Root4>(response);
            Debug.Log("Response Staking: " + Root4?.ToString());
            if (Root4.code == 200)
            {
                foreach (Body4 b in Root4.body)
                {
                    Debug.Log("+++++++++++");

                    // Each row shows the first player's name and stake. The listeners capture this
                    // iteration's b, so each row's buttons act on their own stake id.
                    var obj = Instantiate(_prefab, parent);
                    obj.Name.text = b.firstPlayer.name;
                    obj.Amount.text = b.firstPlayerStakeCoins.ToString();

                    // Accepting offers the same number of coins that the first player staked.
                    obj.Accept_Btn.onClick.AddListener(() => StakAccepted(b._id,b.firstPlayerStakeCoins));
                    obj.Rejected_Btn.onClick.AddListener(() => StakRejacted(b._id));
                }
            }
        });
    }

    //Accepted By Players *****************************************************************

    void StakAccepted(string _id, int stakCoins)
    {

        // The local player is read before the request and used in the callback to send the party
        // invite with the stake id.
        Player _player = Player.localPlayer;

        var body = new Body5
        {
            stakingId = _id,
            secondPlayerStakeCoins = stakCoins
        };
        string m_Post_Body = (JsonUtility.ToJson(body));

        var headers = new Dictionary<string, string>();
        headers.Add("Authorization", "Bearer " + APIManager.instance.JWTToken);
        APIManager.instance.CALL("/staking/acceptStakingRequest", CRUD.POST, m_Post_Body, headers, response =>
        {
            Debug.Log(response);

            Root5 = JsonUtility.FromJson<Root5>(response);

            // Only a success reply hides the accept panel and sends the invite. Other codes are
            // ignored.
            if (Root5.code == 200)
            {
                stack_Accept_Panel.gameObject.SetActive(false);
                _player.CmdPartyInvite(_id);
            }
        });
    }

    void StakRejacted(string _id)
    {
        // Only stakingId is filled, and it identifies which stake to cancel.
        var body = new Body5
        {
            stakingId = _id
        };
        string m_Post_Body = (JsonUtility.ToJson(body));

        var headers = new Dictionary<string, string>();
        headers.Add("Authorization", "Bearer " + APIManager.instance.JWTToken);
        APIManager.instance.CALL("/staking/cancelStakingRequest", CRUD.POST, m_Post_Body, headers, response =>
        {
            Debug.Log(response);
            Root5 = JsonUtility.FromJson<Root5>(response);
            Debug.Log("Response Staking: " + Root5?.ToString());
            if (Root5.code == 200)
            {
                stack_Accept_Panel.gameObject.SetActive(false);
                Debug.Log("Sucessful stack Request Canclled");
            }
        });
    }
}

#region Request Staking

/// <summary>
/// Body serves as both the new-stake request and the body of its reply, with the first player
/// nested as a FirstPlayer object.
/// </summary>
[System.Serializable]
public class Body
{
    public int secondPlayerStakeCoins;
    public string status;
    public string _id;
    public int firstPlayerStakeCoins;
    public FirstPlayer firstPlayer;
    public DateTime created_at;
    public DateTime updated_at;
    public int __v;
}

[System.Serializable]
public class FirstPlayer
{
    public string _id;
    public string name;
}

[System.Serializable]
public class Root3
{
    public int code;
    public string message;
    public Body body;
}

[System.Serializable]
public class StakingPlayer
{
    public string _id;
    public int gpCoins;
}

#endregion

#region  Staking Request Response

[System.Serializable]
public class Body4
{
    public int secondPlayerStakeCoins;
    public string status;
    public string _id;
    public int firstPlayerStakeCoins;
    public FirstPlayer firstPlayer;
    public DateTime created_at;
    public DateTime updated_at;
    public int __v;
}

[System.Serializable]
public class Root4
{
    public int code;
    public string message;
    /// <summary>
    /// JsonUtility fills this List field, so body arrives holding one entry per stake.
    /// </summary>
    public List<Body4> body;
}
#endregion

#region Staking Accepted

/// <summary>
/// Body5 is used both for the accept and cancel requests and for their reply body. Here firstPlayer
/// is a plain string, unlike the nested object in Body4.
/// </summary>
[System.Serializable]
public class Body5
{
    public int secondPlayerStakeCoins;
    public string status;
    public string _id;
    public string stakingId;
    public int firstPlayerStakeCoins;
    public string firstPlayer;
    public DateTime created_at;
    public DateTime updated_at;
    public int __v;
}

[System.Serializable]
public class Root5
{
    public int code;
    public string message;
    public Body5 body;
}

#endregion
