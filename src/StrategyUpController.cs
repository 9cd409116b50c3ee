using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Top bar of the strategy map: the player's resources, the menu tabs (policy, diplomacy,
/// manage, personnel, system), the clear/save/load/exit buttons and the minimap with its view box.
/// </summary>
public class StrategyUpController : MonoBehaviour
{
    /// <summary>
    /// Tab buttons; each carries a SelectButton that stays selected while its panel is open.
    /// </summary>
    public Button policyButton;

    public Button diplomacyButton;

    public Button manageButton;

    public Button personnelButton;

    public Button systemButton;

    /// <summary>
    /// Command buttons; each carries a TalkUIButton.
    /// </summary>
    public Button clearButton;

    public Button saveButton;

    public Button loadButton;

    public Button exitButton;

    /// <summary>
    /// Camera box on the minimap; its anchored position is three times the camera position.
    /// </summary>
    public RectTransform minmapBox;

    /// <summary>
    /// Refreshes the whole bar: date, resources and faction data.
    /// </summary>
    public void Show()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Refreshes the player's gold and supply only.
    /// </summary>
    public void ShowResource()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Redraws the minimap planets in their owners' colours.
    /// </summary>
    public void ShowMinmap()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Moves minmapBox to match the current camera position.
    /// </summary>
    public void SetMinmapBox()
    {
        throw new NotImplementedException();
    }
}
