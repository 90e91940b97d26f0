/*
 * Adds press and release feedback to a UI button. Pointer events from UUIEventListener drive
 * Animator cross-fades to "ButtonDown" and "ButtonUp", play a click sound and swap sprites between
 * two EXSpriteSwap sets. The buttonOff flag picks which set applies and flips on each completed
 * press, so the button acts as a toggle. inDown records that a press began, so release and exit
 * act only after a down. Drag events are passed on to DragCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class EXSpriteSwap
{
    public Sprite NormalSprite;
    public Sprite PressedSprite;
}

[RequireComponent(typeof(Animator))]
public class EXButton : MonoBehaviour
{
    public delegate void EventDataDelegate(GameObject go, PointerEventData eventData);

    public EXSpriteSwap OnSpriteSwap;
    public EXSpriteSwap OffSpriteSwap;

    Animator m_Animator;
    Image m_Image;
    public EventDataDelegate DragCallback;

    bool inEnter = false;
    bool inDown = false;

    public bool Interactable
    {
        // Reads and writes the sibling Button's interactable flag. Every pointer handler returns
        // early when this is false.
        get { return GetComponent<Button>().interactable; }
        set { GetComponent<Button>().interactable = value; }
    }

    bool buttonOff = false;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_Image = GetComponent<Image>();

        UUIEventListener.Get(gameObject).OnPointDownEvent += OnPointDown;
        UUIEventListener.Get(gameObject).OnPointUpEvent += OnPointUp;
        UUIEventListener.Get(gameObject).OnPointExitEvent += OnPointExit;

        UUIEventListener.Get(gameObject).OnDragEvent += OnDrag;
    }

    public void SetOffSprite()
    {
        // Looks up the Image directly instead of using the cached one. It then forces the off
        // state and shows the Off pressed sprite, falling back to the On pressed sprite when that
        // one is unassigned.
        m_Image = GetComponent<Image>();
        buttonOff = true;
        Sprite sprite = buttonOff ? OffSpriteSwap.PressedSprite : OnSpriteSwap.PressedSprite;
        if (sprite == null)
        {
            sprite = OnSpriteSwap.PressedSprite;
        }
        if (sprite != null)
        {
            m_Image.sprite = sprite;
        }
    }

    private void OnDrag(GameObject go, PointerEventData eventData)
    {
        if (DragCallback != null)
        {
            DragCallback(go, eventData);
        }
    }

    private void OnPointExit(GameObject go, PointerEventData eventData)
    {
        if (!Interactable)
            return;

        // Leaving without an earlier press does nothing. Leaving while pressed cancels the press
        // without flipping buttonOff.
        if (!inDown)
            return;

        inDown = false;
        // 恢复回抬起
        m_Animator.CrossFade("ButtonUp", 0.1f);
        if (OnSpriteSwap != null && OnSpriteSwap.NormalSprite != null)
        {
            m_Image.sprite = OnSpriteSwap.NormalSprite;
        }
    }

    private void OnPointDown(GameObject go, PointerEventData eventData)
    {
        if (!Interactable)
            return;

        inDown = true;
        m_Animator.CrossFade("ButtonDown", 0.1f);

        AudioManager.Instance.PlaySoundButtonClick();
        Sprite sprite = buttonOff ? OffSpriteSwap.PressedSprite : OnSpriteSwap.PressedSprite;
        if (sprite == null)
        {
            sprite = OnSpriteSwap.PressedSprite;
        }
        if (sprite != null)
        {
            m_Image.sprite = sprite;
        }
    }

    private void OnPointUp(GameObject go, PointerEventData eventData)
    {
        if (!Interactable)
            return;
        if (!inDown)
            return;

        inDown = false;
        //恢复回抬起
        m_Animator.CrossFade("ButtonUp", 0.1f);
        // Picks the released sprite for the state being entered. While off it uses the On normal
        // sprite; while on it uses the Off normal sprite, falling back to the On normal sprite.
        // Example: with buttonOff false, OffSpriteSwap.NormalSprite is shown and buttonOff becomes
        // true.
        Sprite sprite = buttonOff ? OnSpriteSwap.NormalSprite : OffSpriteSwap.NormalSprite;
        if (sprite == null)
        {
            sprite = OnSpriteSwap.NormalSprite;
        }
        buttonOff = !buttonOff;
        if (sprite != null)
        {
            m_Image.sprite = sprite;
        }
    }
}
