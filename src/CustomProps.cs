/*
 * Synchronises a networked character's appearance across ten item slots with Mirror. Each slot
 * pairs an array of child GameObjects with a synced integer index into that array. On the local
 * player, Start reads the saved indices from PlayerPrefs and sends each one to the server through
 * a Command. The server stores the index in the SyncVar and broadcasts it with a ClientRpc. On
 * clients, the hook, the Rpc and OnStartClient all feed a per-slot routine that shows the object
 * at that index and hides the rest.
 */
using UnityEngine;
using Mirror;

public class CustomProps : NetworkBehaviour
{
    /// <summary>
    /// Each array's position is the item ID used by the matching SyncVar. Every element must be
    /// assigned, because the visibility loops read each element without a null check.
    /// </summary>
    public GameObject[] Shirtst;
    public GameObject[] Bottom;
    public GameObject[] Shoes;
    public GameObject[] Hair;
    public GameObject[] Moustache;
    public GameObject[] Beard;
    public GameObject[] Shoulder;
    public GameObject[] Hat;
    public GameObject[] Belt;
    public GameObject[] Gloves;

    /// <summary>
    /// Mirror calls the hook on clients with the old and new values when the server changes this
    /// field. Only the new value is used.
    /// </summary>
    [SyncVar(hook = nameof(OnHairIDChanged))]
    public int hairID;
    
    [SyncVar(hook = nameof(OnShirtIDChanged))]
    public int shirtID;
    [SyncVar(hook = nameof(OnBottomIDChanged))]
    public int BottomID;
    [SyncVar(hook = nameof(OnHatIDChanged))]
    public int HatID;
    [SyncVar(hook = nameof(OnGlovesIDChanged))]
    public int GlovesID;
    [SyncVar(hook = nameof(OnShoesIDChanged))]
    public int ShoesID;
    [SyncVar(hook = nameof(OnShoulderIDChanged))]
    public int ShoulderID;
    [SyncVar(hook = nameof(OnMoustacheIDChanged))]
    public int MoustacheID;
    [SyncVar(hook = nameof(OnBeardIDChanged))]
    public int BeardID;
    [SyncVar(hook = nameof(OnBeltIDChanged))]
    public int BeltID;

    /// <summary>
    /// Set once the saved IDs have been sent, so the block in Start runs at most once for this
    /// instance.
    /// </summary>
    private bool isInitialized = false;

    void Start()
    {
        // Only the owning client reads its local preferences and issues Commands. Other clients'
        // copies learn the values from the server instead.
        if (isLocalPlayer && !isInitialized)
        {
            // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a missing entry
            // selects the first item in that slot's array.
            hairID = PlayerPrefs.GetInt("HairID");
            shirtID = PlayerPrefs.GetInt("ShirtsID");
            BottomID = PlayerPrefs.GetInt("BottomsID");
            HatID = PlayerPrefs.GetInt("HatID");
            GlovesID = PlayerPrefs.GetInt("GlovesID");
            ShoesID = PlayerPrefs.GetInt("ShoesID");
            ShoulderID = PlayerPrefs.GetInt("ShoulderID");
            MoustacheID = PlayerPrefs.GetInt("MoustacheID");
            BeardID = PlayerPrefs.GetInt("beardID");
            BeltID = PlayerPrefs.GetInt("BeltID");

            Debug.Log("Sending value to Server!");

            // Each Command runs on the server. There the index is stored and pushed to every
            // client. The local assignments above affect only this client's copy until the
            // server's value replicates back.
            CmdSetHairID(hairID);
            CmdSetShirtID(shirtID);
            CmdSetBottomID(BottomID);
            CmdSHatID(HatID);
            CmdGlovesID(GlovesID);
            CmdShoesID(ShoesID);
            CmdShoulderID(ShoulderID);
            CmdMoustacheID(MoustacheID);
            CmdBeardID(BeardID);
            CmdBeltID(BeltID);
            isInitialized = true;
        }
    }

