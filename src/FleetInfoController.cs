using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read-only panel of a fleet: its units and its commander's details.
/// </summary>
public class FleetInfoController : MonoBehaviour
{
    /// <summary>
    /// Commander part of the panel, with skill and story tabs.
    /// </summary>
    [Serializable]
    public class CommanderInfo
    {
        public Button skillButton;

        public Button storyButton;

        public GameObject skillUI;

        public GameObject storyUI;
    }

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button backButton;

    public CommanderInfo coCtrl;

    public void Show(Fleet fleet)
    {
        throw new NotImplementedException();
    }
}
