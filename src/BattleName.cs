using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner with the battle's name, shown as the battle opens.
/// </summary>
public class BattleName : MonoBehaviour
{
    public Text nameText;

    public BattleController bCtrl;

    private IEnumerator Start()
    {
        nameText.text = bCtrl.BattleName();
        yield return new WaitForSeconds(2f);
        gameObject.SetActive(false);
    }
}
