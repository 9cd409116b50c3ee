/*
 * Turns Unity pointer events into virtual hooks that subclasses override for their visuals and
 * actions. A left-button press starts a long-press timer and a 0.2 second lockout against repeated
 * presses. Update counts both down each frame. When the press has been held longer than Ping,
 * Update calls LongPressDo once and stops the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseButton : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    /// <summary>
    /// Seconds a press must be held before LongPressDo fires.
    /// </summary>
    public float Ping = 5f;

    private bool IsStart;

    private float LastTime;

    private float interval = 0.2f;

    private float clickTime;

    protected bool able = true;

    private void Update()
    {
        // Example: with Ping 5 and a press at Time.time 10, LongPressDo runs on the first frame
        // after 15. IsStart is cleared first, so it fires once per press.
        if (this.IsStart && Time.time - this.LastTime > this.Ping)
        {
            this.IsStart = false;
            this.LongPressDo();
        }
        if (this.clickTime > 0f)
        {
            this.clickTime -= Time.deltaTime;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A second press within interval (0.2 s) of the last accepted one is ignored, and so are
        // right and middle clicks.
        if (this.clickTime <= 0f && eventData.button == PointerEventData.InputButton.Left)
        {
            this.clickTime = this.interval;
            this.LongPress(true);
            this.PressDownDo();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // After LongPressDo has fired, IsStart is already false, so releasing that press does not
        // reach PressUpDo.
        if (this.IsStart && eventData.button == PointerEventData.InputButton.Left)
        {
            this.LongPress(false);
            this.PressUpDo();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.ExitDo();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.EnterDo();
    }

    public void LongPress(bool bStart)
    {
        this.IsStart = bStart;
        this.LastTime = Time.time;
    }

    public virtual void LongPressDo()
    {
    }

    public virtual void PressDownDo()
    {
    }

    public virtual void PressUpDo()
    {
    }

    public virtual void ExitDo()
    {
    }

    public virtual void EnterDo()
    {
    }

    public virtual void Enable(bool data)
    {
        this.able = data;
        // Needs a Button component on the same GameObject; otherwise GetComponent returns null and
        // this line throws.
        base.GetComponent<Button>().enabled = data;
    }

    public virtual void Click()
    {
    }
}
