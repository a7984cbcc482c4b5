/*
 * Holds one row of the stakes list, with its texts and its accept and reject buttons, and blanks
 * the texts each time the row is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StakBlock : MonoBehaviour
{
    public Text Name;
    public Text Amount;
    public Text status;
    public Button Accept_Btn;
    public Button Rejected_Btn;

    public void OnEnable()
    {
        string set = " ";
        Name.text = set;
        status.text = set;
        Amount.text = set;
    }
   
}
