/*
 * Drives a diplomacy screen with four parts: a minimap of planet icons tinted by their owning
 * faction, a flag for each other active faction, an info panel and option menu for one selected
 * faction, and a sliding, paged list for picking planets or factions. Show rebuilds the map and
 * then calls SelectTarget, which fills the info panel and option buttons for the faction held in
 * the target field. The four In coroutines share one list panel, the choosePlanetButtons list and
 * the choosePlanetPage counter. Each of them resets that shared state and fills the panel, and the
 * matching Up and Down coroutines page through it six entries at a time. Up and Down recount their
 * source list on every call rather than reading the button list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DiplomacyController : MonoBehaviour {
	/// <summary>
	/// Indexed by planet id minus one, and refilled by ShowMap with a fixed length of 70.
	/// </summary>
	public PlanetIcon[] planetIcons;
	public RectTransform planetIconBack;
	public RectTransform flagButtonBack;
	/// <summary>
	/// Holds one button per active faction other than the player, in faction id order. ShowMap
	/// rebuilds it and SelectTarget reads it to mark the selected flag.
	/// </summary>
	public List<Button> flagButtons;
	public Button actButton;
	public Button backButton;
	public RectTransform leaderBack;
	public RectTransform flagBack;
	public RectTransform factionColorBack;
	public Text factionName;
	public Text prestige;
	public Text power;
	public Text rich;
	public Text relation;
	public Text prestigeTitle;
	public Text powerTitle;
	public Text richTitle;
	public Text relationTitle;
	public GameObject optionMenu;
	public RectTransform optionBack;
	/// <summary>
	/// Option buttons created by the most recent SelectTarget call, in the order of that call's
	/// option list.
	/// </summary>
	public List<Button> options;
	public Text detailText;
	/// <summary>
	/// Faction id shown in the info panel. SelectTarget changes it only when CheckTarget accepts
	/// the id, and the ChoosePlanet coroutines read it.
	/// </summary>
	public int target;
	public Text choosePlanetTitle;
	public GameObject choosePlanetBack;
	public Button choosePlanetUpButton;
	public Button choosePlanetDownButton;
	public Button choosePlanetCancelButton;
	/// <summary>
	/// Buttons of the list panel, in the same order as the source list that filled it, so button i
	/// matches entry i of that list.
	/// </summary>
	public List<Button> choosePlanetButtons;
	public RectTransform choosePlanetPanel;
	/// <summary>
	/// Zero-based page of the list panel. It is shared by every list kind and reset to 0 by each In
	/// coroutine.
	/// </summary>
	public int choosePlanetPage;
	public FactionRelationController relationCtrl;
	/// <summary>
	/// Anchored start and end positions of the list panel's slide. The In coroutines place the
	/// panel at the left one and move it to the right one, and ChoosePlanetOut moves it back.
	/// </summary>
	private Vector3 choosePlanetUILeft = new Vector3 (-640f, 45f, 0f);
	private Vector3 choosePlanetUIRight = new Vector3 (75f, 45f, 0f);
	/// <summary>
	/// ShowMap must run first, because SelectTarget reads the flagButtons and planetIcons that
	/// ShowMap rebuilds.
	/// </summary>
	public void Show ()
	{
		ShowMap ();
		SelectTarget (target);
		SetTipData();
	}
	
	/// <summary>
	/// Attaches localized help tooltips to the four stat titles and the act button. Each of these
	/// elements must already carry a HoverTipController.
	/// </summary>
	private void SetTipData()
	{
		prestigeTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4451));
		powerTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4452));
		richTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4453));
		relationTitle.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4454));
		actButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4455));
	}
	/// <summary>
	/// Rejects the player's own faction and any faction whose active value is not 1, and accepts
	/// every other id.
	/// </summary>
	public bool CheckTarget(int id)
	{
		bool canTarget;
		canTarget = true;
		if (id == Controller.playFaction)
			canTarget = false;
		else if (Informations.Instance.GetFaction(id).active != 1)
			canTarget = false;
		return canTarget;
	}
	/// <summary>
	/// Clears the map, flag and list containers, then creates one icon per planet and one flag per
	/// other active faction.
	/// </summary>
	private void ShowMap ()
	{
		int i;
		for (i = planetIconBack.childCount - 1; i >= 0; i--)
			Destroy (planetIconBack.GetChild (i).gameObject);
		for (i = flagButtonBack.childCount - 1; i >= 0; i--)
			Destroy (flagButtonBack.GetChild (i).gameObject);
		for (i = choosePlanetPanel.childCount - 1; i >= 0; i--)
			Destroy (choosePlanetPanel.GetChild (i).gameObject);
		// The array has 70 slots and planet id i goes into slot i - 1, so this assumes planetNum
		// is at most 70.
		planetIcons = new PlanetIcon[70];
		flagButtons = new List<Button> ();
		// Planet ids run from 1 to planetNum inclusive.
		for (i = 1; i <= Informations.planetNum; i++) {
			Planet planet = Informations.Instance.GetPlanet (i);
			GameObject planetIconObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/MiniMap/planetIcon"));
			planetIconObject.transform.SetParent (planetIconBack, false);
			planetIconObject.GetComponent<RectTransform> ().anchoredPosition = new Vector3 ((float)planet.MiniMapPoint.x, (float)planet.MiniMapPoint.y, 0f);
			PlanetIcon planetIcon = planetIconObject.GetComponent<PlanetIcon> ();
			planetIcon.id = i;
			int j;
			// Removes the prefab's existing color children before adding the variant picked by the
			// owner's colorStyle; for example, colorStyle 3 loads planetIconColor3.
			for (j = planetIcon.spriteBack.childCount - 1; j >= 0; j--)
				Destroy (planetIcon.spriteBack.GetChild (j).gameObject);
			int factionStyleId;
			factionStyleId = Informations.Instance.GetFaction (planet.faction).colorStyle;
			GameObject planetIconColor = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/MiniMap/PlanetIconColor/planetIconColor" + factionStyleId.ToString ()));
			planetIconColor.transform.SetParent (planetIcon.spriteBack, false);
			int planetId;
			planetId = i - 1;
			planetIcons [planetId] = planetIcon;
		}
		// Shows the selected highlight on each icon whose planet id is in the player's planet
		// list, and hides it on all the others.
		List<int> playerPlanets;
		playerPlanets = Informations.Instance.GetFaction(Controller.playFaction).planets;
		for (i = 0; i < Informations.planetNum; i++) {
			int id;
			id = i + 1;
			if (playerPlanets.Contains(id))
				planetIcons[i].selected.SetActive(true);
			else
				planetIcons[i].selected.SetActive(false);
		}
		// Faction ids start at 1 here and stop before factionNum, so id 0 never gets a flag.
		for (i = 1; i < Informations.factionNum; i++) {
			Faction faction = Informations.Instance.GetFaction(i);
			if (i != Controller.playFaction && faction.active == 1) {
				int greatestPlanetId;
				greatestPlanetId = faction.GetGreatestPlanet();
				GameObject factionButtonObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/MiniMap/factionIcon"));
				factionButtonObject.transform.SetParent (flagButtonBack, false);
				factionButtonObject.GetComponent<FactionIcon> ().Show (i);
				// Places the flag on the icon of the planet that GetGreatestPlanet returns. That
				// id is one-based like the planet loop, hence the minus one.
				factionButtonObject.GetComponent<RectTransform> ().anchoredPosition = planetIcons [greatestPlanetId - 1].GetComponent<RectTransform> ().anchoredPosition;
				flagButtons.Add (factionButtonObject.GetComponent<Button> ());
			}
		}
	}
	/// <summary>
	/// Highlights the flag of factionId, clears the leader, flag and color containers, and starts
	/// the relation display even when the id is rejected. An accepted id fills the panel and builds
	/// the options. A rejected id leaves target unchanged and shows placeholder text instead.
	/// </summary>
	public void SelectTarget (int factionId)
	{
		// Replaced on every call. The old option buttons are destroyed only in the accepted
		// branch, where optionBack is cleared.
		options = new List<Button> ();
		Faction playerFaction;
		playerFaction = Informations.Instance.GetFaction (Controller.playFaction);
		int i = flagButtons.Count - 1;
		// Each flag is told whether its faction id equals factionId, so only the matching flag is
		// drawn as selected.
		while (i >= 0) {
			flagButtons [i].GetComponent<FactionIcon> ().Select ((flagButtons [i].GetComponent<FactionIcon> ().id == factionId));
			i--;
		}
		for (i = leaderBack.childCount - 1; i >= 0; i--)
			Destroy (leaderBack.GetChild (i).gameObject);
		for (i = flagBack.childCount - 1; i >= 0; i--)
			Destroy (flagBack.GetChild (i).gameObject);
		for (i = factionColorBack.childCount - 1; i >= 0; i--)
			Destroy (factionColorBack.GetChild (i).gameObject);
		StartCoroutine (relationCtrl.Show (factionId));
		if (CheckTarget (factionId)) {
			target = factionId;
			Faction faction;
			faction = Informations.Instance.GetFaction(factionId);
			for (i = optionBack.childCount - 1; i >= 0; i--) Destroy(optionBack.GetChild(i).gameObject);
			GameObject heroIconObject;
			// The leader portrait, flag and color back prefabs are found by appending the
			// faction's leader or colorStyle value to a fixed path.
			heroIconObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HeroHeadBig/heroHeadBig" + faction.leader));
			heroIconObject.transform.SetParent(leaderBack, false);
			GameObject flagObject;
			flagObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Flag/flag" + faction.colorStyle));
			flagObject.transform.SetParent(flagBack, false);
			GameObject factionColorBackObject;
			factionColorBackObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/FactionColorBack/factionColorBack" + faction.colorStyle));
			factionColorBackObject.transform.SetParent(factionColorBack, false);
			// Scales the target's planet icons to 1.4 and sets every other icon back to 1, which
			// undoes the enlargement left by the previous target.
			for (i = 0; i < Informations.planetNum; i++) {
				int id;
				id = i + 1;
				if (faction.planets.Contains(id))
					planetIcons[i].GetComponent<RectTransform>().localScale = new Vector3(1.4f, 1.4f, 1f);
				else
					planetIcons[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			}
			factionName.text = LanguageCollect.Instance.GetMenuName(faction.name);
			// Prestige falls into five bands: below 100, 100 to 299, 300 to 599, 600 to 899, and
			// 900 or more, each with its own text. For example, prestige 450 lands in the third
			// band.
			if (faction.prestige < 100)
				prestige.text = LanguageCollect.Instance.GetMenuName(3177);
			else if (faction.prestige < 300)
				prestige.text = LanguageCollect.Instance.GetMenuName(3178);
			else if (faction.prestige < 600)
				prestige.text = LanguageCollect.Instance.GetMenuName(3179);
			else if (faction.prestige < 900)
				prestige.text = LanguageCollect.Instance.GetMenuName(3180);
			else
				prestige.text = LanguageCollect.Instance.GetMenuName(3181);
			// A tier needs both a ratio to the player's total and an absolute total. For example,
			// 30000 against a player total of 5000 gives a ratio of 6, but it misses 50000, so it
			// lands in the second tier. If the player's total is 0, the float division gives
			// infinity or NaN, and NaN fails every test and falls to the last tier.
			float powerCompare;
			powerCompare = (float)faction.TotalPower() / (float)playerFaction.TotalPower();
			if (powerCompare >= 3f && faction.TotalPower() >= 50000)
				power.text = LanguageCollect.Instance.GetMenuName(1988);
			else if (powerCompare >= 2f && faction.TotalPower() >= 20000)
				power.text = LanguageCollect.Instance.GetMenuName(1989);
			else if (powerCompare >= 0.5 && faction.TotalPower() >= 10000)
				power.text = LanguageCollect.Instance.GetMenuName(1990);
			else if (powerCompare >= 0.2 && faction.TotalPower() >= 5000)
				power.text = LanguageCollect.Instance.GetMenuName(1991);
			else
				power.text = LanguageCollect.Instance.GetMenuName(1992);
			// Resources use the same tiering, except the lower two tiers need only 5000 and 3000.
			// For example, 6000 against 10000 gives a ratio of 0.6: that fails the 2 test but
			// passes 0.5 and 5000, so it lands in the third tier.
			float richCompare;
			richCompare = (float)faction.TotalResource() / (float)playerFaction.TotalResource();
			if (richCompare >= 3f && faction.TotalResource() >= 50000)
				rich.text = LanguageCollect.Instance.GetMenuName(1993);
			else if (richCompare >= 2f && faction.TotalResource() >= 20000)
				rich.text = LanguageCollect.Instance.GetMenuName(1994);
			else if (richCompare >= 0.5 && faction.TotalResource() >= 5000)
				rich.text = LanguageCollect.Instance.GetMenuName(1995);
			else if (richCompare >= 0.2 && faction.TotalResource() >= 3000)
				rich.text = LanguageCollect.Instance.GetMenuName(1996);
			else
				rich.text = LanguageCollect.Instance.GetMenuName(1997);
			// relationTable is indexed by faction id. The bands are 90 and up, 70 and up, 50 and
			// up, 30 and up, and below 30.
			int relationNow;
			relationNow = playerFaction.relationTable[factionId];
			if (relationNow >= 90)
				relation.text = LanguageCollect.Instance.GetMenuName(1998);
			else if (relationNow >= 70)
				relation.text = LanguageCollect.Instance.GetMenuName(1999);	
			else if (relationNow >= 50)
				relation.text = LanguageCollect.Instance.GetMenuName(2000);
			else if (relationNow >= 30)
				relation.text = LanguageCollect.Instance.GetMenuName(2001);
			else
				relation.text = LanguageCollect.Instance.GetMenuName(2002);
			// The branches are tested in order and the first match decides: ended diplomacy,
			// player under a suzerain, target is the player's vassal, ally, target under another
			// suzerain, enemy, and otherwise neutral. Because the ally test comes first, an ally
			// that serves another suzerain still gets ally options. In each branch, totalOption
			// equals the length of optionList.
			int totalOption;
			totalOption = 0;
			List<int> optionList;
			optionList = new List<int>();
			bool unable;
			unable = false;
			if (playerFaction.diplomacyOver[factionId]) {
				unable = true;
				detailText.text = LanguageCollect.Instance.GetMenuName(2022, LanguageCollect.Instance.GetMenuName(faction.name));
			}
			else if (playerFaction.suzerain > 0) {
				if (playerFaction.suzerain == factionId) {
					totalOption = 7;
					optionList = new List<int>(new int[] { 1975, 1976, 1977, 1978, 4697, 4647, 1979 });
					detailText.text = LanguageCollect.Instance.GetMenuName(2003, LanguageCollect.Instance.GetMenuName(faction.name));
				}
				else {
					unable = true;
					detailText.text = LanguageCollect.Instance.GetMenuName(2009, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(playerFaction.suzerain).name));
				}
			}
			else if (playerFaction.vassals.Contains(factionId)) {
				totalOption = 7;
				optionList = new List<int>(new int[] { 1975, 1976, 1977, 1978, 2905, 1980, 1981 });
				detailText.text = LanguageCollect.Instance.GetMenuName(2004, LanguageCollect.Instance.GetMenuName(faction.name));
			}
			else if (playerFaction.allies.Contains(factionId)) {
				// A factionSide of 4 adds option 4646 to the end of the list.
				if (Informations.Instance.GetFaction(factionId).factionSide != 4) {
					totalOption = 8;
					optionList = new List<int>(new int[] { 1975, 1976, 1977, 1978, 4645, 1982, 1983, 1984 });
				}
				else {
					totalOption = 9;
					optionList = new List<int>(new int[] { 1975, 1976, 1977, 1978, 4645, 1982, 1983, 1984, 4646 });
				}
				detailText.text = LanguageCollect.Instance.GetMenuName(2005, LanguageCollect.Instance.GetMenuName(faction.name));
			}
			else if (((faction.suzerain > 0) && (faction.suzerain != Controller.playFaction))) {
				unable = true;
				detailText.text = LanguageCollect.Instance.GetMenuName(2006, LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(faction.suzerain).name));
			}
			else if (playerFaction.enemies.Contains(factionId)) {
				totalOption = 3;
				optionList = new List<int>(new int[] { 1985, 1982, 1983 });
				detailText.text = LanguageCollect.Instance.GetMenuName(2007, LanguageCollect.Instance.GetMenuName(faction.name));
			}
			else {
				// A factionSide of 4 adds option 4646 to the end of the neutral list as well.
				if (Informations.Instance.GetFaction(factionId).factionSide != 4) {
					totalOption = 6;
					optionList = new List<int>(new int[] { 1975, 1976, 1986, 1982, 1983, 1987 });
				}
				else {
					totalOption = 7;
					optionList = new List<int>(new int[] { 1975, 1976, 1986, 1982, 1983, 1987, 4646 });
				}
				// A peaceTime of 0 uses one text. A value of exactly 1 and any other value use two
				// different texts, and both of them receive the count.
				if (playerFaction.peaceTime[factionId] == 0)
					detailText.text = LanguageCollect.Instance.GetMenuName(2008, LanguageCollect.Instance.GetMenuName(faction.name));
				else if (playerFaction.peaceTime [factionId] == 1)
					detailText.text = LanguageCollect.Instance.GetMenuName (2446, LanguageCollect.Instance.GetMenuName (faction.name), playerFaction.peaceTime [factionId].ToString ());
				else
					detailText.text = LanguageCollect.Instance.GetMenuName (2445, LanguageCollect.Instance.GetMenuName (faction.name), playerFaction.peaceTime [factionId].ToString ());
			}
			// The menu is hidden whenever unable is set, and in that case no option buttons are
			// built.
			optionMenu.SetActive(!unable);
			if (!unable) {
				GameObject actButtonObject;
				// The menu height is a base of 28 plus 33 units per option; for example, 7 options
				// give 28 + 231 = 259.
				optionMenu.GetComponent<RectTransform>().sizeDelta = new Vector2(165f, 28f + totalOption * 33);
				for (i = 0; i < totalOption; i++) {
					actButtonObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Misc/selectOption"));
					actButtonObject.transform.SetParent(optionBack, false);
					actButtonObject.GetComponent<SelectOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(optionList[i]);
					options.Add(actButtonObject.GetComponent<Button>());
					// Maps each option's text id to a tooltip text id, and every id used in the
					// lists above has a case. AddComponent gives each new button its own
					// HoverTipController.
					switch (optionList[i]) {
					case 1975: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4456)); break;
					case 1976: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4457)); break;
					case 1977: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4458)); break;
					case 1978: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4459)); break;
					case 1979: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4460)); break;
					case 1980: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4461)); break;
					case 1981: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4462)); break;
					case 1982: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4467)); break;
					case 1983: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4464)); break;
					case 1984: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4465)); break;
					case 1985: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4466)); break;
					case 1986: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4469)); break;
					case 1987: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4468)); break;
					case 2905: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4463)); break;
					case 4645: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4693)); break;
					case 4646: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4694)); break;
					case 4647: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4695)); break;
					case 4697: actButtonObject.AddComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4724)); break;
					}
				}
			}
		}
		else {
			// For a rejected id, this hides the menu, shows color back variant 0, fills every stat
			// with the same placeholder text and builds the detail text from the player's
			// leaderTitle.
			optionMenu.SetActive(false);
			GameObject factionColorBackObject;
			factionColorBackObject = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/FactionColorBack/factionColorBack0"));
			factionColorBackObject.transform.SetParent(factionColorBack, false);
			factionName.text = LanguageCollect.Instance.GetMenuName(1972);
			prestige.text = LanguageCollect.Instance.GetMenuName(1972);
			power.text = LanguageCollect.Instance.GetMenuName(1972);
			rich.text = LanguageCollect.Instance.GetMenuName(1972);
			relation.text = LanguageCollect.Instance.GetMenuName(1972);
			detailText.text = LanguageCollect.Instance.GetMenuName(1973, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle));
		}
	}
	/// <summary>
	/// Resets the list panel to the left position, page 0 and no buttons, then lists the target
	/// faction's planets by name and slides the panel right. The Down arrow starts enabled only
	/// when there are more than 6 entries, which is more than one page.
	/// </summary>
	public IEnumerator ChoosePlanetIn ()
	{
		choosePlanetBack.GetComponent<RectTransform>().anchoredPosition = choosePlanetUILeft;
		choosePlanetBack.SetActive(true);
		choosePlanetButtons.Clear();
		int i;
		for (i = choosePlanetPanel.childCount - 1; i >= 0; i--)
			Destroy (choosePlanetPanel.GetChild (i).gameObject);
		choosePlanetPanel.anchoredPosition = new Vector2 (0f, 0f);
		choosePlanetPage = 0;
		choosePlanetTitle.text = LanguageCollect.Instance.GetMenuName (2905);
		// This local shadows the target field, so the field is read through this.target.
		Faction target;
		target = Informations.Instance.GetFaction (this.target);
		int totalPlanet;
		totalPlanet = target.planets.Count;
		for (i = 0; i < totalPlanet; i++) {
			GameObject choosePlanetObject;
			choosePlanetObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/Misc/choosePlanetButton"));
			choosePlanetObject.transform.SetParent (choosePlanetPanel, false);
			int planetName;
			planetName = Informations.Instance.GetPlanet(target.planets[i]).name;
			choosePlanetObject.GetComponent <ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(planetName);
			choosePlanetButtons.Add(choosePlanetObject.GetComponent<Button>());
		}
		choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable(false);
		choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((totalPlanet > 6));
		choosePlanetBack.GetComponent<RectTransform> ().AnchorTo (choosePlanetUIRight, 0.2f);
		// Waits the same 0.2 seconds passed to AnchorTo, so a caller yielding on this coroutine
		// resumes after that time.
		yield return new WaitForSeconds(0.2f);
	}
	/// <summary>
	/// Does nothing on page 0. Otherwise it steps back one page and moves the panel to y = page *
	/// 210. After the 0.1-second move time, it enables each arrow depending on whether another page
	/// exists in that direction.
	/// </summary>
	public IEnumerator ChoosePlanetUp ()
	{
		if (choosePlanetPage > 0) {
			int totalPlanet = 0;
			totalPlanet = Informations.Instance.GetFaction(target).planets.Count;
			choosePlanetPage--;
			// The last page index is the count divided by 6, minus one when the division is exact.
			// So 13 planets give 2 (pages of 6, 6 and 1), and 12 planets give 1.
			int maxPage = totalPlanet / 6;
			if (totalPlanet % 6 == 0) maxPage--;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < maxPage));
		}
	}
	public IEnumerator ChoosePlanetDown ()
	{
		int totalPlanet = 0;
		totalPlanet = Informations.Instance.GetFaction(target).planets.Count;
		// With 0 planets, lastPage is -1, so the Down step never runs.
		int lastPage = totalPlanet / 6;
		if (totalPlanet % 6 == 0) lastPage--;
		if (choosePlanetPage < lastPage) {
			choosePlanetPage++;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < lastPage));
		}
	}
	/// <summary>
	/// Slides the panel back to the left position, and deactivates it only after the same 0.2
	/// seconds has passed.
	/// </summary>
	public IEnumerator ChoosePlanetOut ()
	{
		choosePlanetBack.GetComponent<RectTransform> ().AnchorTo (choosePlanetUILeft, 0.2f);
		yield return new WaitForSeconds (0.2f);
		choosePlanetBack.SetActive (false);
	}
	/// <summary>
	/// The ally flag only picks the title text. Both cases list the player's enemies, in the order
	/// of the enemies list.
	/// </summary>
	public IEnumerator ChooseEnemyIn (bool ally)
	{
		choosePlanetBack.GetComponent<RectTransform>().anchoredPosition = choosePlanetUILeft;
		choosePlanetBack.SetActive(true);
		choosePlanetButtons.Clear();
		int i;
		for (i = choosePlanetPanel.childCount - 1; i >= 0; i--)
			Destroy (choosePlanetPanel.GetChild (i).gameObject);
		choosePlanetPanel.anchoredPosition = new Vector2 (0f, 0f);
		choosePlanetPage = 0;
		if (ally)
			choosePlanetTitle.text = LanguageCollect.Instance.GetMenuName (4645);
		else
			choosePlanetTitle.text = LanguageCollect.Instance.GetMenuName (4646);
		Faction playerFaction;
		playerFaction = Informations.Instance.GetFaction (Controller.playFaction);
		int totalEnemy;
		totalEnemy = playerFaction.enemies.Count;
		for (i = 0; i < totalEnemy; i++) {
			GameObject choosePlanetObject;
			choosePlanetObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/Misc/choosePlanetButton"));
			choosePlanetObject.transform.SetParent (choosePlanetPanel, false);
			int factionName;
			factionName = Informations.Instance.GetFaction(playerFaction.enemies[i]).name;
			choosePlanetObject.GetComponent <ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(factionName);
			choosePlanetButtons.Add(choosePlanetObject.GetComponent<Button>());
		}
		choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable(false);
		choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((totalEnemy > 6));
		choosePlanetBack.GetComponent<RectTransform> ().AnchorTo (choosePlanetUIRight, 0.2f);
		yield return new WaitForSeconds(0.2f);
	}
	/// <summary>
	/// Uses the same paging as ChoosePlanetUp, but counts over the player's enemies.
	/// </summary>
	public IEnumerator ChooseEnemyUp() {
		if (choosePlanetPage > 0) {
			int totalEnemy;
			totalEnemy = Informations.Instance.GetFaction(Controller.playFaction).enemies.Count;
			choosePlanetPage--;
			int maxPage = totalEnemy / 6;
			if (totalEnemy % 6 == 0) maxPage--;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < maxPage));
		}
	}
	/// <summary>
	/// Uses the same paging as ChoosePlanetDown over the player's enemies. With no enemies,
	/// lastPage is -1 and nothing moves.
	/// </summary>
	public IEnumerator ChooseEnemyDown() {
		int totalEnemy = Informations.Instance.GetFaction(Controller.playFaction).enemies.Count;
		int lastPage = totalEnemy / 6;
		if (totalEnemy % 6 == 0) lastPage--;
		if (choosePlanetPage < lastPage) {
			choosePlanetPage++;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < lastPage));
		}
	}
	/// <summary>
	/// Lists every active faction that is not the player's suzerain and has no suzerain of its own,
	/// scanning ids from 0 to factionNum - 1.
	/// </summary>
	public IEnumerator ChooseProposalIn ()
	{
		choosePlanetBack.GetComponent<RectTransform>().anchoredPosition = choosePlanetUILeft;
		choosePlanetBack.SetActive(true);
		choosePlanetButtons.Clear();
		int i;
		for (i = choosePlanetPanel.childCount - 1; i >= 0; i--)
			Destroy (choosePlanetPanel.GetChild (i).gameObject);
		choosePlanetPanel.anchoredPosition = new Vector2 (0f, 0f);
		choosePlanetPage = 0;
		choosePlanetTitle.text = LanguageCollect.Instance.GetMenuName (4697);
		Faction playerFaction;
		playerFaction = Informations.Instance.GetFaction (Controller.playFaction);
		List<int> factionList;
		factionList = new List<int> ();
		for (i = 0; i < Informations.factionNum; i++) {
			Faction faction;
			faction = Informations.Instance.GetFaction (i);
			if ((faction.active == 1) && (faction.id != playerFaction.suzerain) && (faction.suzerain <= 0))
				factionList.Add (faction.id);
		}
		int totalFaction;
		totalFaction = factionList.Count;
		for (i = 0; i < totalFaction; i++) {
			GameObject choosePlanetObject;
			choosePlanetObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/Misc/choosePlanetButton"));
			choosePlanetObject.transform.SetParent (choosePlanetPanel, false);
			int factionName;
			factionName = Informations.Instance.GetFaction(factionList[i]).name;
			choosePlanetObject.GetComponent <ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(factionName);
			choosePlanetButtons.Add(choosePlanetObject.GetComponent<Button>());
		}
		choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable(false);
		choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((totalFaction > 6));
		choosePlanetBack.GetComponent<RectTransform> ().AnchorTo (choosePlanetUIRight, 0.2f);
		yield return new WaitForSeconds(0.2f);
	}
	/// <summary>
	/// Rebuilds the same filtered faction list as ChooseProposalIn just to count pages, so the
	/// filter must stay identical in all three proposal coroutines.
	/// </summary>
	public IEnumerator ChooseProposalUp() {
		if (choosePlanetPage > 0) {
			Faction playerFaction;
			playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
			List<int> factionList;
			factionList = new List<int>();
			for (int i = 0; i < Informations.factionNum; i++) {
				Faction faction;
				faction = Informations.Instance.GetFaction(i);
				if ((faction.active == 1) && (faction.id != playerFaction.suzerain) && (faction.suzerain <= 0))
					factionList.Add(faction.id);
			}
			int totalFaction;
			totalFaction = factionList.Count;
			choosePlanetPage--;
			int maxPage = totalFaction / 6;
			if (totalFaction % 6 == 0) maxPage--;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < maxPage));
		}
	}
	/// <summary>
	/// Performs the same recount as ChooseProposalUp, then advances one page if a later page
	/// remains.
	/// </summary>
	public IEnumerator ChooseProposalDown() {
		Faction playerFaction;
		playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
		List<int> factionList;
		factionList = new List<int>();
		for (int i = 0; i < Informations.factionNum; i++) {
			Faction faction;
			faction = Informations.Instance.GetFaction(i);
			if ((faction.active == 1) && (faction.id != playerFaction.suzerain) && (faction.suzerain <= 0))
				factionList.Add(faction.id);
		}
		int totalFaction;
		totalFaction = factionList.Count;
		int lastPage = totalFaction / 6;
		if (totalFaction % 6 == 0) lastPage--;
		if (choosePlanetPage < lastPage) {
			choosePlanetPage++;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < lastPage));
		}
	}
	/// <summary>
	/// Sets up the list the same way as ChoosePlanetIn, but over the player's own planets.
	/// </summary>
	public IEnumerator ChooseOfferPlanetsIn ()
	{
		choosePlanetBack.GetComponent<RectTransform>().anchoredPosition = choosePlanetUILeft;
		choosePlanetBack.SetActive(true);
		choosePlanetButtons.Clear();
		int i;
		for (i = choosePlanetPanel.childCount - 1; i >= 0; i--)
			Destroy (choosePlanetPanel.GetChild (i).gameObject);
		choosePlanetPanel.anchoredPosition = new Vector2 (0f, 0f);
		choosePlanetPage = 0;
		choosePlanetTitle.text = LanguageCollect.Instance.GetMenuName (4647);
		Faction playerFaction;
		playerFaction = Informations.Instance.GetFaction (Controller.playFaction);
		int totalPlanet;
		totalPlanet = playerFaction.planets.Count;
		for (i = 0; i < totalPlanet; i++) {
			GameObject choosePlanetObject;
			choosePlanetObject = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/Strategy/Misc/choosePlanetButton"));
			choosePlanetObject.transform.SetParent (choosePlanetPanel, false);
			int planetName;
			planetName = Informations.Instance.GetPlanet(playerFaction.planets[i]).name;
			choosePlanetObject.GetComponent <ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(planetName);
			choosePlanetButtons.Add(choosePlanetObject.GetComponent<Button>());
		}
		choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable(false);
		choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((totalPlanet > 6));
		choosePlanetBack.GetComponent<RectTransform> ().AnchorTo (choosePlanetUIRight, 0.2f);
		yield return new WaitForSeconds(0.2f);
	}
	/// <summary>
	/// Pages over the player's planet count, matching the list that ChooseOfferPlanetsIn built.
	/// </summary>
	public IEnumerator ChooseOfferPlanetsUp() {
		if (choosePlanetPage > 0) {
			int totalPlanet = 0;
			totalPlanet = Informations.Instance.GetFaction(Controller.playFaction).planets.Count;
			choosePlanetPage--;
			int maxPage = totalPlanet / 6;
			if (totalPlanet % 6 == 0) maxPage--;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < maxPage));
		}
	}
	/// <summary>
	/// Down step for the player's planets, with lastPage following the same divide-by-6 rule as the
	/// other lists.
	/// </summary>
	public IEnumerator ChooseOfferPlanetsDown() {
		int totalPlanet = 0;
		totalPlanet = Informations.Instance.GetFaction(Controller.playFaction).planets.Count;
		int lastPage = totalPlanet / 6;
		if (totalPlanet % 6 == 0) lastPage--;
		if (choosePlanetPage < lastPage) {
			choosePlanetPage++;
			Vector2 targetPosition;
			targetPosition = new Vector2(0f, choosePlanetPage * 210);
			choosePlanetPanel.AnchorTo(targetPosition, 0.1f);
			yield return new WaitForSeconds(0.1f);
			choosePlanetUpButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage > 0));
			choosePlanetDownButton.GetComponent<ArrowLeftRightButton>().Enable((choosePlanetPage < lastPage));
		}
	}
}
