using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The title ("StartGame"): one button for each faction, shown with its name when the faction can
/// be played. A click begins a new game for that faction and loads the strategy map.
/// </summary>
public class StartGameController : MonoBehaviour
{
    public Button[] factionButtons;

    void Start()
    {
        RecordController.LoadCollections();
        Informations data = Informations.NewGame();
        for (int i = 0; i < factionButtons.Length; i++)
        {
            int factionId = i;
            Faction faction = data.GetFaction(i);
            factionButtons[i].gameObject.SetActive(faction != null && faction.active == 1);
            if (faction != null)
            {
                factionButtons[i].GetComponentInChildren<Text>().text = LanguageCollect.Instance.GetMenuName(faction.name);
            }
            factionButtons[i].onClick.AddListener(delegate() { NewGame(factionId); });
        }
    }

    /// <summary>
    /// A fresh game from the data, played by that faction from the first month.
    /// </summary>
    public void NewGame(int factionId)
    {
        Informations.NewGame();
        Controller.playFaction = factionId;
        Controller.month = 1;
        Controller.Year = Informations.beginYear;
        Controller.teachStep = 0;
        Controller.historyEvents = new bool[Controller.historyEvents.Length];
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        SceneManager.LoadScene("Strategy");
    }
}
