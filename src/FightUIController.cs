using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI of the close-up fight view: the attacker on the left, the defender on the right, each with
/// its name and power.
/// </summary>
public class FightUIController : MonoBehaviour
{
    public Text leftName;
    public Text leftPower;
    public Text rightName;
    public Text rightPower;

    public void Show(Troop left, Troop right)
    {
        leftName.text = left.Name;
        rightName.text = right.Name;
        ShowPower(left, right);
    }

    /// <summary>
    /// Refreshes the power of both sides after a hit.
    /// </summary>
    public void ShowPower(Troop left, Troop right)
    {
        leftPower.text = left.currentPower + "/" + left.MaxPower;
        rightPower.text = right.currentPower + "/" + right.MaxPower;
    }
}
