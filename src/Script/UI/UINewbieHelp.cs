/*
 * Runs a tutorial overlay that dims the screen, lifts chosen objects above the dim layer and
 * animates a pointing hand over them. Show takes one of two paths. When the level names a booster,
 * it raises that booster button's canvases, grants one booster if none is left and parks the hand
 * on the button, and NextHelpStep then moves the highlight to a board node. Otherwise it lifts the
 * board nodes flagged in the level's help data and slides the hand between two cells. HideAnim
 * fades everything out, restores the lifted objects and hands control back to the board through
 * board.Hint.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINewbieHelp : MonoBehaviour
{
    //////////////////////
    /////// MEMBER ///////
    //////////////////////
    private LevelLoader levelLoader;
    /// <summary>
    /// Looked up in Start, so Show and the other methods depend on Start having run first.
    /// </summary>
    private Board board;
    private Booster booster;

    private GameObject helpHand;
    private GameObject helpImage;

    /// <summary>
    /// Objects currently drawn above the overlay. Show fills it, NextHelpStep replaces its content
    /// with one node, and HideAnim restores every entry it still holds.
    /// </summary>
    private List<GameObject> hightlightGoList = new List<GameObject>();

    /// <summary>
    /// Offset added to the booster canvases and particle renderers in Show; NextHelpStep subtracts
    /// the same value to put them back.
    /// </summary>
    private int magicSortOrderAdd;
    /// <summary>
    /// Hand position over the hammer button; the bomb and same buttons use the same point shifted
    /// 150 and 300 units to the right.
    /// </summary>
    private Vector3 hammerHelpPos = new Vector3(-145, -300, -3000);
    /////////////////////
    //////  METHOD  /////
    /////////////////////
    private void Awake()
    {
        // The help_hand child must exist, or .gameObject is read on a null result and throws.
        helpHand = transform.Find("help_hand").gameObject;
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
    }


    // Use this for initialization
    void Start()
    {
        board = FindObjectOfType<Board>();
        booster = FindObjectOfType<Booster>();
        levelLoader = LevelLoader.Instance;
        // The panel hides itself once its references are cached and stays hidden until Show
        // reactivates it.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Set by NextHelpStep; nothing in this file reads it.
    /// </summary>
    public bool clickedMagic;

    public void Show()
    {
        gameObject.SetActive(true);

        // Alpha is reset to 0 before the 0.8 fade, so every Show fades in from fully transparent.
        GetComponent<Image>().color = new Color(0, 0, 0, 0);
        GetComponent<Image>().DOFade(.8f, .5f);
        if (!string.IsNullOrEmpty(levelLoader.helpImage))
        {
            // Only the part of the name before the first dot is used, so "help1.png" loads
            // "Textures/help/help1". The instance is scaled by 2.5 and moved to the UI2 layer.
            helpImage = Instantiate((GameObject)ResMgr.GetInstance().LoadAssetSync("Textures/help/" + levelLoader.helpImage.Split(new[] { '.' })[0], null));
            helpImage.transform.localScale = 2.5f * Vector3.one;
            Util.SetLayerRecursively(helpImage, LayerMask.NameToLayer("UI2"));
        }
        if (!string.IsNullOrEmpty(levelLoader.helpMagic))
        {
            // Loops of -1 with Yoyo make the hand fade out and back in until its tween is killed.
            helpHand.GetComponentInChildren<SpriteRenderer>().DOFade(0f, 0.75f).SetEase(Ease.InOutBack).SetLoops(-1, LoopType.Yoyo);
            booster.inHelp = true;
            switch (levelLoader.helpMagic)
            {
                case "hammer":
                    hightlightGoList.Add(booster.transform.Find("BoosterSingle").gameObject);
                    helpHand.transform.localPosition = hammerHelpPos;
                    // Only a count of 0 or less is bumped by one, so 0 becomes 1 and a positive
                    // count is left alone.
                    if (GameDataManager.Instance.SingleBoosterCount <= 0)
                    {
                        GameDataManager.Instance.SingleBoosterCount++;
                    }
                    break;
                case "bomb":
                    hightlightGoList.Add(booster.transform.Find("BoosterBomb").gameObject);
                    helpHand.transform.localPosition = hammerHelpPos  + new Vector3(150, 0, 0);
                    if (GameDataManager.Instance.BombBoosterCount <= 0)
                    {
                        GameDataManager.Instance.BombBoosterCount++;
                    }
                    break;
                case "same":
                    hightlightGoList.Add(booster.transform.Find("BoosterSame").gameObject);
                    helpHand.transform.localPosition = hammerHelpPos  + new Vector3(300, 0, 0);
                    if (GameDataManager.Instance.SameBoosterCount <= 0)
                    {
                        GameDataManager.Instance.SameBoosterCount++;
                    }
                    break;
                // Any other value adds nothing to the list, while the code below reads its first
                // entry, so helpMagic must be one of the three names above.
                default:
                    break;
            }
            // Listeners such as UIOutOfMove.RefreshView redraw after the booster count change.
            Messenger.Broadcast("UI_Refresh");

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order.
            Vector3[] v = new Vector3[4];
            hightlightGoList[0].GetComponent<RectTransform>().GetWorldCorners(v);
            


             // Start at bottom-left, add half the height and half the width to reach the centre.
             // For corners (0,0), (0,2), (4,2) this gives (2,1).
             Vector3 pos2 = v[0] + (v[1] - v[0]) / 2 +  (v[2] - v[1]) / 2;
            helpHand.transform.position = pos2;

            for (int i = 0; i < hightlightGoList.Count; i++)
            {
                int sortingOrder = hightlightGoList[i].GetComponent<Canvas>().sortingOrder;
                // The root canvas lands on 31 whatever its value was, and children keep their
                // offsets. A root at 5 gives add = 26, so a child at 6 becomes 32.
                int add = 30 - sortingOrder + 1;
                magicSortOrderAdd = add;
                Canvas[] canvases = hightlightGoList[i].GetComponentsInChildren<Canvas>();
                foreach (var item in canvases)
                {
                    item.sortingOrder += add;
                }
                // The effect object is switched on only for this pass, because
                // GetComponentsInChildren skips inactive children by default; its renderers get
                // the same offset and it is switched off again afterwards.
                hightlightGoList[i].GetComponent<UIBoosterItem>().effect.gameObject.SetActive(true);
                ParticleSystem[] pts = hightlightGoList[i].GetComponentsInChildren<ParticleSystem>();
                foreach (var item in pts)
                {
                    item.GetComponent<Renderer>().sortingOrder += magicSortOrderAdd;
                }
                hightlightGoList[i].GetComponent<UIBoosterItem>().effect.gameObject.SetActive(false);
            }
            if (helpImage != null)
            {
                // The image is pushed 2 units up and then tweened back to where it was, so it
                // slides down into place while fading in.
                helpImage.transform.position += new Vector3(0f, 2f, 0f);

                Vector3 centerPos = helpImage.transform.position - new Vector3(0f, 2f, 0f);
                SpriteRenderer[] is2 = helpImage.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer item in is2)
                {
                    // Sprites start from alpha 0, while the texts fade to 1 from whatever alpha
                    // they already have.
                    item.color = new Color(1, 1, 1, 0);
                    item.DOFade(1, .5f);
                }
                Text[] ts = helpImage.GetComponentsInChildren<Text>();
                foreach (var item in ts)
                {
                    item.DOFade(1, 0.5f);
                }
                helpImage.transform.DOMove(centerPos, .5f);
            }
        }
        else
        {
            float maxY = float.MinValue;
            // helpScreen runs parallel to board.nodes. Each positive entry lifts that node, and
            // maxY records the highest lifted node.
            for (int i = 0; i < levelLoader.helpScreen.Count; i++)
            {
                int val = levelLoader.helpScreen[i];
                if (val <= 0)
                {
                    continue;
                }
                Node node = board.nodes[i];
                hightlightGoList.Add(node.gameObject);
                if (node.WorldPosition().y > maxY)
                {
                    maxY = node.WorldPosition().y;
                }
            }
            // The image target sits at x 0, 5 units above the highest lifted node.
            Vector3 centerPos = new Vector3(0, maxY, 0) + new Vector3(0, 5, 0);
            if (helpImage != null)
            {
                helpImage.transform.position = new Vector3(0, maxY);
                helpImage.transform.position += new Vector3(0f, 5f, 0f);
                // Only this last assignment takes effect. The image starts 2 units above its
                // target and slides down onto it.
                helpImage.transform.position = centerPos + new Vector3(0f, 2f, 0f);
                SpriteRenderer[] is2 = helpImage.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer item in is2)
                {
                    item.color = new Color(1, 1, 1, 0);
                    item.DOFade(1, .5f);
                }
                Text[] ts = helpImage.GetComponentsInChildren<Text>();
                foreach (var item in ts)
                {
                    item.DOFade(1, 0.5f);
                }
                helpImage.transform.DOMove(centerPos, .5f);
            }


            if (!Util.IsNullOrEmpty(hightlightGoList))
            {
                for (int i = 0; i < hightlightGoList.Count; i++)
                {
                    Util.SetLayerRecursively(hightlightGoList[i], LayerMask.NameToLayer("UI"));
                    SpriteRenderer[] srs = hightlightGoList[i].GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in srs)
                    {
                        // Sprites whose parent carries a Tile stay on their own layer and order.
                        // The others move to the UI sorting layer with +30, which HideAnim later
                        // subtracts.
                        if (item.transform.parent.GetComponent<Tile>() != null)
                        {
                            continue;
                        }
                        item.sortingLayerName = "UI";
                        item.sortingOrder += 30;
                    }
                    ParticleSystem[] pss = hightlightGoList[i].GetComponentsInChildren<ParticleSystem>();
                    foreach (var item in pss)
                    {
                        item.gameObject.layer = LayerMask.NameToLayer("FX");
                    }
                }
            }
            // Entry 0 is where the hand ends and entry 1 is where it starts, so the list needs at
            // least two points. Coordinates are truncated to ints for GetNode.
            Vector2 down = levelLoader.helpPointsList[0];
            Vector2 up = levelLoader.helpPointsList[1];
            var downNode = board.GetNode((int)down.x, (int)down.y);
            var upNode = board.GetNode((int)up.x, (int)up.y);
            helpHand.transform.position = upNode.cacheTransform.position;
            // Restart loops make the hand jump back to the start cell after each one-second slide.
            helpHand.transform.DOMove(downNode.cacheTransform.position, 1f).SetLoops(-1, LoopType.Restart);
        }
    }

    public void Close()
    {
        HideAnim();
    }

    public void HideAnim()
    {
        // The image rises 2 units and fades over 0.5 s, while the overlay fade lasts 0.55 s, so
        // the cleanup below runs after the image tweens finish.
        if (helpImage != null)
        {
            Vector3 pos = helpImage.transform.position;
            pos += new Vector3(0f, 2f, 0f);
            helpImage.transform.DOMove(pos, .5f);
            SpriteRenderer[] is2 = helpImage.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer item in is2)
            {
                item.DOFade(0, .5f);
            }
            Text[] ts = helpImage.GetComponentsInChildren<Text>();
            foreach (var item in ts)
            {
                item.DOFade(0, 0.5f);
            }
        }

        GetComponent<Image>().DOFade(0, 0.55f).OnComplete(() =>
       {
           if (helpImage != null)
           {
               Destroy(helpImage);
           }
           if (!Util.IsNullOrEmpty(hightlightGoList))
           {
               for (int i = 0; i < hightlightGoList.Count; i++)
               {
                   Util.SetLayerRecursively(hightlightGoList[i], LayerMask.NameToLayer("Default"));
                   SpriteRenderer[] srs = hightlightGoList[i].GetComponentsInChildren<SpriteRenderer>();
                   foreach (var item in srs)
                   {
                       if (item.transform.parent.GetComponent<Tile>() != null)
                       {
                           continue;
                       }
                       item.sortingLayerName = "default";
                       // Sprites on or under an Item are moved back to the default sorting layer
                       // but keep their raised order.
                       if (item.GetComponent<Item>() != null || item.GetComponentInParent<Item>() != null)
                       {
                           continue;
                       }
                       item.sortingOrder -= 30;
                   }
                   ParticleSystem[] pss = hightlightGoList[i].GetComponentsInChildren<ParticleSystem>();
                   foreach (var item in pss)
                   {
                       item.gameObject.layer = LayerMask.NameToLayer("FX");
                   }
               }
           }
           gameObject.SetActive(false);
           // The panel is switched off before the board is asked for its hint.
           board.Hint();
       });
    }

    /// <summary>
    /// Second step of the booster tutorial: after the button has been used, the highlight moves
    /// from the button to the board cell where the booster should be applied.
    /// </summary>
    public void NextHelpStep()
    {
        clickedMagic = true;
        if (helpImage != null)
        {
            SpriteRenderer[] is2 = helpImage.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer item in is2)
            {
                item.DOFade(0, .3f);
            }
            Text[] ts = helpImage.GetComponentsInChildren<Text>();
            foreach (var item in ts)
            {
                item.DOFade(0, 0.3f);
            }
            // Destroy is delayed 0.5 s, which leaves time for the 0.3 s fade to finish.
            Destroy(helpImage, .5f);
        }
        for (int i = 0; i < hightlightGoList.Count; i++)
        {
            Canvas[] canvases = hightlightGoList[i].GetComponentsInChildren<Canvas>();
            foreach (var item in canvases)
            {
                item.sortingOrder -= magicSortOrderAdd;
            }
            // Same effect toggle as in Show, so the hidden particle renderers lose exactly the
            // offset they gained.
            hightlightGoList[i].GetComponent<UIBoosterItem>().effect.gameObject.SetActive(true);
            ParticleSystem[] pts = hightlightGoList[i].GetComponentsInChildren<ParticleSystem>();
            foreach (var item in pts)
            {
                item.GetComponent<Renderer>().sortingOrder -= magicSortOrderAdd;
            }
            hightlightGoList[i].GetComponent<UIBoosterItem>().effect.gameObject.SetActive(false);
        }

        var targetNode = board.GetNode((int)levelLoader.helpMagicPoint.x, (int)levelLoader.helpMagicPoint.y);

        // After this the list holds only the target node, and a later HideAnim restores just that
        // node.
        hightlightGoList.Clear();
        hightlightGoList.Add(targetNode.gameObject);

        for (int i = 0; i < hightlightGoList.Count; i++)
        {
            Util.SetLayerRecursively(hightlightGoList[i], LayerMask.NameToLayer("UI"));
            SpriteRenderer[] srs = hightlightGoList[i].GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in srs)
            {
                if (item.transform.parent.GetComponent<Tile>() != null)
                {
                    continue;
                }
                item.sortingLayerName = "UI";
                item.sortingOrder += 30;
            }
        }

        // Only the position changes; the looping fade started in Show keeps running.
        helpHand.transform.position = targetNode.WorldPosition();
    }
}
