using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Read-only panel of a fleet: its units and its commander's details.
/// </summary>
public class FleetInfoController : MonoBehaviour
{
    /// <summary>
    /// Commander part of a panel: name, scores, experience, tactics, skills and story, with skill
    /// and story tabs. The prisoner, governor and personnel panels show their commander with one.
    /// </summary>
    public class CommanderInfo : MonoBehaviour
    {
        public Button skillButton;

        public Button storyButton;

        public GameObject skillUI;

        public GameObject storyUI;

        public Text nameText;

        public Text starText;

        public Text militaryText;

        public Text administerText;

        public Text nextExpText;

        public Text tacticsText;

        /// <summary>
        /// Names of the learned skills, one a line.
        /// </summary>
        public Text skillsText;

        public Text storyText;

        /// <summary>
        /// Shows commander commanderId and opens the skill tab.
        /// </summary>
        public void Show(int commanderId)
        {
            Commander commander = Informations.Instance.GetCommander(commanderId);
            nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
            starText.text = commander.star.ToString();
            militaryText.text = commander.military.ToString();
            administerText.text = commander.administer.ToString();
            nextExpText.text = commander.NextExp.ToString();
            tacticsText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(commander.tactics).name);
            string skills = "";
            foreach (int skill in commander.skills)
            {
                if (skill > 0)
                {
                    skills += (skills.Length > 0 ? "\n" : "") + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderSkill(skill).name);
                }
            }
            skillsText.text = skills;
            storyText.text = LanguageCollect.Instance.GetMenuName(commander.info);
            skillUI.SetActive(true);
            storyUI.SetActive(false);
        }
    }

    public Button backButton;

    public CommanderInfo coCtrl;

    /// <summary>
    /// The fleet's units, one a line: name, level, power and energy.
    /// </summary>
    public Text unitsText;

    public Text powerText;

    public Text energyText;

    public Text moveText;

    public Text upkeepText;

    public Text recoveryText;

    public Text assaultText;

    public Text bombingText;

    /// <summary>
    /// Shown when the fleet can strike a planet with nuclear weapons or plague.
    /// </summary>
    public GameObject nuclearMark;

    public GameObject plagueMark;

    public void Show(Fleet fleet)
    {
        coCtrl.Show(fleet.commander);
        unitsText.text = UnitsText(fleet);
        powerText.text = fleet.TotalPower + "/" + fleet.TotalPowerMax;
        energyText.text = fleet.TotalEnergy + "/" + fleet.TotalEnergyMax;
        moveText.text = fleet.Move.ToString();
        upkeepText.text = fleet.TotalUpKeep.ToString();
        recoveryText.text = fleet.RecoveryRate + "%";
        assaultText.text = fleet.TotalAssault.ToString();
        bombingText.text = fleet.TotalBombing.ToString();
        nuclearMark.SetActive(fleet.Nuclear);
        plagueMark.SetActive(fleet.Plague);
    }

    /// <summary>
    /// One line a unit: name, level, power and energy; the recruit and transfer panels show a
    /// fleet's totals the same way.
    /// </summary>
    public static string UnitLine(Unit unit)
    {
        return unit.Name + " Lv" + unit.Level + " " + unit.power + "/" + unit.PowerMax + " " + unit.energy + "/" + unit.EnergyMax;
    }

    private static string UnitsText(Fleet fleet)
    {
        string lines = "";
        foreach (Unit unit in fleet.units)
        {
            lines += (lines.Length > 0 ? "\n" : "") + UnitLine(unit);
        }
        return lines;
    }
}
