using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission panels of the strategy map: the strategy (current goals) panel and the history
/// (story events) panel, opened from their top-bar buttons.
/// </summary>
public class StrategyMissionController : MonoBehaviour
{
    /// <summary>
    /// Opens the history panel; carries an ArrowLeftRightButton and a HoverTipController.
    /// </summary>
    public Button historyButton;

    /// <summary>
    /// Opens the strategy panel; carries an ArrowLeftRightButton and a HoverTipController.
    /// </summary>
    public Button strategyButton;

    /// <summary>
    /// Closes the history panel; carries a TalkUIButton.
    /// </summary>
    public Button historyOKButton;

    /// <summary>
    /// Closes the strategy panel; carries a TalkUIButton.
    /// </summary>
    public Button strategyOKButton;

    /// <summary>
    /// Checks the player's missions for completion or failure and announces the results.
    /// </summary>
    public IEnumerator CheckMission()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills and slides in the strategy panel.
    /// </summary>
    public IEnumerator StrategyUIIn()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills and slides in the history panel.
    /// </summary>
    public IEnumerator HistoryUIIn()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Slides out whichever mission panel is open.
    /// </summary>
    public IEnumerator UIOut()
    {
        throw new NotImplementedException();
    }
}
