using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shared dialogue box of the strategy and battle scenes: short talks by a commander, event
/// messages, yes/no and three-way prompts, option lists, and the event room (eventShowUI) where a
/// faction's leader, counsellor and chief of staff speak in turn. The coroutines return once the
/// box is up (button prompts) or once the line is read (short talks); callers wire okButton,
/// cancelButton and checkButton themselves and clear them afterwards.
/// </summary>
public class DialogueController : MonoBehaviour
{
    /// <summary>
    /// Room scene behind event talks, showing one faction's hall and its speakers. Nothing is drawn
    /// here, so it keeps nothing.
    /// </summary>
    [Serializable]
    public class EventShow
    {
        /// <summary>
        /// Shows faction's hall with its leader, counsellor and chief of staff; guest is an extra
        /// commander present (0 for none).
        /// </summary>
        public void Show(int faction, int leader, int counsellor, int chiefStaff, int guest = 0)
        {
        }

        /// <summary>
        /// Marks commanderId as the one speaking in the room.
        /// </summary>
        public void Speak(int commanderId)
        {
        }
    }

    public Button okButton;

    public Button cancelButton;

    /// <summary>
    /// Confirms the chosen option of an option prompt; callers read selectOrder when it is
    /// clicked.
    /// </summary>
    public Button checkButton;

    /// <summary>
    /// Full-screen blocker shown while a dialogue or panel is open.
    /// </summary>
    public GameObject mask;

    /// <summary>
    /// Index of the option last picked through Select; 0 is the first option.
    /// </summary>
    public int selectOrder;

    /// <summary>
    /// Option buttons of the SelectOption prompts, one per entry of the options list.
    /// </summary>
    public Button[] selectOptionButtons;

    /// <summary>
    /// Anchored position of eventShowUI when it is on screen.
    /// </summary>
    public Vector3 menuTransformCenter;

    /// <summary>
    /// Anchored position of eventShowUI when it is hidden above the screen.
    /// </summary>
    public Vector3 menuTransformUp = new Vector3(0f, 1080f, 0f);

    public EventShow eventShow = new EventShow();

    /// <summary>
    /// Panel of the event room; slides between menuTransformUp and menuTransformCenter.
    /// </summary>
    public RectTransform eventShowUI;

    /// <summary>
    /// The talk box; slides up from talkTransformDown to talkTransformCenter.
    /// </summary>
    public RectTransform talkUI;

    /// <summary>
    /// Speaker's name; empty for narration.
    /// </summary>
    public Text nameText;

    public Text wordText;

    public Vector2 talkTransformCenter;

    public Vector2 talkTransformDown = new Vector2(0f, -1080f);

    /// <summary>
    /// Set by okButton while a short talk waits to be read.
    /// </summary>
    private bool read;

    /// <summary>
    /// The scripted dialogues, loaded on first use.
    /// </summary>
    private static List<Dialogue> dialogues;

    void Awake()
    {
        mask.SetActive(false);
        eventShowUI.gameObject.SetActive(false);
        talkUI.gameObject.SetActive(false);
        HideButtons();
    }

