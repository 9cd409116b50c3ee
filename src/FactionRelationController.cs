using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Relation chart of the diplomacy panel: one faction's relations with the others, an entry for
/// each other active faction.
/// </summary>
public class FactionRelationController : MonoBehaviour
{
    /// <summary>
    /// Parent of the entries. Each entry shows the faction's name ("name") and relation value
    /// ("value"), and marks ("ally", "enemy", "suzerain", "vassal") shown where they apply.
    /// </summary>
    public RectTransform relationBack;

    /// <summary>
    /// Redraws the chart for faction factionId.
    /// </summary>
    public IEnumerator Show(int factionId)
    {
        for (int i = relationBack.childCount - 1; i >= 0; i--)
        {
            Destroy(relationBack.GetChild(i).gameObject);
        }
        Faction faction = Informations.Instance.GetFaction(factionId);
        foreach (Faction other in Informations.Instance.factions)
        {
            if (other.id == factionId || other.active != 1)
            {
                continue;
            }
            GameObject entry = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Diplomacy/relationEntry"));
            entry.transform.SetParent(relationBack, false);
            entry.name = "faction" + other.id;
            entry.transform.Find("name").GetComponent<Text>().text = LanguageCollect.Instance.GetMenuName(other.name);
            entry.transform.Find("value").GetComponent<Text>().text = faction.relationTable.ContainsKey(other.id) ? faction.relationTable[other.id].ToString() : "";
            entry.transform.Find("ally").gameObject.SetActive(faction.allies.Contains(other.id));
            entry.transform.Find("enemy").gameObject.SetActive(faction.Enemies.Contains(other.id));
            entry.transform.Find("suzerain").gameObject.SetActive(faction.suzerain == other.id);
            entry.transform.Find("vassal").gameObject.SetActive(faction.vassals.Contains(other.id));
        }
        yield break;
    }
}
