/*
 * Shows a pair of mission cards, left and right, plus a bottom bar, and slides them in and out as
 * an overlay. Show fills each card from a Mission, or hides the card when its mission is null. It
 * turns the mission's numeric fields into localized text through LanguageCollect id lookups, then
 * sends each panel toward its on-screen position. UIOut sends the visible cards back off-screen
 * and deactivates them once its wait ends. Both coroutines wait 0.2 seconds, the same duration
 * given to every AnchorTo call. Show clears every button's listeners, so any click handlers must
 * be added after it runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StrategyAdviseUIController : MonoBehaviour
{
	/// <summary>
	/// Position a card or the bottom bar is moved to when shown; UIOut also returns the bottom bar
	/// here.
	/// </summary>
	private Vector3 menuTransformCenter = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Off-screen parking spot for the left card, 480 units left of center; it starts here on Show
	/// and returns here on UIOut.
	/// </summary>
	private Vector3 menuTransformLeft = new Vector3(-480f, 0f, 0f);

	/// <summary>
	/// Right-card counterpart of the left parking spot, 480 units right of center.
	/// </summary>
	private Vector3 menuTransformRight = new Vector3(480f, 0f, 0f);

	/// <summary>
	/// Position the bottom bar moves to during Show, 270 units up from its center start point.
	/// </summary>
	private Vector3 menuTransformDownUp = new Vector3(0f, 270f, 0f);

	/// <summary>
	/// Root of the left card; moved between x = -480 and x = 0 and deactivated when it has no
	/// mission.
	/// </summary>
	public RectTransform leftUI;

	/// <summary>
	/// Container for the left card's flag icon; its children are destroyed and rebuilt on every
	/// Show.
	/// </summary>
	public RectTransform leftFlag;

	public Text leftMissionName;

	public Text leftProgress;

	public Text leftTimeLimit;

	public Text leftDetail;

	public Text leftSuccessResult;

	public Text leftFailResult;

	public Button leftButton;

	/// <summary>
	/// Root of the right card; mirrors the left card, using x = +480 as its parked position.
	/// </summary>
	public RectTransform rightUI;

	public RectTransform rightFlag;

	public Text rightMissionName;

	public Text rightProgress;

	public Text rightTimeLimit;

	public Text rightDetail;

	public Text rightSuccessResult;

	public Text rightFailResult;

	public Button rightButton;

	/// <summary>
	/// Bottom bar; Show activates it whether or not either mission is present, and UIOut never
	/// deactivates it.
	/// </summary>
	public RectTransform downUI;

	public Button downButton;

	/// <summary>
	/// Overlay that is active from Show until the end of UIOut.
	/// </summary>
	public GameObject mask;

	/// <summary>
	/// Fills and opens both cards; a null mission leaves its card inactive at the parked position,
	/// so a later Show always starts the slide from the same place.
	/// </summary>
	public IEnumerator Show(Mission left, Mission right)
	{
		if (left == null)
		{
			// Reset to the parked position even when hidden, so the card never reappears
			// mid-screen from an earlier state.
			leftUI.anchoredPosition = menuTransformLeft;
			leftUI.gameObject.SetActive(value: false);
		}
		else
		{
			leftUI.anchoredPosition = menuTransformLeft;
			leftUI.gameObject.SetActive(value: true);
			// Drop handlers from any earlier Show so they do not pile up across repeated calls.
			leftButton.onClick.RemoveAllListeners();
			// Destroy takes effect at the end of the frame, so children stay listed during the
			// loop; walking down from the last index keeps every index valid either way.
			for (int i = leftFlag.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(leftFlag.GetChild(i).gameObject);
			}
			// The flag always shows the playing faction from Controller.playFaction, not any
			// faction named by the mission; its colorStyle is appended to the prefab path to pick
			// the icon.
			Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
			GameObject flagIcon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/FlagRound/flagRound" + faction.colorStyle));
			flagIcon.transform.SetParent(leftFlag, worldPositionStays: false);
			flagIcon.gameObject.AddComponent<HoverTipController>().SetData(TipType.Faction, 1, Controller.playFaction);
			leftMissionName.text = LanguageCollect.Instance.GetMenuName(left.missionName);
			leftTimeLimit.text = GetMissionTime(left.monthLimit);
			leftProgress.text = LanguageCollect.Instance.GetMenuName(2159);
			// target picks the detail text id; targetCount and targetCount2 are reused as ids or
			// amounts depending on the case. A target value with no case leaves the text from the
			// previous Show in place.
			switch (left.target)
			{
			case 0:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1604);
				break;
			case 1:
			{
				// For this case targetCount holds a faction id, whose name is localized before it
				// is inserted.
				string factionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1605, factionName);
				break;
			}
			case 2:
				// The id switches from 1606 to 1607 when the count is above 1, e.g. targetCount 1
				// gives 1606 and 3 gives 1607.
				if (left.targetCount > 1)
				{
					leftDetail.text = LanguageCollect.Instance.GetMenuName(1607, left.targetCount.ToString());
				}
				else
				{
					leftDetail.text = LanguageCollect.Instance.GetMenuName(1606, left.targetCount.ToString());
				}
				break;
			case 3:
			{
				// targetCount is the faction id here and targetCount2 is the amount that decides
				// between 1608 and 1609.
				string factionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(left.targetCount).name);
				if (left.targetCount2 > 1)
				{
					leftDetail.text = LanguageCollect.Instance.GetMenuName(1609, left.targetCount2.ToString(), factionName);
				}
				else
				{
					leftDetail.text = LanguageCollect.Instance.GetMenuName(1608, left.targetCount2.ToString(), factionName);
				}
				break;
			}
			case 4:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1610, planetName);
				break;
			}
			case 5:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1611, left.targetCount.ToString());
				break;
			case 6:
				// Cases 6 to 10 and 12 to 16 share the id 1606 + target, e.g. target 7 gives 1613
				// and target 16 gives 1622.
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 7:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 8:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 9:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 10:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 11:
			{
				// targetCount is a unit type id here and targetCount2 the amount; 1617 equals 1606
				// + 11, so this case follows the same numbering but adds a name.
				string unitTypeName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1617, left.targetCount2.ToString(), unitTypeName);
				break;
			}
			case 12:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 13:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 14:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 15:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 16:
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1606 + left.target, left.targetCount.ToString());
				break;
			case 17:
			{
				// The policy is looked up in the player's faction policy set, with targetCount as
				// the index within it.
				string policyName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPolicy(faction.policyId, left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1623, policyName);
				break;
			}
			case 18:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				// Cases 18 to 22 use id 1924 + target, e.g. 18 gives 1942 and 22 gives 1946,
				// filled with a planet name and targetCount2.
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1924 + left.target, planetName, left.targetCount2.ToString());
				break;
			}
			case 19:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1924 + left.target, planetName, left.targetCount2.ToString());
				break;
			}
			case 20:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1924 + left.target, planetName, left.targetCount2.ToString());
				break;
			}
			case 21:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1924 + left.target, planetName, left.targetCount2.ToString());
				break;
			}
			case 22:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(left.targetCount).name);
				leftDetail.text = LanguageCollect.Instance.GetMenuName(1924 + left.target, planetName, left.targetCount2.ToString());
				break;
			}
			}
			// successType 0 to 2 each own a pair of ids chosen by the sign of successCount: a
			// positive count uses the first id, and zero or negative uses the second with the
			// count negated. For example, type 1 with -5 gives id 2186 with "5", and type 0 with 0
			// gives 2184 with "0".
			switch (left.successType)
			{
			case 0:
				if (left.successCount > 0)
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2183, left.successCount.ToString());
				}
				else
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2184, (-left.successCount).ToString());
				}
				break;
			case 1:
				if (left.successCount > 0)
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2185, left.successCount.ToString());
				}
				else
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2186, (-left.successCount).ToString());
				}
				break;
			case 2:
				if (left.successCount > 0)
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2187, left.successCount.ToString());
				}
				else
				{
					leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2188, (-left.successCount).ToString());
				}
				break;
			case 3:
			case 4:
			case 5:
				// Types 3 to 5 map to ids 2189 to 2191, e.g. 4 gives 2190, with successCount read
				// as a faction id.
				leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2186 + left.successType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(left.successCount).name));
				break;
			case 6:
				// Type 6 and type -1 take fixed texts without arguments; any other type keeps the
				// previous text.
				leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(2193);
				break;
			case -1:
				leftSuccessResult.text = LanguageCollect.Instance.GetMenuName(1842);
				break;
			}
			// failType and failCount use exactly the same id mapping as the success result.
			switch (left.failType)
			{
			case 0:
				if (left.failCount > 0)
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2183, left.failCount.ToString());
				}
				else
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2184, (-left.failCount).ToString());
				}
				break;
			case 1:
				if (left.failCount > 0)
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2185, left.failCount.ToString());
				}
				else
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2186, (-left.failCount).ToString());
				}
				break;
			case 2:
				if (left.failCount > 0)
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2187, left.failCount.ToString());
				}
				else
				{
					leftFailResult.text = LanguageCollect.Instance.GetMenuName(2188, (-left.failCount).ToString());
				}
				break;
			case 3:
			case 4:
			case 5:
				leftFailResult.text = LanguageCollect.Instance.GetMenuName(2186 + left.failType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(left.failCount).name));
				break;
			case 6:
				leftFailResult.text = LanguageCollect.Instance.GetMenuName(2193);
				break;
			case -1:
				leftFailResult.text = LanguageCollect.Instance.GetMenuName(1842);
				break;
			}
			// Given 0.2 seconds, the same span the coroutine waits at its end.
			leftUI.AnchorTo(menuTransformCenter, 0.2f);
		}
		// The right card repeats the left card's steps with its own mission and its own faction
		// lookup.
		if (right == null)
		{
			rightUI.anchoredPosition = menuTransformRight;
			rightUI.gameObject.SetActive(value: false);
		}
		else
		{
			rightUI.anchoredPosition = menuTransformRight;
			rightUI.gameObject.SetActive(value: true);
			rightButton.onClick.RemoveAllListeners();
			for (int i = rightFlag.childCount - 1; i >= 0; i--)
			{
				UnityEngine.Object.Destroy(rightFlag.GetChild(i).gameObject);
			}
			// Looked up again for this card, so the right card is filled correctly even when the
			// left mission is null.
			Faction faction2 = Informations.Instance.GetFaction(Controller.playFaction);
			GameObject flagIcon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Strategy/FlagRound/flagRound" + faction2.colorStyle));
			flagIcon.transform.SetParent(rightFlag, worldPositionStays: false);
			flagIcon.gameObject.AddComponent<HoverTipController>().SetData(TipType.Faction, 1, Controller.playFaction);
			rightMissionName.text = LanguageCollect.Instance.GetMenuName(right.missionName);
			rightTimeLimit.text = GetMissionTime(right.monthLimit);
			rightProgress.text = LanguageCollect.Instance.GetMenuName(2159);
			switch (right.target)
			{
			case 0:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1604);
				break;
			case 1:
			{
				string factionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1605, factionName);
				break;
			}
			case 2:
				if (right.targetCount > 1)
				{
					rightDetail.text = LanguageCollect.Instance.GetMenuName(1607, right.targetCount.ToString());
				}
				else
				{
					rightDetail.text = LanguageCollect.Instance.GetMenuName(1606, right.targetCount.ToString());
				}
				break;
			case 3:
			{
				string factionName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(right.targetCount).name);
				if (right.targetCount2 > 1)
				{
					rightDetail.text = LanguageCollect.Instance.GetMenuName(1609, right.targetCount2.ToString(), factionName);
				}
				else
				{
					rightDetail.text = LanguageCollect.Instance.GetMenuName(1608, right.targetCount2.ToString(), factionName);
				}
				break;
			}
			case 4:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1610, planetName);
				break;
			}
			case 5:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1611, right.targetCount.ToString());
				break;
			case 6:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 7:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 8:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 9:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 10:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 11:
			{
				string unitTypeName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1617, right.targetCount2.ToString(), unitTypeName);
				break;
			}
			case 12:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 13:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 14:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 15:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 16:
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1606 + right.target, right.targetCount.ToString());
				break;
			case 17:
			{
				string policyName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPolicy(faction2.policyId, right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1623, policyName);
				break;
			}
			case 18:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1924 + right.target, planetName, right.targetCount2.ToString());
				break;
			}
			case 19:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1924 + right.target, planetName, right.targetCount2.ToString());
				break;
			}
			case 20:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1924 + right.target, planetName, right.targetCount2.ToString());
				break;
			}
			case 21:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1924 + right.target, planetName, right.targetCount2.ToString());
				break;
			}
			case 22:
			{
				string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(right.targetCount).name);
				rightDetail.text = LanguageCollect.Instance.GetMenuName(1924 + right.target, planetName, right.targetCount2.ToString());
				break;
			}
			}
			switch (right.successType)
			{
			case 0:
				if (right.successCount > 0)
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2183, right.successCount.ToString());
				}
				else
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2184, (-right.successCount).ToString());
				}
				break;
			case 1:
				if (right.successCount > 0)
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2185, right.successCount.ToString());
				}
				else
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2186, (-right.successCount).ToString());
				}
				break;
			case 2:
				if (right.successCount > 0)
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2187, right.successCount.ToString());
				}
				else
				{
					rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2188, (-right.successCount).ToString());
				}
				break;
			case 3:
			case 4:
			case 5:
				rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2186 + right.successType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(right.successCount).name));
				break;
			case 6:
				rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(2193);
				break;
			case -1:
				rightSuccessResult.text = LanguageCollect.Instance.GetMenuName(1842);
				break;
			}
			switch (right.failType)
			{
			case 0:
				if (right.failCount > 0)
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2183, right.failCount.ToString());
				}
				else
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2184, (-right.failCount).ToString());
				}
				break;
			case 1:
				if (right.failCount > 0)
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2185, right.failCount.ToString());
				}
				else
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2186, (-right.failCount).ToString());
				}
				break;
			case 2:
				if (right.failCount > 0)
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2187, right.failCount.ToString());
				}
				else
				{
					rightFailResult.text = LanguageCollect.Instance.GetMenuName(2188, (-right.failCount).ToString());
				}
				break;
			case 3:
			case 4:
			case 5:
				rightFailResult.text = LanguageCollect.Instance.GetMenuName(2186 + right.failType, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(right.failCount).name));
				break;
			case 6:
				rightFailResult.text = LanguageCollect.Instance.GetMenuName(2193);
				break;
			case -1:
				rightFailResult.text = LanguageCollect.Instance.GetMenuName(1842);
				break;
			}
			rightUI.AnchorTo(menuTransformCenter, 0.2f);
		}
		// The bottom bar always starts at center and rises to (0, 270), independent of which cards
		// are shown.
		downUI.anchoredPosition = menuTransformCenter;
		downUI.gameObject.SetActive(value: true);
		downButton.onClick.RemoveAllListeners();
		downUI.AnchorTo(menuTransformDownUp, 0.2f);
		mask.SetActive(value: true);
		// Lets a caller that yields on this coroutine resume only after the slide-in time has
		// passed.
		yield return new WaitForSeconds(0.2f);
	}

	/// <summary>
	/// Sends the shown cards back to their parked positions and clears the overlay; the bottom bar
	/// moves back to center but stays active.
	/// </summary>
	public IEnumerator UIOut()
	{
		// Which cards were active is recorded before the wait, so only those are deactivated
		// afterward.
		bool left = false;
		bool right = false;
		if (leftUI.gameObject.activeSelf)
		{
			left = true;
			leftUI.AnchorTo(menuTransformLeft, 0.2f);
		}
		if (rightUI.gameObject.activeSelf)
		{
			right = true;
			rightUI.AnchorTo(menuTransformRight, 0.2f);
		}
		// The bottom bar goes back to (0, 0), its starting point in Show.
		downUI.AnchorTo(menuTransformCenter, 0.2f);
		// Deactivation waits for the 0.2-second move; switching off earlier would stop the cards
		// before they leave the screen.
		yield return new WaitForSeconds(0.2f);
		if (left)
		{
			leftUI.gameObject.SetActive(value: false);
		}
		if (right)
		{
			rightUI.gameObject.SetActive(value: false);
		}
		// Cleared last, so the overlay stays up until both cards are hidden.
		mask.SetActive(value: false);
	}

	/// <summary>
	/// Turns a month count since Informations.beginYear into a localized date string, with a
	/// remainder of 0 read as month 12 of the previous year. For example, 13 gives beginYear + 1,
	/// month 1, and 24 gives beginYear + 2 with remainder 0, which becomes beginYear + 1, month 12.
	/// </summary>
	private string GetMissionTime(int missionMonth)
	{
		int year = missionMonth / 12 + Informations.beginYear;
		int month = missionMonth % 12;
		if (month == 0)
		{
			month = 12;
			year--;
		}
		// The year and month fill the date text 1927, which is then inserted into text 1938 to
		// form the time-limit label.
		string date = LanguageCollect.Instance.GetMenuName(1927, year.ToString(), month.ToString());
		return LanguageCollect.Instance.GetMenuName(1938, date);
	}
}
