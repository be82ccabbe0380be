/*
 * Base for per-player UI parts: Initialize stores the character status that subclasses read in
 * ApplyFunc, so overrides call base.Initialize first.
 */
using UnityEngine;

public abstract class PlayerUIBehabior : MonoBehaviour
{
    /* members */
    [SerializeField] protected RectTransform m_cRectTransform;

    protected Chara_Status m_cStatus;

    /* methods */
    public virtual void Initialize(GamepadInput.GamePad.Index eIndex, Chara_Status cStatus)
    {
        m_cStatus = cStatus;
    }

    protected virtual RectTransform GetRectTransform()
    {
        return m_cRectTransform;
    }

    public abstract void ApplyFunc();
}
