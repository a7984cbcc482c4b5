/*
 * Cycles the hair choice: each P_Hair call steps to the next hair object, shows only that one, and
 * saves its index as HairID for CustomCharactershow to read.
 */
using UnityEngine;

public class PlayerClothChanger : MonoBehaviour
{
    public GameObject[] Hair, Chest;
    int currentIndex = 0;

    // Start is called before the first frame update
    private void Start()
    {
       
    }

    public void P_Hair()
    {
        // The modulo wraps the index back to the start. With three hairs, successive calls give 1,
        // 2, 0, 1.
        currentIndex = (currentIndex + 1) % Hair.Length;
        for (int i = 0; i < Hair.Length; i++)
        {
            Hair[i].SetActive(i == currentIndex);
        }
        PlayerPrefs.SetInt("HairID", currentIndex);
    }
}
