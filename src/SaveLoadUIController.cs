using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Save and load panel. Slot 0 (saveSolt0) is the automatic save and can only be loaded; slots 1
/// to Informations.saveSoltNum are held in slots, indexed by slot number.
/// </summary>
public class SaveLoadUIController : MonoBehaviour
{
    /// <summary>
    /// One save slot entry of the list.
    /// </summary>
    [Serializable]
    public class SaveSlot
    {
        public Button selectButton;

        /// <summary>
        /// Shows the summary of save file num, or an empty slot when there is none.
        /// </summary>
        public void Show(int num)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The automatic save slot, number 0.
    /// </summary>
    public SaveSlot saveSolt0;

    /// <summary>
    /// Slots indexed by slot number; entry 0 is unused, so it holds saveSoltNum + 1 entries.
    /// </summary>
    public SaveSlot[] slots;

    /// <summary>
    /// Slot number currently selected.
    /// </summary>
    public int selectOrder;

    /// <summary>
    /// Saves or loads the selected slot, depending on the mode.
    /// </summary>
    public Button saveLoadButton;

    /// <summary>
    /// Carries a RightUIButton.
    /// </summary>
    public Button backButton;

    public Button upButton;

    public Button downButton;

    /// <summary>
    /// Opens the panel in save mode (save true) or load mode.
    /// </summary>
    public void Show(bool save)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Selects slot num and stores it in selectOrder.
    /// </summary>
    public void SelectSlot(int num, bool save)
    {
        throw new NotImplementedException();
    }

    public void PageUp(bool save)
    {
        throw new NotImplementedException();
    }

    public void PageDown(bool save)
    {
        throw new NotImplementedException();
    }
}
