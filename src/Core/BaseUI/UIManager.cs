/*
 * Opens and closes panels by UIType, keeping at most one managed instance per type and loading the
 * prefab from Configure.UIPath plus the enum name when none is alive. HidePanel either destroys
 * the panel or releases it to close itself. closingPanelCount lets the later destroy call of a
 * released panel be told apart from a call for a newly opened panel of the same type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 界面管理：按 UIType 打开、关闭 Prefabs/UI/ 下的界面
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    /// <summary>
    /// 购买开局道具界面（场景里的，关卡信息界面用）
    /// </summary>
    public UIBuyGameBeforeItem buyGameBeforeItemUI;

    private Dictionary<UIType, GameObject> panelDict = new Dictionary<UIType, GameObject>();

    // 已不再管理、正在自己收尾的界面个数（它们销毁时还会调用一次 HidePanel）
    private Dictionary<UIType, int> closingPanelCount = new Dictionary<UIType, int>();

    private void Awake()
    {
        Instance = this;
    }

    public void ShowPanel(UIType type)
    {
        GameObject panel;
        // A destroyed panel can still be in the dictionary, but it compares equal to null in
        // Unity, so it is rebuilt.
        if (!panelDict.TryGetValue(type, out panel) || panel == null)
        {
            GameObject prefab = ResMgr.GetInstance().LoadAssetSync(Configure.UIPath + type.ToString(), typeof(GameObject)) as GameObject;
            panel = Instantiate(prefab, transform);
            panel.name = prefab.name;
            panelDict[type] = panel;
        }

        panel.SetActive(true);

        BaseUIPanel basePanel = panel.GetComponent<BaseUIPanel>();
        if (basePanel != null)
        {
            // Show runs on every call, even when the panel was already open.
            basePanel.Show();
        }
    }

    /// <summary>
    /// 关闭界面：destroy 为 true 时销毁它，为 false 时只是不再管它（界面自己收尾、销毁）
    /// </summary>
    public void HidePanel(UIType type, bool destroy)
    {
        int closingCount;
        closingPanelCount.TryGetValue(type, out closingCount);

        // Example: HidePanel(Store, false) drops the panel and counts 1. When that panel later
        // calls HidePanel(Store, true), the count returns to 0 and a Store opened meanwhile stays
        // managed.
        if (destroy && closingCount > 0)
        {
            // 收尾中的界面销毁了：不影响之后新打开的同类界面
            closingPanelCount[type] = closingCount - 1;
            return;
        }

        GameObject panel;
        if (!panelDict.TryGetValue(type, out panel))
        {
            return;
        }
        // The entry is removed before the null check, so a destroyed panel is forgotten too.
        panelDict.Remove(type);

        if (panel == null)
        {
            return;
        }
        if (destroy)
        {
            Destroy(panel);
        }
        else
        {
            closingPanelCount[type] = closingCount + 1;
        }
    }
}
