using UnityEngine;

/// <summary>
/// Candidate entry of the governor selection list.
/// </summary>
public class GovernorButton : MonoBehaviour
{
    /// <summary>
    /// Commander id of the candidate this entry shows.
    /// </summary>
    public int candidate;

    /// <summary>
    /// Shows candidate commander co.
    /// </summary>
    public void Show(int co)
    {
        candidate = co;
        Commander commander = Informations.Instance.GetCommander(co);
        GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(commander.name) + " " + commander.administer;
    }
}
