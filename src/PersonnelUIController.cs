using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Personnel panel listing the player's commanders, a page at a time, with the selected one's
/// details: it appoints the marshal and the counsellor and banishes a commander. The strategy map
/// opens it from the top bar's personnel tab with Open, which returns once the panel is closed
/// (back button or right click).
/// </summary>
public class PersonnelUIController : MonoBehaviour
{
    /// <summary>
    /// Commander buttons of the current page; each carries a ChooseOption.
    /// </summary>
    public List<Button> personButtons;

    public Button backButton;

    public Button banishButton;

    public Button marshalButton;

    public Button counsellorButton;

    public Button pageUp;

    public Button pageDown;

    public Button skillButton;

    public Button storyButton;

    public GameObject skillUI;

    public GameObject storyUI;

    /// <summary>
    /// The selected commander's details.
    /// </summary>
    public FleetInfoController.CommanderInfo coInfo;

    /// <summary>
    /// Names of the current marshal and counsellor.
    /// </summary>
    public Text marshalText;

    public Text counsellorText;

    /// <summary>
    /// 1-based page of commanders shown.
    /// </summary>
    public int page;

    /// <summary>
    /// Commander id of the selected entry.
    /// </summary>
    public int select;

    /// <summary>
    /// Index in personButtons of the selected entry.
    /// </summary>
    public int order;

    private bool inState;

    private StrategyController owner;

    /// <summary>
    /// Slides the panel in and runs it until it is closed.
    /// </summary>
    public IEnumerator Open()
    {
        owner = FindObjectOfType<StrategyController>();
        owner.dialogueCtrl.mask.SetActive(true);
        owner.isCamControll = false;
        GetComponent<RectTransform>().anchoredPosition = owner.bigMenuTransformRight;
        gameObject.SetActive(true);
        page = 1;
        Show();
        Select(0);
        backButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
        banishButton.onClick.AddListener(Banish);
        marshalButton.onClick.AddListener(delegate { Appoint(true); });
        counsellorButton.onClick.AddListener(delegate { Appoint(false); });
        pageUp.onClick.AddListener(delegate { Page(-1); });
        pageDown.onClick.AddListener(delegate { Page(1); });
        skillButton.onClick.AddListener(delegate { Tab(true); });
        storyButton.onClick.AddListener(delegate { Tab(false); });
        for (int i = 0; i < personButtons.Count; i++)
        {
            int order = i;
            personButtons[i].onClick.AddListener(delegate { Select(order); });
        }
        GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformCenter, 0.2f);
        yield return new WaitForSeconds(0.2f);
        inState = true;
        // The panel's own coroutines stop when it is hidden, so the wait is the caller's.
        yield return new WaitUntil(() => !gameObject.activeSelf);
    }

    private void Update()
    {
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            backButton.GetComponent<RightUIButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

    /// <summary>
    /// The player's commanders: the leader first, then each fleet's commander.
    /// </summary>
    private List<int> Commanders()
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        List<int> commanders = new List<int> { faction.leader };
        foreach (Fleet fleet in faction.fleets)
        {
            if (!commanders.Contains(fleet.commander))
            {
                commanders.Add(fleet.commander);
            }
        }
        return commanders;
    }

    /// <summary>
    /// Fills the page and the posts.
    /// </summary>
    public void Show()
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        List<int> commanders = Commanders();
        int first = (page - 1) * personButtons.Count;
        for (int i = 0; i < personButtons.Count; i++)
        {
            personButtons[i].gameObject.SetActive(first + i < commanders.Count);
            if (first + i < commanders.Count)
            {
                personButtons[i].GetComponent<ChooseOption>().buttonText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commanders[first + i]).name);
            }
        }
        pageUp.interactable = page > 1;
        pageDown.interactable = page * personButtons.Count < commanders.Count;
        marshalText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(faction.GetChiefStaff()).name);
        counsellorText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(faction.GetCounsellor()).name);
    }

    /// <summary>
    /// Selects entry order of the page. The leader holds no post and can't be banished.
    /// </summary>
    public void Select(int order)
    {
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        this.order = order;
        select = Commanders()[(page - 1) * personButtons.Count + order];
        FleetRecruitController.Select(personButtons, order);
        coInfo.Show(select);
        Tab(true);
        bool leader = select == faction.leader;
        banishButton.interactable = !leader;
        marshalButton.interactable = !leader && faction.marshal != select;
        counsellorButton.interactable = !leader && faction.counsellor != select;
    }

    private void Tab(bool skill)
    {
        skillUI.SetActive(skill);
        storyUI.SetActive(!skill);
    }

    private void Page(int step)
    {
        int count = Commanders().Count;
        if (page + step >= 1 && (page + step - 1) * personButtons.Count < count)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            page += step;
            Show();
            Select(0);
        }
    }

    /// <summary>
    /// Appoints the selected commander marshal (or counsellor); one commander holds one post.
    /// </summary>
    private void Appoint(bool marshal)
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        if (marshal)
        {
            faction.AppiontMarshal(select);
            if (faction.counsellor == select)
            {
                faction.AppiontCounsellor(0);
            }
        }
        else
        {
            faction.AppiontCounsellor(select);
            if (faction.marshal == select)
            {
                faction.AppiontMarshal(0);
            }
        }
        Show();
        Select(order);
    }

    /// <summary>
    /// The selected commander leaves the faction with his fleet, as a defecting commander does:
    /// his governor post and his marshal or counsellor post are cleared, and he joins the rogues.
    /// </summary>
    private void Banish()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
        Fleet fleet = faction.fleets.Find(f => f.commander == select);
        faction.fleets.Remove(fleet);
        if (owner.CheckPoint(fleet.point) && owner.GetStrategyPoint(fleet.point).fleet == fleet)
        {
            owner.GetStrategyPoint(fleet.point).fleet = null;
            Destroy(fleet.controller.gameObject);
        }
        faction.RemoveGovernor(select);
        Informations.Instance.GetCommander(select).busying = false;
        if (faction.marshal == select)
        {
            faction.AppiontMarshal(0);
        }
        if (faction.counsellor == select)
        {
            faction.AppiontCounsellor(0);
        }
        Informations.Instance.RougeList.Add(select);
        page = 1;
        Show();
        Select(0);
        owner.downUICtrl.Show();
    }

    private IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            backButton.onClick.RemoveAllListeners();
            banishButton.onClick.RemoveAllListeners();
            marshalButton.onClick.RemoveAllListeners();
            counsellorButton.onClick.RemoveAllListeners();
            pageUp.onClick.RemoveAllListeners();
            pageDown.onClick.RemoveAllListeners();
            skillButton.onClick.RemoveAllListeners();
            storyButton.onClick.RemoveAllListeners();
            foreach (Button button in personButtons)
            {
                button.onClick.RemoveAllListeners();
            }
            yield return new WaitForSeconds(0.1f);
            if (owner.upUICtrl.personnelButton.GetComponent<SelectButton>().selected)
            {
                owner.upUICtrl.personnelButton.GetComponent<SelectButton>().Select();
            }
            GetComponent<RectTransform>().AnchorTo(owner.bigMenuTransformRight, 0.2f);
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.mask.SetActive(false);
            owner.isCamControll = true;
            gameObject.SetActive(false);
        }
    }
}
