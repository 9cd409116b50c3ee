using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle options panel: the map grid and the close-up fight view, each switched on and off.
/// </summary>
public class BattleOptionUI : MonoBehaviour
{
    public Button backButton;
    public Button gridButton;
    public Button fightViewButton;
    /// <summary>"On" or "Off" of each option.</summary>
    public Text gridText;
    public Text fightViewText;

    public BattleController bCtrl;

    private void Awake()
    {
        gridButton.onClick.AddListener(() =>
        {
            Informations.Instance.isGridView = !Informations.Instance.isGridView;
            bCtrl.ShowGrid();
            Show();
        });
        fightViewButton.onClick.AddListener(() =>
        {
            Informations.Instance.isfightView = !Informations.Instance.isfightView;
            Show();
        });
    }

    public void Show()
    {
        // 2320 on, 2321 off.
        gridText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.isGridView ? 2320 : 2321);
        fightViewText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.isfightView ? 2320 : 2321);
    }
}
