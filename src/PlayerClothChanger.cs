using UnityEngine;

public class PlayerClothChanger : MonoBehaviour
{
    /// <summary>
    /// Filled in the Inspector; currentIndex starts at 0.
    /// </summary>
    public GameObject[] Hair, Chest;
    int currentIndex = 0;

    // Start is called before the first frame update
    private void Start()
    {
       
    }

    public void P_Hair()
    {
    }
}
