/*
 * Shows the saved character look: when the component starts, each clothing slot reads its saved
 * index from PlayerPrefs and switches on the object at that index in the slot's array. Each slot
 * works only on its own array and key, so the slots do not affect one another. HairID is the key
 * PlayerClothChanger writes when the player cycles hair.
 */
using UnityEngine;

public class CustomCharactershow : MonoBehaviour
{
    /// <summary>
    /// Each array holds one object per choice for a slot, and the saved ID is used as the array
    /// index, so element order must match the order in which the IDs were saved.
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

    // Start is called before the first frame update
    void Start()
    {
        // Each call touches only its own array, so the order of these calls does not change the
        // result.
        ShirtGet();
        BottomSet();
        ShoesSet();
        Hairset();
        Moustacheset();
        BeardSet();
        HatSet();
        HatSet();
        GlovesSet();
        BeltSet();
        ShoulderSet();
    }

    void ShirtGet()
    {
        // Scans every index and enables only the one equal to the saved ID. For example, ShirtsID
        // 2 with four shirts turns on Shirtst[2]. Objects at other indices are left as they are,
        // not switched off, so they must start inactive in the scene for just one to show.
        for (int i = 0; i < Shirtst.Length; i++)
        {
            // PlayerPrefs.GetInt gives 0 when the key was never saved, so a first run shows
            // element 0. An ID outside 0 to Length-1 matches no index, and nothing in the slot is
            // shown.
            if (i == PlayerPrefs.GetInt("ShirtsID"))
            {
                Shirtst[i].SetActive(true);
                
            }
        }
    }

    void BottomSet()
    {
        for (int i = 0; i < Bottom.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("BottomsID"))
            {
                Bottom[i].SetActive(true);
            }
        }
    }

    void ShoesSet()
    {
        for (int i = 0; i < Shoes.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("ShoesID"))
            {
                Shoes[i].SetActive(true);
            }
        }
    }

    void Hairset()
    {
        Debug.Log("working");
        for (int i = 0; i < Hair.Length; i++)
        {
            // PlayerClothChanger stores this same key, so the hair picked there shows here on the
            // next Start.
            if (i == PlayerPrefs.GetInt("HairID"))
            {
                Hair[i].SetActive(true);
            }
        }
    }

    void Moustacheset()
    {
        for (int i = 0; i < Moustache.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("MoustacheID"))
            {
                Moustache[i].SetActive(true);
            }
        }
    }
    void BeardSet()
    {
        for (int i = 0; i < Beard.Length; i++)
        {
            // This key starts in lower case, unlike the others, and it must match the spelling
            // used when the beard ID is saved.
            if (i == PlayerPrefs.GetInt("beardID"))
            {
                Beard[i].SetActive(true);
            }
        }
    }
    void ShoulderSet()
    {
        for (int i = 0; i < Shoulder.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("ShoulderID"))
            {
                Shoulder[i].SetActive(true);
            }
        }
    }
    void BeltSet()
    {
        for (int i = 0; i < Belt.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("BeltID"))
            {
                Belt[i].SetActive(true);
            }
        }
    }
    void GlovesSet()
    {
        for (int i = 0; i < Gloves.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("GlovesID"))
            {
                Gloves[i].SetActive(true);
            }
        }
    }
    void HatSet()
    {
        Debug.Log("Islocalplayer");
        for (int i = 0; i < Hat.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("HatID"))
            {
                Hat[i].SetActive(true);
            }
        }
    }
}