    /// <summary>
    /// Applies the values already present when the object starts on a client. This covers players
    /// who joined before this client, whose values arrived without a change to trigger a hook.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        // The hooks ignore their first argument, so the current value is passed as both old and
        // new.
        OnHairIDChanged(hairID, hairID);
        OnShirtIDChanged(shirtID, shirtID);
        OnBottomIDChanged(BottomID, BottomID);
        OnHatIDChanged(HatID, HatID);
        OnGlovesIDChanged(GlovesID, GlovesID);
        OnShoesIDChanged(ShoesID, ShoesID);
        OnShoulderIDChanged(ShoulderID, ShoulderID);
        OnMoustacheIDChanged(MoustacheID, MoustacheID);
        OnBeardIDChanged(BeardID, BeardID);
        OnBeltIDChanged(BeltID, BeltID);
    }

    

    

    /// <summary>
    /// Server-side entry point for the hair index. Setting the SyncVar replicates it and fires the
    /// hook on clients, and the Rpc applies it a second time. The visibility routine is safe to
    /// repeat because it only toggles objects whose state differs.
    /// </summary>
    [Command]
    void CmdSetHairID(int newHairID)
    {
        
        hairID = newHairID;
        RpcUpdateHairID(hairID);
    }
    [Command]
    void CmdSetShirtID(int newShirtID)
    {
        
        shirtID = newShirtID;
        RpcUpdateShirtID(shirtID);
    }
    
    /// <summary>
    /// Runs on every client. It writes the field locally and refreshes the hair objects
    /// immediately, independent of SyncVar delivery.
    /// </summary>
    [ClientRpc]
    void RpcUpdateHairID(int newHairID)
    {
        hairID = newHairID;
        UpdateHairVisibility(newHairID);
    }
    [ClientRpc]
    void RpcUpdateShirtID(int newshirtID)
    {
        shirtID = newshirtID;
        UpdateshirtVisibility(newshirtID);
    }
    /// <summary>
    /// SyncVar hook for hair, also called directly by OnStartClient.
    /// </summary>
    void OnHairIDChanged(int oldHairID, int newHairID)
    {
        UpdateHairVisibility(newHairID);
    }
    void OnShirtIDChanged(int oldshirtID, int newshirtID)
    {
        UpdateshirtVisibility(newshirtID);
    }
    /// <summary>
    /// Shows only the element at newHairID and hides the others. For example, with three hair
    /// objects and ID 1, element 0 is hidden if active, element 1 is enabled and element 2 is
    /// hidden. An ID of 5 or -1 matches no index, so all three end up hidden.
    /// </summary>
    void UpdateHairVisibility(int newHairID)
    {
        for (int i = 0; i < Hair.Length; i++)
        {
            if (i == newHairID)
            {
                // The test uses activeInHierarchy, so an item under an inactive parent still gets
                // SetActive(true). This sets its own flag, ready for when the parent becomes
                // active.
                if (!Hair[i].activeInHierarchy)
                {
                    Hair[i].SetActive(true);
                }
            }
            else
            {
                // Disabling checks activeSelf, the object's own flag, so SetActive(false) is only
                // called on objects that were switched on.
                if (Hair[i].activeSelf)
                {
                    Hair[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same selection rule as hair, applied to the Shirtst array. One index is enabled and every
    /// other element is disabled. Any out-of-range ID hides all shirts.
    /// </summary>
    void UpdateshirtVisibility(int newshirtID)
    {
        for (int i = 0; i < Shirtst.Length; i++)
        {
            if (i == newshirtID)
            {
                if (!Shirtst[i].activeInHierarchy)
                {
                    Shirtst[i].SetActive(true);
                }
            }
            else
            {
                if (Shirtst[i].activeSelf)
                {
                    Shirtst[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Bottom slot follows the same chain: Command sets the SyncVar on the server, then the Rpc and
    /// hook both refresh visibility on clients.
    /// </summary>
    [Command]
    void CmdSetBottomID(int newBottomID)
    {
        BottomID = newBottomID;
        RpcUpdateBottomID(BottomID);
    }

    [ClientRpc]
    void RpcUpdateBottomID(int newBottomID)
    {
        BottomID = newBottomID;
        UpdateBottomVisibility(newBottomID);
    }

    void OnBottomIDChanged(int oldBottomID, int newBottomID)
    {
        UpdateBottomVisibility(newBottomID);
    }

    /// <summary>
    /// Enables Bottom[newBottomID] and disables the rest, with the same activeInHierarchy and
    /// activeSelf checks as the hair routine.
    /// </summary>
    void UpdateBottomVisibility(int newBottomID)
    {
        for (int i = 0; i < Bottom.Length; i++)
        {
            if (i == newBottomID)
            {
                if (!Bottom[i].activeInHierarchy)
                {
                    Bottom[i].SetActive(true);
                }
            }
            else
            {
                if (Bottom[i].activeSelf)
                {
                    Bottom[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hat slot Command. It is called from Start with the saved "HatID" preference.
    /// </summary>
    [Command]
    void CmdSHatID(int newHatID)
    {
        HatID = newHatID;
        RpcUpdateHatID(HatID);
    }

    [ClientRpc]
    void RpcUpdateHatID(int newHatID)
    {
        HatID = newHatID;
        UpdateHatVisibility(newHatID);
    }

    void OnHatIDChanged(int oldHatID, int newHatID)
    {
        UpdateHatVisibility(newHatID);
    }

    /// <summary>
    /// Enables only the hat at the given index. An ID outside 0 to Hat.Length - 1 leaves no hat
    /// shown.
    /// </summary>
    void UpdateHatVisibility(int newHatID)
    {
        for (int i = 0; i < Hat.Length; i++)
        {
            if (i == newHatID)
            {
                if (!Hat[i].activeInHierarchy)
                {
                    Hat[i].SetActive(true);
                }
            }
            else
            {
                if (Hat[i].activeSelf)
                {
                    Hat[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Gloves slot Command. It stores the index on the server and broadcasts it to clients.
    /// </summary>
    [Command]
    void CmdGlovesID(int newGlovesID)
    {
        GlovesID = newGlovesID;
        RpcUpdateGlovesID(GlovesID);
    }

    [ClientRpc]
    void RpcUpdateGlovesID(int newGlovesID)
    {
        GlovesID = newGlovesID;
        UpdateGlovesVisibility(newGlovesID);
    }

    void OnGlovesIDChanged(int oldGlovesID, int newGlovesID)
    {
        UpdateGlovesVisibility(newGlovesID);
    }

    /// <summary>
    /// Same one-active-element rule over the Gloves array.
    /// </summary>
    void UpdateGlovesVisibility(int newGlovesID)
    {
        for (int i = 0; i < Gloves.Length; i++)
        {
            if (i == newGlovesID)
            {
                if (!Gloves[i].activeInHierarchy)
                {
                    Gloves[i].SetActive(true);
                }
            }
            else
            {
                if (Gloves[i].activeSelf)
                {
                    Gloves[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shoes slot Command. It stores and broadcasts the index as the other slots do.
    /// </summary>
    [Command]
    void CmdShoesID(int newShoesID)
    {
        ShoesID = newShoesID;
        RpcUpdateShoesID(ShoesID);
    }

    [ClientRpc]
    void RpcUpdateShoesID(int newShoesID)
    {
        ShoesID = newShoesID;
        UpdateShoesVisibility(newShoesID);
    }

    void OnShoesIDChanged(int oldShoesID, int newShoesID)
    {
        UpdateShoesVisibility(newShoesID);
    }

    /// <summary>
    /// Enables only Shoes[newShoesID]. With two shoe objects and ID 0, element 0 is enabled and
    /// element 1 is disabled if it was active.
    /// </summary>
    void UpdateShoesVisibility(int newShoesID)
    {
        for (int i = 0; i < Shoes.Length; i++)
        {
            if (i == newShoesID)
            {
                if (!Shoes[i].activeInHierarchy)
                {
                    Shoes[i].SetActive(true);
                }
            }
            else
            {
                if (Shoes[i].activeSelf)
                {
                    Shoes[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shoulder slot Command. It follows the same server-store-then-Rpc sequence.
    /// </summary>
    [Command]
    void CmdShoulderID(int newShoulderID)
    {
        ShoulderID = newShoulderID;
        RpcUpdateShoulderID(ShoulderID);
    }

    [ClientRpc]
    void RpcUpdateShoulderID(int newShoulderID)
    {
        ShoulderID = newShoulderID;
        UpdateShoulderVisibility(newShoulderID);
    }

    void OnShoulderIDChanged(int oldShoulderID, int newShoulderID)
    {
        UpdateShoulderVisibility(newShoulderID);
    }

    /// <summary>
    /// Same visibility rule over the Shoulder array.
    /// </summary>
    void UpdateShoulderVisibility(int newShoulderID)
    {
        for (int i = 0; i < Shoulder.Length; i++)
        {
            if (i == newShoulderID)
            {
                if (!Shoulder[i].activeInHierarchy)
                {
                    Shoulder[i].SetActive(true);
                }
            }
            else
            {
                if (Shoulder[i].activeSelf)
                {
                    Shoulder[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moustache slot Command. It is fed from the "MoustacheID" preference in Start.
    /// </summary>
    [Command]
    void CmdMoustacheID(int newMoustacheID)
    {
        MoustacheID = newMoustacheID;
        RpcUpdateMoustacheID(MoustacheID);
    }

    [ClientRpc]
    void RpcUpdateMoustacheID(int newMoustacheID)
    {
        MoustacheID = newMoustacheID;
        UpdateMoustacheVisibility(newMoustacheID);
    }

    void OnMoustacheIDChanged(int oldMoustacheID, int newMoustacheID)
    {
        UpdateMoustacheVisibility(newMoustacheID);
    }

    /// <summary>
    /// Enables the moustache at the index and hides the rest. An out-of-range value hides them all.
    /// </summary>
    void UpdateMoustacheVisibility(int newMoustacheID)
    {
        for (int i = 0; i < Moustache.Length; i++)
        {
            if (i == newMoustacheID)
            {
                if (!Moustache[i].activeInHierarchy)
                {
                    Moustache[i].SetActive(true);
                }
            }
            else
            {
                if (Moustache[i].activeSelf)
                {
                    Moustache[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Beard slot Command. Its value comes from the "beardID" preference key as written in Start.
    /// </summary>
    [Command]
    void CmdBeardID(int newBeardID)
    {
        BeardID = newBeardID;
        RpcUpdateBeardID(BeardID);
    }

    [ClientRpc]
    void RpcUpdateBeardID(int newBeardID)
    {
        BeardID = newBeardID;
        UpdateBeardVisibility(newBeardID);
    }

    void OnBeardIDChanged(int oldBeardID, int newBeardID)
    {
        UpdateBeardVisibility(newBeardID);
    }

    /// <summary>
    /// Same one-active-element rule over the Beard array.
    /// </summary>
    void UpdateBeardVisibility(int newBeardID)
    {
        for (int i = 0; i < Beard.Length; i++)
        {
            if (i == newBeardID)
            {
                if (!Beard[i].activeInHierarchy)
                {
                    Beard[i].SetActive(true);
                }
            }
            else
            {
                if (Beard[i].activeSelf)
                {
                    Beard[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Belt slot Command, the last of the ten sent from Start before isInitialized is set.
    /// </summary>
    [Command]
    void CmdBeltID(int newBeltID)
    {
        BeltID = newBeltID;
        RpcUpdateBeltID(BeltID);
    }

    [ClientRpc]
    void RpcUpdateBeltID(int newBeltID)
    {
        BeltID = newBeltID;
        UpdateBeltVisibility(newBeltID);
    }

    void OnBeltIDChanged(int oldBeltID, int newBeltID)
    {
        UpdateBeltVisibility(newBeltID);
    }

    /// <summary>
    /// Enables only Belt[newBeltID] and disables any other belt that is switched on.
    /// </summary>
    void UpdateBeltVisibility(int newBeltID)
    {
        for (int i = 0; i < Belt.Length; i++)
        {
            if (i == newBeltID)
            {
                if (!Belt[i].activeInHierarchy)
                {
                    Belt[i].SetActive(true);
                }
            }
            else
            {
                if (Belt[i].activeSelf)
                {
                    Belt[i].SetActive(false);
                }
            }
        }
    }
}
