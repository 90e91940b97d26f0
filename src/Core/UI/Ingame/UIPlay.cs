using UnityEngine;

// The play canvas. The Board is another root of the scene, so the canvas hands it the panels it drives
// (as the scene's serialized references would) and tells it when a panel is up.
public class UIPlay : MonoBehaviour
{
    public UITarget targetUI;
    public UITop topUI;
    public UIWin winUI;
    public UITipWord tipWordUI;
    public UIOutOfMove outofmoveUI;
    public Booster boosterUI;
    public UINewbieHelp newbieHelpUI;
    public UIPause pauseUI;
    public UIFailed failedUI;
    public UIBuyProps buyPropsUI;

    void Awake()
    {
        Board board = FindObjectOfType<Board>();
        if (board == null)
        {
            return;
        }
        board.targetUI = targetUI;
        board.topUI = topUI;
        board.winUI = winUI;
        board.tipWordUI = tipWordUI;
        board.outofmoveUI = outofmoveUI;
        board.boosterUI = boosterUI;
        board.newbieHelpUI = newbieHelpUI;
        board.playUI = this;
    }

    // a popup covers the board (the store is opened by UIManager)
    public bool IsPanelUp()
    {
        return pauseUI.gameObject.activeSelf || outofmoveUI.gameObject.activeSelf || failedUI.gameObject.activeSelf
            || buyPropsUI.gameObject.activeSelf || winUI.gameObject.activeSelf || FindObjectOfType<UIStore>() != null;
    }
}
