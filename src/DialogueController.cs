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
    /// Room scene behind event talks, showing one faction's hall and its speakers.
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
            throw new NotImplementedException();
        }

        /// <summary>
        /// Marks commanderId as the one speaking in the room.
        /// </summary>
        public void Speak(int commanderId)
        {
            throw new NotImplementedException();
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
    public Vector3 menuTransformUp;

    public EventShow eventShow;

    /// <summary>
    /// Panel of the event room; slides between menuTransformUp and menuTransformCenter.
    /// </summary>
    public RectTransform eventShowUI;

    /// <summary>
    /// One line spoken by commanderId. callback runs when the line ends; hideMask also takes the
    /// mask down as the box moves out.
    /// </summary>
    public IEnumerator TalkShort(int commanderId, string word, UnityAction callback = null, bool hideMask = true)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Like TalkShort, but spoken inside the event room shown by eventShow.
    /// </summary>
    public IEnumerator RoomTalkShort(int commanderId, string word, UnityAction callback = null, bool hideMask = true)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// A narration line with no speaker.
    /// </summary>
    public IEnumerator EventShort(string word, UnityAction callback = null, bool hideMask = true)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Plays the scripted dialogue dialogueId, then runs callback.
    /// </summary>
    public IEnumerator Dialogue(int dialogueId, UnityAction callback)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a line with ok and cancel buttons labelled with menu texts okText and cancelText.
    /// </summary>
    public IEnumerator TalkTwoButton(int commanderId, string word, int okText = 1829, int cancelText = 1830)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a line with ok, check and cancel buttons labelled with the given menu texts.
    /// </summary>
    public IEnumerator TalkThreeButton(int commanderId, string word, int okText, int checkText, int cancelText)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a line with one option button per menu text in options and a check button.
    /// </summary>
    public IEnumerator SelectOptionOneButton(int commanderId, string word, int checkText, List<int> options, bool hideMask = true)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a line with ok and cancel buttons and an optional option list.
    /// </summary>
    public IEnumerator SelectOptionTwoButton(int commanderId, string word, int okText, int cancelText, List<int> options)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Shows a line with ok, check and cancel buttons and one option button per menu text in
    /// options.
    /// </summary>
    public IEnumerator SelectOptionThreeButton(int commanderId, string word, int okText, int checkText, int cancelText, List<int> options)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Highlights option order and stores it in selectOrder.
    /// </summary>
    public void Select(int order)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Slides the dialogue box out; hideMask also takes the mask down.
    /// </summary>
    public IEnumerator MoveOut(bool hideMask)
    {
        throw new NotImplementedException();
    }
}
