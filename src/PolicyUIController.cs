using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Policy panel: the thirty policies of the player's faction, the selected one's details and the
/// button that starts it.
/// </summary>
public class PolicyUIController : MonoBehaviour
{
    /// <summary>
    /// One button per policy; button i is policy order i + 1, so it holds 30 entries. Each carries
    /// a ChooseOption with the policy's name and the children "learned" and "learning", shown
    /// while the policy is finished or being researched.
    /// </summary>
    public Button[] policyButtons;

    /// <summary>
    /// Starts the selected policy.
    /// </summary>
    public Button actButton;

    public Button backButton;

    public Text nameText;

    /// <summary>
    /// Months of research: what it needs, or what is left while it is being researched.
    /// </summary>
    public Text monthText;

    public Text goldText;

    /// <summary>
    /// Refreshes every policy's state for the player's faction.
    /// </summary>
    public void Show()
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < Informations.policyNum; i++)
        {
            Policy policy = Informations.Instance.GetPolicy(faction.policyId, i + 1);
            policyButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(policy.name);
            policyButtons[i].transform.Find("learned").gameObject.SetActive(faction.policyStatus[i].learned == 2);
            policyButtons[i].transform.Find("learning").gameObject.SetActive(faction.policyStatus[i].learned == 1);
        }
    }

    /// <summary>
    /// Selects policy order (1-based) and shows its details. It can be started when the tree
    /// allows it, no policy is being researched and the faction has the gold, as for the computer
    /// factions.
    /// </summary>
    public void SelectOrder(int order)
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < Informations.policyNum; i++)
        {
            policyButtons[i].GetComponent<ChooseOption>().Select(i == order - 1);
        }
        PolicyStatus status = faction.policyStatus[order - 1];
        nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPolicy(faction.policyId, order).name);
        monthText.text = (status.learned == 1 ? status.learningTime : faction.GetPolicyNeedMonth(order)).ToString();
        goldText.text = faction.GetPolicyNeedGold(order).ToString();
        bool learning = System.Array.Exists(faction.policyStatus, s => s.learned == 1);
        actButton.interactable = status.learned == 0 && !learning && faction.GetAblePolicy().Contains(order) && faction.gold >= faction.GetPolicyNeedGold(order);
    }
}
