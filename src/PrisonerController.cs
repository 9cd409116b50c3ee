using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for dealing with a captured commander: recruit, execute or release, with skill and story
/// tabs.
/// </summary>
public class PrisonerController : MonoBehaviour
{
    /// <summary>
    /// Carries a TalkUIButton and a HoverTipController explaining why recruiting may fail.
    /// </summary>
    public Button recruitButton;

    public Button executeButton;

    public Button releaseButton;

    public Button skillButton;

    public Button storyButton;

    public GameObject skillUI;

    public GameObject storyUI;

    /// <summary>
    /// The prisoner's details.
    /// </summary>
    public FleetInfoController.CommanderInfo coInfo;

    /// <summary>
    /// Shows commander co; canExecute false (a prisoner handed over by diplomacy) leaves the
    /// execute option out.
    /// </summary>
    public void Show(int co, bool canExecute = true)
    {
        coInfo.Show(co);
        executeButton.gameObject.SetActive(canExecute);
        skillUI.SetActive(true);
        storyUI.SetActive(false);
    }
}
