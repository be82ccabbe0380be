/*
 * Forwards EventSystem pointer callbacks to UnityEvents assigned in the inspector, and adds a
 * repeating long press on top of them. OnPointerDown sets pressed, and Update then adds up clamped
 * frame time. Once that time passes m_fLongPressAction, the long-press event fires, and it fires
 * again every intervalAction seconds after that. OnPointerUp and OnPointerExit both clear the
 * flags and the timer, so releasing or sliding off the button stops the repeat.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIButtonEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
{

    public UnityEvent eventPointerEnter;
    public UnityEvent eventPointerExit;
    public UnityEvent eventLongPress;
    public UnityEvent eventPointerUp;
    public UnityEvent eventPointerDown;

    public bool callEventFirstPress = false;
    public float intervalAction = 2.0f;

    public bool pressed = false;
    public bool longpress = false;
    public bool IsDrag { get; set; }

    public float m_fLongPressAction = 2.0f;
    float m_fLongPressTime = 0.0f;

    /// <summary>
    /// With the default values and 60 fps frames of about 0.017 s, the first long press fires after
    /// just over 2 s of holding, because the test is strictly greater than. The timer is then
    /// zeroed and counts the repeat interval.
    /// </summary>
    void Update()
    {
        if (pressed && !longpress)
        {
            if(m_fLongPressTime > m_fLongPressAction)
            {
                eventLongPress.Invoke();
                m_fLongPressTime = 0.0f;

                longpress = true;
            }
            else
            {
                float         fDeltaTime  = GlobalParam.s_RealDeltaTime;
                // Each frame counts for at most 0.066 s, so a hitch cannot jump past the
                // threshold: a 0.5 s stall adds only 0.066 s.
                fDeltaTime = Mathf.Clamp(fDeltaTime, 0.0f, 0.066f);

                m_fLongPressTime += fDeltaTime;
            }
        }
        else if (longpress)
        {
            if (m_fLongPressTime > intervalAction)
            {
                eventLongPress.Invoke();
                m_fLongPressTime = 0.0f;
            }
            else
            {
                float         fDeltaTime  = GlobalParam.s_RealDeltaTime;
                fDeltaTime = Mathf.Clamp(fDeltaTime, 0.0f, 0.066f);

                m_fLongPressTime += fDeltaTime;
            }
        }
    }

    public void OnPointerEnter(PointerEventData ped)
    {
        eventPointerEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData ped)
    {
        pressed = false;
        longpress = false;

        eventPointerExit.Invoke();

        m_fLongPressTime = 0.0f;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsDrag = true;

        pressed = true;

        eventPointerDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_fLongPressTime = 0.0f;

        pressed = false;
        longpress = false;
        IsDrag = false;

        eventPointerUp.Invoke();
    }

}
