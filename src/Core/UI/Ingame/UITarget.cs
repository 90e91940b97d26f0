/*
 * Shows one icon with its remaining amount for each entry of LevelLoader's target list. Every
 * public call first runs Build, which compares that list with the cached copy and rebuilds the row
 * from the hidden template only when they differ. This keeps the targets and targetItems lists at
 * matching indices. Amount updates punch the changed icon, the position getters give fly-to
 * points, and Hide slides the panel away.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The level's targets: one entry (icon and amount left) for each target of LevelLoader's list.
public class UITarget : MonoBehaviour
{
    public float itemSpacing = 130f;

    private GameObject contentGo;
    private Transform container;
    private GameObject templateGo;
    private readonly List<GameTarget> targets = new List<GameTarget>();
    private readonly List<Transform> targetItems = new List<Transform>();

    void Awake()
    {
        // The template is hidden here, and Build clones it once per target.
        contentGo = transform.Find("Content").gameObject;
        container = transform.Find("Content/Targets");
        templateGo = transform.Find("Content/Targets/Target").gameObject;
        templateGo.SetActive(false);
    }

    void Start()
    {
        UpdateTargetAmount();
    }

    // the Board may change the list while it builds the level (oil targets): the entries follow it
    private void Build()
    {
        List<GameTarget> data = LevelLoader.Instance.gameTargetData;
        // Entries are compared in order with ==, so a reordered list also triggers a rebuild.
        bool same = data.Count == targets.Count;
        for (int i = 0; same && i < data.Count; i++)
        {
            same = data[i] == targets[i];
        }
        if (same)
        {
            return;
        }

        foreach (var item in targetItems)
        {
            Destroy(item.gameObject);
        }
        targets.Clear();
        targetItems.Clear();

        // Centres the row: with 3 targets and spacing 130, startX is -130 and the icons sit at
        // -130, 0 and 130.
        float startX = -(data.Count - 1) * itemSpacing / 2;
        for (int i = 0; i < data.Count; i++)
        {
            GameObject go = Instantiate(templateGo, container);
            go.name = "Target" + i;
            go.SetActive(true);
            go.transform.localPosition = new Vector3(startX + i * itemSpacing, 0, 0);
            go.GetComponent<Image>().sprite = TargetSprite(data[i]);
            targets.Add(data[i]);
            targetItems.Add(go.transform);
        }
    }

    private Sprite TargetSprite(GameTarget target)
    {
        if (string.IsNullOrEmpty(target.spritePath))
        {
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(target.spritePath);
        SpriteRenderer sr = prefab != null ? prefab.GetComponentInChildren<SpriteRenderer>(true) : null;
        // Uses the first SpriteRenderer in the prefab, including inactive children. If there is
        // none, the path is loaded directly as a Sprite.
        return sr != null ? sr.sprite : Resources.Load<Sprite>(target.spritePath);
    }

    private void ShowAmount(int index)
    {
        // A negative amount shows as 0.
        targetItems[index].Find("Text").GetComponent<Text>().text = Mathf.Max(0, targets[index].amount).ToString();
    }

    public void UpdateTargetAmount()
    {
        Build();
        for (int i = 0; i < targets.Count; i++)
        {
            ShowAmount(i);
        }
    }

    public void UpdateTargetAmount(GameTarget target)
    {
        Build();
        int index = targets.IndexOf(target);
        if (index < 0)
        {
            return;
        }
        ShowAmount(index);
        Transform item = targetItems[index];
        // Killing the running punch and resetting the scale first keeps repeated updates from
        // leaving the icon enlarged.
        DOTween.Kill(item, false);
        item.localScale = Vector3.one;
        item.DOPunchScale(0.3f * Vector3.one, 0.3f, 6);
    }

    // world position of the target's icon
    public Vector3 GetTargetItemPosition(GameTarget target)
    {
        Build();
        int index = targets.IndexOf(target);
        // An unknown target falls back to the container's position.
        return index >= 0 ? targetItems[index].position : container.position;
    }

    public Vector3 GetTargetPosition(TargetType type)
    {
        Build();
        // Uses the first target of that type.
        int index = targets.FindIndex(a => a.type == type);
        return index >= 0 ? targetItems[index].position : container.position;
    }

    public void Hide()
    {
        // Slides up 300 units with a back-in ease, then deactivates the content.
        contentGo.transform.DOLocalMoveY(contentGo.transform.localPosition.y + 300f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            contentGo.SetActive(false);
        });
    }
}
