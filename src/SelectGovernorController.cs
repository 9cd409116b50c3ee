using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for appointing a planet's governor: a paged list of candidate commanders, the chosen
/// candidate's skill and story tabs, and the appoint and back buttons.
/// </summary>
public class SelectGovernorController : MonoBehaviour
{
    /// <summary>
    /// Planet whose governor is being chosen.
    /// </summary>
    public Planet planet;

    /// <summary>
    /// Candidate buttons of the current page; each carries a GovernorButton naming its candidate.
    /// </summary>
    public List<Button> govButtons;

    /// <summary>
    /// Index in govButtons of the selected candidate.
    /// </summary>
    public int order;

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button backButton;

    public Button appointButton;

    public Button pageUp;

    public Button pageDown;

    public Button skillButton;

    public Button storyButton;

    public GameObject skillUI;

    public GameObject storyUI;

    /// <summary>
    /// Fills the candidate list for planet.
    /// </summary>
    public void Show()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Selects candidate button order and shows that commander's details.
    /// </summary>
    public void SelectGov(int order)
    {
        throw new NotImplementedException();
    }

    public IEnumerator IPageUp()
    {
        throw new NotImplementedException();
    }

    public IEnumerator IPageDown()
    {
        throw new NotImplementedException();
    }
}
