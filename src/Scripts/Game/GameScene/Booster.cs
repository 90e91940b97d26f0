/*
 * Tracks which booster the player has armed in the game scene. Clicking a UIBoosterItem toggles
 * it: clicking the open item again disarms all, an item with no stock opens the purchase panel,
 * and otherwise it becomes the only selected item. The per-type click handlers and SetBoosterType
 * also start or stop the hammer, bomb and same particle effects. BoostUsed resets the selection
 * after use, and RefreshView reruns on every "UI_Refresh" message from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Booster : MonoBehaviour
{
    public UIBuyProps buyPropsUI;
    public GameObject fxHammer;
    public GameObject fxBomb;
    public GameObject fxSame;
    private Board board;
    public BoosterType boosterType;
    private Button btnSingleBooster;
    private Button btnBuySingleBooster;
    private Button btnBombBooster;
    private Button btnBuyBombBooster;
    private Button btnSameBooster;
    private Button btnBuySameBooster;
    private Text txtSingleBoosterCount;
    private Text txtBombBoosterCount;
    private Text txtSameBoosterCount;
    private int singleBoosterCount;
    private int bombBoosterCount;
    private int sameBoosterCount;
    public bool inHelp;
    public UIBoosterItem[] boosterItems;
    private UIBoosterItem currentOpenBooster;

    private void Awake()
    {
    }

    public void OnBoosterClick(UIBoosterItem uIBoosterItem)
    {
        if (currentOpenBooster == uIBoosterItem)
        {
            currentOpenBooster = null;
            boosterType = BoosterType.None;
            DeselectAllBooster();
        }
        else
        {
            // The newbie help step advances before the stock check, so it moves on even when the
            // purchase panel opens instead.
            if (inHelp)
            {
                inHelp = false;
                UINewbieHelp newbieHelp = FindObjectOfType<UINewbieHelp>();
                newbieHelp.NextHelpStep();
            }

            var amount = GameDataManager.Instance.GetBoosterItemAmount(uIBoosterItem.boosterType);
            if (amount <= 0)
            {
                buyPropsUI.Show(uIBoosterItem.boosterType);
            }
            else
            {
                currentOpenBooster = uIBoosterItem;
                boosterType = uIBoosterItem.boosterType;
                DeselectAllBooster();
                uIBoosterItem.Select();

            }
        }
    }

    private void DeselectAllBooster()
    {
        foreach (var booster in boosterItems)
        {
            booster.Deselect();
        }
    }

    /// <summary>
    /// Stops every child particle system, then deactivates the effect object.
    /// </summary>
    private void StopEffect(GameObject effect)
    {
        var sfx = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (var s in sfx)
        {
            s.Stop();
        }
        effect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays every child particle system, then activates the effect object.
    /// </summary>
    private void StartEffect(GameObject effect)
    {
        var sfx = effect.GetComponentsInChildren<ParticleSystem>();
        foreach (var s in sfx)
        {
            s.Play();
        }
        effect.gameObject.SetActive(true);
    }

    public void RefreshView()
    {
        foreach (var booster in boosterItems)
        {
            booster.RefreshView();
        }
    }

    /// <summary>
    /// The effect is toggled from the current type before stock and swapLock are checked. The type
    /// itself flips only when stock is positive and the board is not swap-locked.
    /// </summary>
    private void OnSameBoosterClick()
    {
        if (boosterType == BoosterType.SameDestroy)
        {
            StopEffect(fxSame);
        }
        else
        {
            StartEffect(fxSame);
        }
        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp newbieHelp = FindObjectOfType<UINewbieHelp>();
            newbieHelp.NextHelpStep();
        }
        AudioManager.Instance.PlaySoundButtonClick();
        if (GameDataManager.Instance.SameBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.SameDestroy);
            return;
        }
        if (board.swapLock)
            return;
        boosterType =boosterType == BoosterType.SameDestroy ? BoosterType.None : BoosterType.SameDestroy;
 
    }

    /// <summary>
    /// Same order as the same-booster handler, for the bomb booster and its count.
    /// </summary>
    private void OnBombBoosterClick()
    {
        if (boosterType == BoosterType.BombDestroy)
        {
            StopEffect(fxBomb);
        }
        else
        {
            StartEffect(fxBomb);
        }
        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp newbieHelp = FindObjectOfType<UINewbieHelp>();
            newbieHelp.NextHelpStep();
        }
        AudioManager.Instance.PlaySoundButtonClick();
        if (GameDataManager.Instance.BombBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.BombDestroy);
            return;
        }
        if (board.swapLock)
            return;
        boosterType = boosterType == BoosterType.BombDestroy ? BoosterType.None : BoosterType.BombDestroy;
    }


    /// <summary>
    /// Same order again, for the hammer effect and the single-destroy count.
    /// </summary>
    private void OnSingleBoosterClick()
    {
        if (boosterType == BoosterType.SingleDestroy)
        {
            StopEffect(fxHammer);
        }
        else
        {
            StartEffect(fxHammer);
        }
        if (inHelp)
        {
            inHelp = false;
            UINewbieHelp newbieHelp = FindObjectOfType<UINewbieHelp>();
            newbieHelp.NextHelpStep();
        }
        AudioManager.Instance.PlaySoundButtonClick();
        if (GameDataManager.Instance.SingleBoosterCount <= 0)
        {
            buyPropsUI.Show(BoosterType.SingleDestroy);
            return;
        }
        if (board.swapLock)
            return;
        boosterType = boosterType == BoosterType.SingleDestroy ? BoosterType.None : BoosterType.SingleDestroy;

    }

    private void Start()
    {
        Messenger.AddListener("UI_Refresh", RefreshView);
        RefreshView();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("UI_Refresh", RefreshView);
    }

    /// <summary>
    /// Clearing to None stops whichever effect matches the current type; setting any other type
    /// starts no effect.
    /// </summary>
    public void SetBoosterType(BoosterType type)
    {
        if (type == BoosterType.None)
        {
            if (boosterType == BoosterType.SingleDestroy)
            {
                StopEffect(fxHammer);
            }
            if (boosterType == BoosterType.BombDestroy)
            {
                StopEffect(fxBomb);
            }
            if (boosterType == BoosterType.SameDestroy)
            {
                StopEffect(fxSame);
            }
        }
        boosterType = (type);
    }
    /// <summary>
    /// Called after a booster takes effect; clears the open item and the armed type, and deselects
    /// every item.
    /// </summary>
    public void BoostUsed()
    {
        currentOpenBooster = null;
        boosterType = BoosterType.None;
        DeselectAllBooster();
    }
}
