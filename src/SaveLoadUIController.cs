using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Save and load panel. Slot 0 (saveSolt0) is the automatic save and can only be loaded; slots 1
/// to Informations.saveSoltNum are held in slots, indexed by slot number, and shown a page at a
/// time.
/// </summary>
public class SaveLoadUIController : MonoBehaviour
{
    /// <summary>
    /// One save slot entry of the list.
    /// </summary>
    public class SaveSlot : MonoBehaviour
    {
        /// <summary>
        /// Carries a ChooseOption, selected while the slot is.
        /// </summary>
        public Button selectButton;

        /// <summary>
        /// The saved game's date and faction, or nothing for an empty slot.
        /// </summary>
        public Text dateText;

        public Text factionText;

        /// <summary>
        /// Shows the summary of the save file in slot, or an empty slot when there is none.
        /// </summary>
        public void Show(int slot)
        {
            string path = Application.persistentDataPath + "/savedata" + slot + ".cg";
            dateText.text = "";
            factionText.text = "";
            if (File.Exists(path))
            {
                // The save holds RecordController's record, its fields named after their class.
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement record = doc.RootElement;
                    int month = record.GetProperty("Record.month").GetInt32();
                    int year = record.GetProperty("Record.year").GetInt32();
                    int faction = record.GetProperty("Record.playFaction").GetInt32();
                    dateText.text = LanguageCollect.Instance.GetMenuName(1927, year.ToString(), (month % 12 == 0 ? 12 : month % 12).ToString());
                    factionText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(faction).name);
                }
            }
        }
    }

    /// <summary>
    /// Numbered slots shown on a page.
    /// </summary>
    public const int pageSize = 3;

    /// <summary>
    /// The automatic save slot, number 0.
    /// </summary>
    public SaveSlot saveSolt0;

    /// <summary>
    /// Slots indexed by slot number; entry 0 is unused, so it holds saveSoltNum + 1 entries.
    /// </summary>
    public SaveSlot[] slots;

    /// <summary>
    /// Slot number currently selected; 0 for none in save mode, -1 for none in load mode.
    /// </summary>
    public int selectOrder;

    /// <summary>
    /// Saves or loads the selected slot, depending on the mode.
    /// </summary>
    public Button saveLoadButton;

    public Button backButton;

    public Button upButton;

    public Button downButton;

    /// <summary>
    /// Names the mode: save or load.
    /// </summary>
    public Text titleText;

    /// <summary>
    /// 1-based page of numbered slots shown.
    /// </summary>
    public int page;

    /// <summary>
    /// The mode Show opened the panel in.
    /// </summary>
    private bool saveMode;

    /// <summary>
    /// Opens the panel in save mode (save true) or load mode.
    /// </summary>
    public void Show(bool save)
    {
        saveMode = save;
        titleText.text = LanguageCollect.Instance.GetMenuName(save ? 1857 : 1858);
        saveSolt0.Show(0);
        for (int i = 1; i <= Informations.saveSoltNum; i++)
        {
            slots[i].Show(i);
        }
        page = 1;
        ShowPage();
        SelectSlot(save ? 0 : -1, save);
    }

    /// <summary>
    /// Selects slot and stores it in selectOrder. Saving needs a numbered slot, loading a slot
    /// with a save. The mode the panel was opened in decides, whatever save says: the save and load
    /// states leave their slot listeners on the buttons, so a slot click reaches both.
    /// </summary>
    public void SelectSlot(int slot, bool save)
    {
        save = saveMode;
        selectOrder = slot;
        saveSolt0.selectButton.GetComponent<ChooseOption>().Select(slot == 0 && !save);
        for (int i = 1; i <= Informations.saveSoltNum; i++)
        {
            slots[i].selectButton.GetComponent<ChooseOption>().Select(i == slot);
        }
        saveLoadButton.interactable = save ? slot > 0 : slot >= 0 && File.Exists(Application.persistentDataPath + "/savedata" + slot + ".cg");
    }

    public void PageUp(bool save)
    {
        if (page > 1)
        {
            page--;
            ShowPage();
        }
    }

    public void PageDown(bool save)
    {
        if (page * pageSize < Informations.saveSoltNum)
        {
            page++;
            ShowPage();
        }
    }

    private void ShowPage()
    {
        for (int i = 1; i <= Informations.saveSoltNum; i++)
        {
            slots[i].gameObject.SetActive((i - 1) / pageSize == page - 1);
        }
        upButton.interactable = page > 1;
        downButton.interactable = page * pageSize < Informations.saveSoltNum;
    }
}
