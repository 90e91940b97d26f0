/*
 * Base class for panels that can be closed. Awake wires the Content/ButtonClose button to OnClose,
 * and Start subscribes RefreshView to the "UI_Refresh" message. Both closing and destruction ask
 * UIManager to hide the panel that GetUIType names.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseUIPanel : MonoBehaviour
{
    protected Button btnClose;

    protected virtual void Awake()
    {
        btnClose = transform.Find("Content/ButtonClose").GetComponent<Button>();
        btnClose.onClick.AddListener(OnClose);
    }

    protected virtual void Start()
    {
        Messenger.AddListener("UI_Refresh", RefreshView);
    }

    protected virtual void RefreshView()
    {
    }

    public virtual void Show()
    {
    }

    private void Update()
    {
    }

    protected virtual void OnClose()
    {
        UIManager.Instance.HidePanel(GetUIType(), true);
    }

    private void OnDestroy()
    {
        // Removes the same delegate that Start added, so the messenger stops calling this panel
        // once it is gone.
        Messenger.RemoveListener("UI_Refresh", RefreshView);
        UIManager.Instance.HidePanel(GetUIType(), true);
    }

    /// <summary>
    /// Each subclass supplies the key that UIManager uses to hide this panel.
    /// </summary>
    public abstract UIType GetUIType();
}