    /// <summary>
    /// One line spoken by commanderId. callback runs when the line ends; hideMask also takes the
    /// mask down as the box moves out.
    /// </summary>
    public IEnumerator TalkShort(int commanderId, string word, UnityAction callback = null, bool hideMask = true)
    {
        yield return ShowLine(commanderId, word);
        yield return WaitRead();
        yield return MoveOut(hideMask);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Like TalkShort, but spoken inside the event room shown by eventShow.
    /// </summary>
    public IEnumerator RoomTalkShort(int commanderId, string word, UnityAction callback = null, bool hideMask = true)
    {
        eventShow.Speak(commanderId);
        yield return TalkShort(commanderId, word, callback, hideMask);
    }

    /// <summary>
    /// A narration line with no speaker.
    /// </summary>
    public IEnumerator EventShort(string word, UnityAction callback = null, bool hideMask = true)
    {
        yield return TalkShort(0, word, callback, hideMask);
    }

    /// <summary>
    /// Plays the scripted dialogue dialogueId, then runs callback.
    /// </summary>
    public IEnumerator Dialogue(int dialogueId, UnityAction callback)
    {
        if (dialogues == null)
        {
            dialogues = Informations.LoadTable<Dialogue>("Dialogue");
        }
        for (int id = dialogueId; id > 0;)
        {
            Dialogue line = dialogues.Find(d => d.id == id);
            string word = LanguageCollect.Instance.GetMenuName(line.dialogue);
            // A line with a room (roomData[0], the faction) is spoken in the event room.
            if (line.roomData[0] > 0)
            {
                eventShow.Show(line.roomData[0], line.roomData[1], line.roomData[2], line.roomData[3], line.roomData[4]);
                eventShowUI.gameObject.SetActive(true);
                eventShowUI.anchoredPosition = menuTransformCenter;
                yield return RoomTalkShort(line.speaker, word, null, false);
            }
            else
            {
                eventShowUI.gameObject.SetActive(false);
                yield return TalkShort(line.speaker, word, null, false);
            }
            id = line.nextId;
        }
        eventShowUI.gameObject.SetActive(false);
        mask.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Shows a line with ok and cancel buttons labelled with menu texts okText and cancelText.
    /// </summary>
    public IEnumerator TalkTwoButton(int commanderId, string word, int okText = 1829, int cancelText = 1830)
    {
        yield return ShowLine(commanderId, word);
        ShowButton(okButton, okText);
        ShowButton(cancelButton, cancelText);
    }

    /// <summary>
    /// Shows a line with ok, check and cancel buttons labelled with the given menu texts.
    /// </summary>
    public IEnumerator TalkThreeButton(int commanderId, string word, int okText, int checkText, int cancelText)
    {
        yield return ShowLine(commanderId, word);
        ShowButton(okButton, okText);
        ShowButton(checkButton, checkText);
        ShowButton(cancelButton, cancelText);
    }

    /// <summary>
    /// Shows a line with one option button per menu text in options and a check button.
    /// </summary>
    public IEnumerator SelectOptionOneButton(int commanderId, string word, int checkText, List<int> options, bool hideMask = true)
    {
        yield return ShowLine(commanderId, word);
        ShowOptions(options);
        ShowButton(checkButton, checkText);
    }

    /// <summary>
    /// Shows a line with ok and cancel buttons and an optional option list.
    /// </summary>
    public IEnumerator SelectOptionTwoButton(int commanderId, string word, int okText, int cancelText, List<int> options)
    {
        yield return ShowLine(commanderId, word);
        ShowOptions(options);
        ShowButton(okButton, okText);
        ShowButton(cancelButton, cancelText);
    }

    /// <summary>
    /// Shows a line with ok, check and cancel buttons and one option button per menu text in
    /// options.
    /// </summary>
    public IEnumerator SelectOptionThreeButton(int commanderId, string word, int okText, int checkText, int cancelText, List<int> options)
    {
        yield return ShowLine(commanderId, word);
        ShowOptions(options);
        ShowButton(okButton, okText);
        ShowButton(checkButton, checkText);
        ShowButton(cancelButton, cancelText);
    }

    /// <summary>
    /// Highlights option order and stores it in selectOrder.
    /// </summary>
    public void Select(int order)
    {
        selectOrder = order;
        for (int i = 0; i < selectOptionButtons.Length; i++)
        {
            selectOptionButtons[i].GetComponent<Image>().color = i == order ? Color.yellow : Color.white;
        }
    }

    /// <summary>
    /// Slides the dialogue box out; hideMask also takes the mask down.
    /// </summary>
    public IEnumerator MoveOut(bool hideMask)
    {
        HideButtons();
        if (talkUI.gameObject.activeSelf)
        {
            talkUI.AnchorTo(talkTransformDown, 0.2f);
            yield return new WaitForSeconds(0.2f);
            talkUI.gameObject.SetActive(false);
        }
        nameText.text = "";
        wordText.text = "";
        if (hideMask)
        {
            mask.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the mask and the box up with the speaker's name and the line; a box already up only
    /// changes its text.
    /// </summary>
    private IEnumerator ShowLine(int commanderId, string word)
    {
        HideButtons();
        mask.SetActive(true);
        Commander commander = Informations.Instance.GetCommander(commanderId);
        nameText.text = commander != null ? LanguageCollect.Instance.GetMenuName(commander.name) : "";
        wordText.text = word;
        if (!talkUI.gameObject.activeSelf)
        {
            talkUI.anchoredPosition = talkTransformDown;
            talkUI.gameObject.SetActive(true);
            talkUI.AnchorTo(talkTransformCenter, 0.2f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Shows okButton alone and waits until it is clicked.
    /// </summary>
    private IEnumerator WaitRead()
    {
        read = false;
        UnityAction onRead = () => read = true;
        ShowButton(okButton, 1829);
        okButton.onClick.AddListener(onRead);
        yield return new WaitUntil(() => read);
        okButton.onClick.RemoveListener(onRead);
    }

    private void ShowButton(Button button, int menuId)
    {
        button.GetComponentInChildren<Text>().text = LanguageCollect.Instance.GetMenuName(menuId);
        button.gameObject.SetActive(true);
    }

    private void ShowOptions(List<int> options)
    {
        selectOrder = 0;
        for (int i = 0; options != null && i < options.Count; i++)
        {
            ShowButton(selectOptionButtons[i], options[i]);
        }
        if (options != null && options.Count > 0)
        {
            Select(0);
        }
    }

    private void HideButtons()
    {
        okButton.gameObject.SetActive(false);
        cancelButton.gameObject.SetActive(false);
        checkButton.gameObject.SetActive(false);
        foreach (Button button in selectOptionButtons)
        {
            button.gameObject.SetActive(false);
        }
    }
}
