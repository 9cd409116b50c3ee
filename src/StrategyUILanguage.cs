/*
 * Fills the fixed captions of a strategy-map interface with text looked up by number. Each public
 * Text field is a label assigned in the Unity Inspector. MainMenuShow asks the LanguageCollect
 * instance for one entry per label and writes it into that label's text. The class has no Awake,
 * Start or other Unity callback, so the captions change only when other code calls MainMenuShow.
 * Each call overwrites every label, and many labels on different panels share an ID, so one table
 * entry can drive several captions at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StrategyUILanguage : MonoBehaviour
{
	/// <summary>
	/// Top-level menu captions. MainMenuShow writes to every field below, so each must be linked in
	/// the Inspector; an unlinked one makes its assignment throw and stops the method, leaving
	/// every later label untouched.
	/// </summary>
	public Text policyLeft;
	public Text policyName;
	public Text diplomacyName;
	public Text manageName;
	public Text systemName;
	public Text endMonth;
	public Text clearGame;
	public Text saveGame;
	public Text loadGame;
	public Text exitGame;

	/// <summary>
	/// Caption shared by the fleet command area, set from its own ID rather than one of the
	/// per-command IDs below.
	/// </summary>
	public Text fleetCommand;

	/// <summary>
	/// Captions for the command groups; MainMenuShow gives them consecutive IDs from 4097 to 4101
	/// in the order declared here.
	/// </summary>
	public Text fleetCaptureCommand;
	public Text fleetOtherCommand;
	public Text fleetAttackCommand;
	public Text fleetTransferCommand;
	public Text fleetSelectCommand;

	/// <summary>
	/// Action captions for the player's own fleet. moveBack is declared here but MainMenuShow fills
	/// it next to otherFleetInfo, so its place in this list says nothing about its ID.
	/// </summary>
	public Text fleetAttack;
	public Text fleetCapture;
	public Text fleetTrain;
	public Text fleetRecruit;
	public Text fleetInfo;
	public Text fleetRest;
	public Text moveBack;
	public Text fleetSleep;
	public Text fleetAwake;

	/// <summary>
	/// Captions for another fleet's info and the attack and capture choices. Several reuse IDs from
	/// other panels, so their text always matches those panels.
	/// </summary>
	public Text otherFleetInfo;
	public Text attackCancel;
	public Text captureAssault;
	public Text captureBombing;
	public Text captureNuclear;
	public Text capturePlague;
	public Text selectFleet;
	public Text selectPlanet;

	/// <summary>
	/// Fiscal report and diplomacy captions. diplomacyTitle reuses the ID of the top-menu
	/// diplomacyName, so the panel heading and its menu entry read the same.
	/// </summary>
	public Text fiscalReport;
	public Text goldBalance;
	public Text supplyBalance;
	public Text surplus;
	public Text diplomacyTitle;
	public Text prestige;
	public Text factionPower;
	public Text financial;
	public Text relation;
	public Text diplomacyActText;
	public Text diplomacyBackTex;

	/// <summary>
	/// Policy panel captions; policyTitle reuses the ID of the top-menu policyName.
	/// </summary>
	public Text policyTitle;
	public Text policyEffect;
	public Text needMonth;
	public Text needGold;
	public Text introduce;
	public Text policyBack;

	/// <summary>
	/// Build list captions and unit stat labels. The stat labels are repeated one for one by the
	/// discard fields further down, which get the same IDs.
	/// </summary>
	public Text BuildList;
	public Text buildListPageUp;
	public Text buildListPageDown;
	public Text unitWeapon;
	public Text unitShield;
	public Text unitAblity;
	public Text power;
	public Text energy;
	public Text movement;
	public Text mobility;
	public Text cost;
	public Text upkeep;
	public Text discard;
	public Text bombing;
	public Text assault;
	public Text buildBackText;

	/// <summary>
	/// Commander info and level-up captions. The prisoner, candidate and personnel groups below
	/// reuse most of these IDs field by field.
	/// </summary>
	public Text commanderInfo;
	public Text commanderName;
	public Text commanderMilitary;
	public Text commanderAdminister;
	public Text commanderNextExp;
	public Text commanderNeedExp;
	public Text titleSkill;
	public Text tacticsSkill;
	public Text skillLearned;
	public Text story;
	public Text skillsButtonText;
	public Text storyButtonText;
	public Text fleetMovement;
	public Text fleetMorale;
	public Text fleetUpkeep;
	public Text fleetRecoveryRate;
	public Text fleetAssault;
	public Text fleetBombing;
	public Text nuclearAnnihilation;
	public Text plagueExtinction;
	public Text commanderInfoBack;
	public Text commanderLevelUp;
	public Text commanderLvUpName;
	public Text commanderLvUpMilitary;
	public Text commanderLvUpAdminister;
	public Text selectNewSkill;
	public Text commanderLvUpAccept;

	/// <summary>
	/// Prisoner panel captions; the same layout as the commander panel, with a name label taken
	/// from a different ID than commanderName.
	/// </summary>
	public Text prisonerName;
	public Text prisonerMilitary;
	public Text prisonerAdminister;
	public Text prisonerNextExp;
	public Text prisonerNeedExp;
	public Text prisonerTitleSkill;
	public Text prisonerTacticsSkill;
	public Text prisonerSkillLearned;
	public Text prisonerStory;
	public Text prisonerSkillsButtonText;
	public Text prisonerStoryButtonText;

	/// <summary>
	/// Planet list and planet action captions; each planet property has a label and a separate
	/// button caption with its own ID.
	/// </summary>
	public Text planetList;
	public Text planetListPageUp;
	public Text planetListPageDown;
	public Text planetListBack;
	public Text plaentTrade;
	public Text plaentTradeButtonName;
	public Text plaentIndustry;
	public Text plaentIndustryButtonName;
	public Text plaentDiscontent;
	public Text plaentDiscontentButtonName;
	public Text plaentDefence;
	public Text plaentDefenceButtonName;
	public Text fortTitle;

	/// <summary>
	/// Discard panel stat captions, fed the same IDs as the build-list stat labels so both panels
	/// show identical wording.
	/// </summary>
	public Text discardUnitWeapon;
	public Text discardUnitShield;
	public Text discardUnitAblity;
	public Text discardPower;
	public Text discardEnergy;
	public Text discardMovement;
	public Text discardMobility;
	public Text discardCost;
	public Text discardUpkeep;
	public Text discardDiscard;
	public Text discardBombing;
	public Text discardAssault;
	public Text discardBackText;

	/// <summary>
	/// Stat captions on the fleet selection view, taken from the same IDs as the build-list power,
	/// energy, assault and bombing labels.
	/// </summary>
	public Text selectFleetPower;
	public Text selectFleetEnergy;
	public Text selectFleetAssault;
	public Text selectFleetBombing;

	/// <summary>
	/// Mission and advice captions. The history and strategy mission panels share their target,
	/// success, fail and OK IDs, and each has a small and a full title taken from one ID.
	/// </summary>
	public Text historyMissionSamll;
	public Text strategyMissionSamll;
	public Text historyMissionTitle;
	public Text historyMissionTarget;
	public Text historyMissionSuccess;
	public Text historyMissionFail;
	public Text historyMissionOK;
	public Text strategyMissionTitle;
	public Text strategyMissionTarget;
	public Text strategyMissionSuccess;
	public Text strategyMissionFail;
	public Text strategyMissionOK;
	public Text adviseLeftTitle;
	public Text adviseLeftTarget;
	public Text adviseLeftSuccess;
	public Text adviseLeftFail;
	public Text adviseLeftSelect;
	public Text adviseRightTitle;
	public Text adviseRightTarget;
	public Text adviseRightSuccess;
	public Text adviseRightFail;
	public Text adviseRightSelect;
	public Text adviseNoSelect;

	/// <summary>
	/// Appointment and candidate captions; the candidate detail labels follow the commander layout
	/// and reuse its IDs.
	/// </summary>
	public Text appointText;
	public Text replaceText;
	public Text displaceText;
	public Text candidateTitle;
	public Text candidateName;
	public Text candidateMilitary;
	public Text candidateAdminister;
	public Text candidateNextExp;
	public Text candidateNeedExp;
	public Text candidateTitleSkill;
	public Text candidateTacticsSkill;
	public Text candidateSkillLearned;
	public Text candidateStory;
	public Text candidateSkillsButtonText;
	public Text candidateStoryButtonText;
	public Text selectGovTitle;
	public Text selectGovListPageUp;
	public Text selectGovListPageDown;
	public Text selectGovAppoint;
	public Text selectGovBack;
	public Text choosePlanetCancel;

	/// <summary>
	/// Personnel actions and personnel detail captions, again reusing the commander detail IDs and
	/// the shared list paging IDs.
	/// </summary>
	public Text personnelText;
	public Text banishText;
	public Text marshalText;
	public Text counsellorText;
	public Text personnelBackText;
	public Text personnelTitle;
	public Text personnelName;
	public Text personnelMilitary;
	public Text personnelAdminister;
	public Text personnelNextExp;
	public Text personnelNeedExp;
	public Text personnelTitleSkill;
	public Text personnelTacticsSkill;
	public Text personnelSkillLearned;
	public Text personnelStory;
	public Text personnelSkillsButtonText;
	public Text personnelStoryButtonText;
	public Text personnelListTitle;
	public Text personnelListPageUp;
	public Text personnelListPageDown;

	/// <summary>
	/// Fleet transfer captions; the left and right sides get the same four IDs, so both columns are
	/// labelled alike.
	/// </summary>
	public Text fleetTransferAct;
	public Text fleetTransferRightPower;
	public Text fleetTransferRightEnergy;
	public Text fleetTransferRightLead;
	public Text fleetTransferRightLimit;
	public Text fleetTransferLeftPower;
	public Text fleetTransferLeftEnergy;
	public Text fleetTransferLeftLead;
	public Text fleetTransferLeftLimit;
	public Text transferText;
	public Text transferCancelText;

	/// <summary>
	/// Help toggle captions; the on and off labels come from two low-numbered IDs of their own.
	/// </summary>
	public Text helpText;
	public Text helpOn;
	public Text helpOff;

	/// <summary>
	/// Report captions for gold and supply; MainMenuShow assigns both from one ID, so they always
	/// show the same text.
	/// </summary>
	public Text reportGold;
	public Text reportSupply;

	/// <summary>
	/// Captions for the clear-game panel; clearTitle shares its ID with the clearGame menu entry.
	/// </summary>
	public Text clearTitle;
	public Text clearDesc;

	/// <summary>
	/// Page heading and a single planet caption, the last two labels MainMenuShow fills.
	/// </summary>
	public Text pageTitle;
	public Text planetText;

    /// <summary>
    /// Writes the caption of every label field by calling LanguageCollect.Instance.GetMenuName with
    /// a fixed numeric ID, in the grouped order the fields are declared, apart from a few lines. It
    /// keeps no state and returns nothing, so calling it again simply rewrites the same labels.
    /// Since it dereferences each field in turn, the first missing Inspector link aborts the rest
    /// of the run.
    /// </summary>
    public void MainMenuShow()
    {
		// Top menu entries. diplomacyName and policyName here share IDs with the diplomacy and
		// policy panel titles set further down.
		policyLeft.text = LanguageCollect.Instance.GetMenuName(1851);
		policyName.text = LanguageCollect.Instance.GetMenuName(1852);
		diplomacyName.text = LanguageCollect.Instance.GetMenuName(1853);
		manageName.text = LanguageCollect.Instance.GetMenuName(1854);
		systemName.text = LanguageCollect.Instance.GetMenuName(1855);
		endMonth.text = LanguageCollect.Instance.GetMenuName(1856);
		// clearGame takes the same ID as clearTitle below, so the menu entry and the panel heading
		// match.
		clearGame.text = LanguageCollect.Instance.GetMenuName(4620);
		saveGame.text = LanguageCollect.Instance.GetMenuName(1857);
		loadGame.text = LanguageCollect.Instance.GetMenuName(1858);
		exitGame.text = LanguageCollect.Instance.GetMenuName(4);

		// Command group captions, using the run of IDs 4096 to 4101.
		fleetCommand.text = LanguageCollect.Instance.GetMenuName(4096);
		fleetCaptureCommand.text = LanguageCollect.Instance.GetMenuName(4097);
		fleetOtherCommand.text = LanguageCollect.Instance.GetMenuName(4098);
		fleetAttackCommand.text = LanguageCollect.Instance.GetMenuName(4099);
		fleetTransferCommand.text = LanguageCollect.Instance.GetMenuName(4100);
		fleetSelectCommand.text = LanguageCollect.Instance.GetMenuName(4101);

		// Own-fleet actions; fleetInfo and otherFleetInfo both use 1863, so both info buttons read
		// the same.
		fleetAttack.text = LanguageCollect.Instance.GetMenuName(1860);
		fleetCapture.text = LanguageCollect.Instance.GetMenuName(1861);
		fleetTrain.text = LanguageCollect.Instance.GetMenuName(2828);
		fleetRecruit.text = LanguageCollect.Instance.GetMenuName(1862);
		fleetInfo.text = LanguageCollect.Instance.GetMenuName(1863);
		fleetRest.text = LanguageCollect.Instance.GetMenuName(1864);
		fleetSleep.text = LanguageCollect.Instance.GetMenuName(4616);
		fleetAwake.text = LanguageCollect.Instance.GetMenuName(4617);

		otherFleetInfo.text = LanguageCollect.Instance.GetMenuName(1863);
		moveBack.text = LanguageCollect.Instance.GetMenuName(1955);
		// attackCancel shares ID 1830 with choosePlanetCancel and transferCancelText, so the
		// cancel buttons of all three panels change together.
		attackCancel.text = LanguageCollect.Instance.GetMenuName(1830);
		// The capture choices reuse the assault and bombing IDs 1891 and 1890 and the IDs 1907 and
		// 1908 given later to nuclearAnnihilation and plagueExtinction.
		captureAssault.text = LanguageCollect.Instance.GetMenuName(1891);
		captureBombing.text = LanguageCollect.Instance.GetMenuName(1890);
		captureNuclear.text = LanguageCollect.Instance.GetMenuName(1907);
		capturePlague.text = LanguageCollect.Instance.GetMenuName(1908);
		selectFleet.text = LanguageCollect.Instance.GetMenuName(1865);
		selectPlanet.text = LanguageCollect.Instance.GetMenuName(1866);

		// Fiscal report and diplomacy labels; ID 9 here is the same one used for every back button
		// on the later panels.
		fiscalReport.text = LanguageCollect.Instance.GetMenuName(1867);
		goldBalance.text = LanguageCollect.Instance.GetMenuName(1868);
		supplyBalance.text = LanguageCollect.Instance.GetMenuName(1869);
		surplus.text = LanguageCollect.Instance.GetMenuName(1870);
		diplomacyTitle.text = LanguageCollect.Instance.GetMenuName(1853);
		prestige.text = LanguageCollect.Instance.GetMenuName(1837);
		factionPower.text = LanguageCollect.Instance.GetMenuName(1872);
		financial.text = LanguageCollect.Instance.GetMenuName(1873);
		relation.text = LanguageCollect.Instance.GetMenuName(1874);
		diplomacyActText.text = LanguageCollect.Instance.GetMenuName(1974);
		diplomacyBackTex.text = LanguageCollect.Instance.GetMenuName(9);

		// Policy panel; policyTitle repeats the top-menu policyName ID and policyBack uses the
		// shared back ID 9.
		policyTitle.text = LanguageCollect.Instance.GetMenuName(1852);
		policyEffect.text = LanguageCollect.Instance.GetMenuName(1875);
		needMonth.text = LanguageCollect.Instance.GetMenuName(1876);
		needGold.text = LanguageCollect.Instance.GetMenuName(1877);
		introduce.text = LanguageCollect.Instance.GetMenuName(1878);
		policyBack.text = LanguageCollect.Instance.GetMenuName(9);

		// Build list. The page up and page down IDs 1843 and 1844 are shared by the planet,
		// governor-selection and personnel lists.
		BuildList.text = LanguageCollect.Instance.GetMenuName(1879);
		buildListPageUp.text = LanguageCollect.Instance.GetMenuName(1843);
		buildListPageDown.text = LanguageCollect.Instance.GetMenuName(1844);
		unitWeapon.text = LanguageCollect.Instance.GetMenuName(1881);
		unitShield.text = LanguageCollect.Instance.GetMenuName(1882);
		unitAblity.text = LanguageCollect.Instance.GetMenuName(1883);
		power.text = LanguageCollect.Instance.GetMenuName(1884);
		energy.text = LanguageCollect.Instance.GetMenuName(1885);
		movement.text = LanguageCollect.Instance.GetMenuName(1886);
		mobility.text = LanguageCollect.Instance.GetMenuName(1887);
		// cost uses 1880, the same ID later given to both lead labels on the fleet transfer panel.
		cost.text = LanguageCollect.Instance.GetMenuName(1880);
		upkeep.text = LanguageCollect.Instance.GetMenuName(1888);
		discard.text = LanguageCollect.Instance.GetMenuName(1889);
		bombing.text = LanguageCollect.Instance.GetMenuName(1890);
		assault.text = LanguageCollect.Instance.GetMenuName(1891);
		buildBackText.text = LanguageCollect.Instance.GetMenuName(9);

		// Commander details. commanderInfo's ID 1892 is also the title of the candidate and
		// personnel panels.
		commanderInfo.text = LanguageCollect.Instance.GetMenuName(1892);
		commanderName.text = LanguageCollect.Instance.GetMenuName(1893);
		commanderMilitary.text = LanguageCollect.Instance.GetMenuName(1894);
		commanderAdminister.text = LanguageCollect.Instance.GetMenuName(1895);
		commanderNextExp.text = LanguageCollect.Instance.GetMenuName(1896);
		// The need-exp labels on all four detail panels use 2378, while the next-exp labels use
		// 1896.
		commanderNeedExp.text = LanguageCollect.Instance.GetMenuName(2378);
		titleSkill.text = LanguageCollect.Instance.GetMenuName(1897);
		tacticsSkill.text = LanguageCollect.Instance.GetMenuName(1898);
		skillLearned.text = LanguageCollect.Instance.GetMenuName(1899);
		story.text = LanguageCollect.Instance.GetMenuName(1900);
		skillsButtonText.text = LanguageCollect.Instance.GetMenuName(1901);
		storyButtonText.text = LanguageCollect.Instance.GetMenuName(1902);
		fleetMovement.text = LanguageCollect.Instance.GetMenuName(1903);
		fleetMorale.text = LanguageCollect.Instance.GetMenuName(1904);
		fleetUpkeep.text = LanguageCollect.Instance.GetMenuName(1905);
		fleetRecoveryRate.text = LanguageCollect.Instance.GetMenuName(1906);
		fleetAssault.text = LanguageCollect.Instance.GetMenuName(1891);
		fleetBombing.text = LanguageCollect.Instance.GetMenuName(1890);
		nuclearAnnihilation.text = LanguageCollect.Instance.GetMenuName(1907);
		plagueExtinction.text = LanguageCollect.Instance.GetMenuName(1908);
		commanderInfoBack.text = LanguageCollect.Instance.GetMenuName(9);
		// Level-up dialog; its name, military and administer labels take the same IDs as the
		// commander detail labels above.
		commanderLevelUp.text = LanguageCollect.Instance.GetMenuName(1909);
		commanderLvUpName.text = LanguageCollect.Instance.GetMenuName(1893);
		commanderLvUpMilitary.text = LanguageCollect.Instance.GetMenuName(1894);
		commanderLvUpAdminister.text = LanguageCollect.Instance.GetMenuName(1895);
		selectNewSkill.text = LanguageCollect.Instance.GetMenuName(1910);
		// commanderLvUpAccept reads ID 1871, an ID no other label in this method uses.
		commanderLvUpAccept.text = LanguageCollect.Instance.GetMenuName(1871);

		// Prisoner details; prisonerName uses 1912, shared with candidateName and personnelName
		// but not with commanderName, which uses 1893.
		prisonerName.text = LanguageCollect.Instance.GetMenuName(1912);
		prisonerMilitary.text = LanguageCollect.Instance.GetMenuName(1894);
		prisonerAdminister.text = LanguageCollect.Instance.GetMenuName(1895);
		prisonerNextExp.text = LanguageCollect.Instance.GetMenuName(1896);
		prisonerNeedExp.text = LanguageCollect.Instance.GetMenuName(2378);
		prisonerTitleSkill.text = LanguageCollect.Instance.GetMenuName(1897);
		prisonerTacticsSkill.text = LanguageCollect.Instance.GetMenuName(1898);
		prisonerSkillLearned.text = LanguageCollect.Instance.GetMenuName(1899);
		prisonerStory.text = LanguageCollect.Instance.GetMenuName(1900);
		prisonerSkillsButtonText.text = LanguageCollect.Instance.GetMenuName(1901);
		prisonerStoryButtonText.text = LanguageCollect.Instance.GetMenuName(1902);

		// Planet list. Each planet property pairs a label ID from 1918 to 1921 with a button ID
		// four higher, for example 1918 with 1923.
		planetList.text = LanguageCollect.Instance.GetMenuName(1916);
		planetListPageUp.text = LanguageCollect.Instance.GetMenuName(1843);
		planetListPageDown.text = LanguageCollect.Instance.GetMenuName(1844);
		planetListBack.text = LanguageCollect.Instance.GetMenuName(9);
		plaentTrade.text = LanguageCollect.Instance.GetMenuName(1918);
		plaentTradeButtonName.text = LanguageCollect.Instance.GetMenuName(1923);
		plaentIndustry.text = LanguageCollect.Instance.GetMenuName(1919);
		plaentIndustryButtonName.text = LanguageCollect.Instance.GetMenuName(1924);
		plaentDiscontent.text = LanguageCollect.Instance.GetMenuName(1920);
		plaentDiscontentButtonName.text = LanguageCollect.Instance.GetMenuName(1925);
		plaentDefence.text = LanguageCollect.Instance.GetMenuName(1921);
		plaentDefenceButtonName.text = LanguageCollect.Instance.GetMenuName(1926);
		fortTitle.text = LanguageCollect.Instance.GetMenuName(1922);

		// Discard panel: the same thirteen IDs, in the same order, as the build-list stat block,
		// ending with the shared back ID 9.
		discardUnitWeapon.text = LanguageCollect.Instance.GetMenuName(1881);
		discardUnitShield.text = LanguageCollect.Instance.GetMenuName(1882);
		discardUnitAblity.text = LanguageCollect.Instance.GetMenuName(1883);
		discardPower.text = LanguageCollect.Instance.GetMenuName(1884);
		discardEnergy.text = LanguageCollect.Instance.GetMenuName(1885);
		discardMovement.text = LanguageCollect.Instance.GetMenuName(1886);
		discardMobility.text = LanguageCollect.Instance.GetMenuName(1887);
		discardCost.text = LanguageCollect.Instance.GetMenuName(1880);
		discardUpkeep.text = LanguageCollect.Instance.GetMenuName(1888);
		discardDiscard.text = LanguageCollect.Instance.GetMenuName(1889);
		discardBombing.text = LanguageCollect.Instance.GetMenuName(1890);
		discardAssault.text = LanguageCollect.Instance.GetMenuName(1891);
		discardBackText.text = LanguageCollect.Instance.GetMenuName(9);

		// Fleet selection stats reuse 1884, 1885, 1891 and 1890 from the build list.
		selectFleetPower.text = LanguageCollect.Instance.GetMenuName(1884);
		selectFleetEnergy.text = LanguageCollect.Instance.GetMenuName(1885);
		selectFleetAssault.text = LanguageCollect.Instance.GetMenuName(1891);
		selectFleetBombing.text = LanguageCollect.Instance.GetMenuName(1890);

		// The small mission labels take the same IDs as the full titles, 1935 for history and 1936
		// for strategy.
		historyMissionSamll.text = LanguageCollect.Instance.GetMenuName(1935);
		strategyMissionSamll.text = LanguageCollect.Instance.GetMenuName(1936);
		historyMissionTitle.text = LanguageCollect.Instance.GetMenuName(1935);
		historyMissionTarget.text = LanguageCollect.Instance.GetMenuName(1937);
		// Success and fail use 1940 and 1941 on all four mission and advice panels, and the
		// mission OK buttons use 1829.
		historyMissionSuccess.text = LanguageCollect.Instance.GetMenuName(1940);
		historyMissionFail.text = LanguageCollect.Instance.GetMenuName(1941);
		historyMissionOK.text = LanguageCollect.Instance.GetMenuName(1829);
		strategyMissionTitle.text = LanguageCollect.Instance.GetMenuName(1936);
		strategyMissionTarget.text = LanguageCollect.Instance.GetMenuName(1937);
		strategyMissionSuccess.text = LanguageCollect.Instance.GetMenuName(1940);
		strategyMissionFail.text = LanguageCollect.Instance.GetMenuName(1941);
		strategyMissionOK.text = LanguageCollect.Instance.GetMenuName(1829);
		// Advice panels: left and right titles differ, 2120 and 2121, while their target, success,
		// fail and select captions are shared.
		adviseLeftTitle.text = LanguageCollect.Instance.GetMenuName(2120);
		adviseLeftTarget.text = LanguageCollect.Instance.GetMenuName(1937);
		adviseLeftSuccess.text = LanguageCollect.Instance.GetMenuName(1940);
		adviseLeftFail.text = LanguageCollect.Instance.GetMenuName(1941);
		adviseLeftSelect.text = LanguageCollect.Instance.GetMenuName(2122);
		adviseRightTitle.text = LanguageCollect.Instance.GetMenuName(2121);
		adviseRightTarget.text = LanguageCollect.Instance.GetMenuName(1937);
		adviseRightSuccess.text = LanguageCollect.Instance.GetMenuName(1940);
		adviseRightFail.text = LanguageCollect.Instance.GetMenuName(1941);
		adviseRightSelect.text = LanguageCollect.Instance.GetMenuName(2122);
		// adviseNoSelect has its own ID, 4610, and is not paired with the left or right side.
		adviseNoSelect.text = LanguageCollect.Instance.GetMenuName(4610);

		// Appointment actions use the consecutive IDs 2821 to 2823, next to the governor-selection
		// IDs 2819 and 2820 set just below.
		appointText.text = LanguageCollect.Instance.GetMenuName(2821);
		replaceText.text = LanguageCollect.Instance.GetMenuName(2822);
		displaceText.text = LanguageCollect.Instance.GetMenuName(2823);
		// Candidate details mirror the prisoner block line for line, from the 1912 name label
		// through the 1902 story button.
		candidateTitle.text = LanguageCollect.Instance.GetMenuName(1892);
		candidateName.text = LanguageCollect.Instance.GetMenuName(1912);
		candidateMilitary.text = LanguageCollect.Instance.GetMenuName(1894);
		candidateAdminister.text = LanguageCollect.Instance.GetMenuName(1895);
		candidateNextExp.text = LanguageCollect.Instance.GetMenuName(1896);
		candidateNeedExp.text = LanguageCollect.Instance.GetMenuName(2378);
		candidateTitleSkill.text = LanguageCollect.Instance.GetMenuName(1897);
		candidateTacticsSkill.text = LanguageCollect.Instance.GetMenuName(1898);
		candidateSkillLearned.text = LanguageCollect.Instance.GetMenuName(1899);
		candidateStory.text = LanguageCollect.Instance.GetMenuName(1900);
		candidateSkillsButtonText.text = LanguageCollect.Instance.GetMenuName(1901);
		candidateStoryButtonText.text = LanguageCollect.Instance.GetMenuName(1902);
		selectGovTitle.text = LanguageCollect.Instance.GetMenuName(2819);
		selectGovListPageUp.text = LanguageCollect.Instance.GetMenuName(1843);
		selectGovListPageDown.text = LanguageCollect.Instance.GetMenuName(1844);
		selectGovAppoint.text = LanguageCollect.Instance.GetMenuName(2820);
		selectGovBack.text = LanguageCollect.Instance.GetMenuName(9);
		choosePlanetCancel.text = LanguageCollect.Instance.GetMenuName(1830);

		// Personnel actions use 2451 to 2454, followed by a detail block that repeats the
		// candidate IDs and list captions sharing the paging IDs.
		personnelText.text = LanguageCollect.Instance.GetMenuName(2451);
		banishText.text = LanguageCollect.Instance.GetMenuName(2452);
		marshalText.text = LanguageCollect.Instance.GetMenuName(2453);
		counsellorText.text = LanguageCollect.Instance.GetMenuName(2454);
		personnelBackText.text = LanguageCollect.Instance.GetMenuName(9);
		personnelTitle.text = LanguageCollect.Instance.GetMenuName(1892);
		personnelName.text = LanguageCollect.Instance.GetMenuName(1912);
		personnelMilitary.text = LanguageCollect.Instance.GetMenuName(1894);
		personnelAdminister.text = LanguageCollect.Instance.GetMenuName(1895);
		personnelNextExp.text = LanguageCollect.Instance.GetMenuName(1896);
		personnelNeedExp.text = LanguageCollect.Instance.GetMenuName(2378);
		personnelTitleSkill.text = LanguageCollect.Instance.GetMenuName(1897);
		personnelTacticsSkill.text = LanguageCollect.Instance.GetMenuName(1898);
		personnelSkillLearned.text = LanguageCollect.Instance.GetMenuName(1899);
		personnelStory.text = LanguageCollect.Instance.GetMenuName(1900);
		personnelSkillsButtonText.text = LanguageCollect.Instance.GetMenuName(1901);
		personnelStoryButtonText.text = LanguageCollect.Instance.GetMenuName(1902);
		personnelListTitle.text = LanguageCollect.Instance.GetMenuName(2494);
		personnelListPageUp.text = LanguageCollect.Instance.GetMenuName(1843);
		personnelListPageDown.text = LanguageCollect.Instance.GetMenuName(1844);

		// fleetTransferAct uses 1829, the same ID as the mission OK buttons.
		fleetTransferAct.text = LanguageCollect.Instance.GetMenuName(1829);
		fleetTransferRightPower.text = LanguageCollect.Instance.GetMenuName(1884);
		fleetTransferRightEnergy.text = LanguageCollect.Instance.GetMenuName(1885);
		// The lead labels on both sides reuse the build-list cost ID 1880, and the limit labels
		// both use 1960.
		fleetTransferRightLead.text = LanguageCollect.Instance.GetMenuName(1880);
		fleetTransferRightLimit.text = LanguageCollect.Instance.GetMenuName(1960);
		fleetTransferLeftPower.text = LanguageCollect.Instance.GetMenuName(1884);
		fleetTransferLeftEnergy.text = LanguageCollect.Instance.GetMenuName(1885);
		fleetTransferLeftLead.text = LanguageCollect.Instance.GetMenuName(1880);
		fleetTransferLeftLimit.text = LanguageCollect.Instance.GetMenuName(1960);
		transferText.text = LanguageCollect.Instance.GetMenuName(2505);
		transferCancelText.text = LanguageCollect.Instance.GetMenuName(1830);

		// Help toggle: helpOn and helpOff use IDs 19 and 20, and helpText uses 4401.
		helpText.text = LanguageCollect.Instance.GetMenuName(4401);
		helpOn.text = LanguageCollect.Instance.GetMenuName(19);
		helpOff.text = LanguageCollect.Instance.GetMenuName(20);

		// Both report labels read ID 1850, so gold and supply carry the same caption.
		reportGold.text = LanguageCollect.Instance.GetMenuName(1850);
		reportSupply.text = LanguageCollect.Instance.GetMenuName(1850);

		clearTitle.text = LanguageCollect.Instance.GetMenuName(4620);
		// The description is four entries joined with newline characters: with entries A, B, C and
		// D the label gets "A\nB\nC\nD", four lines with three separators and no trailing newline.
		clearDesc.text = LanguageCollect.Instance.GetMenuName(4621) + "\n" + LanguageCollect.Instance.GetMenuName(4622)
		+ "\n" + LanguageCollect.Instance.GetMenuName(4623) + "\n" + LanguageCollect.Instance.GetMenuName(4624);

		// The last two labels; planetText uses 1838, an ID that appears nowhere else in this
		// method.
		pageTitle.text = LanguageCollect.Instance.GetMenuName(4735);
		planetText.text = LanguageCollect.Instance.GetMenuName(1838);
	}
}
