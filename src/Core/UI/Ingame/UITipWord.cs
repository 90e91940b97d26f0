/*
 * Shows a word image with its text over the board: after the delay it pops in, holds for showTime
 * and shrinks out. Each call takes a new number from showCount, and every stage checks it, so a
 * later call cuts off an earlier word.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// A big word over the board (combo, shuffling, complete, no more moves): pops in, stays a moment, goes.
public class UITipWord : MonoBehaviour
{
    public float showTime = 1.2f;

    private GameObject contentGo;
    private Image image;
    private Text text;
    private int showCount;

    void Awake()
    {
        contentGo = transform.Find("Content").gameObject;
        image = transform.Find("Content/Image").GetComponent<Image>();
        text = transform.Find("Content/Text").GetComponent<Text>();
        contentGo.SetActive(false);
    }

    public void Show(string spritePath, float delay = 0)
    {
        // The pre-increment gives this call its own number before the coroutine starts.
        StartCoroutine(ShowCoroutine(spritePath, delay, ++showCount));
    }

    IEnumerator ShowCoroutine(string spritePath, float delay, int count)
    {
        if (delay > 0)
        {
            yield return Yielders.GetWaitForSeconds(delay);
        }
        // a later word replaces this one
        if (count != showCount)
        {
            yield break;
        }
        image.sprite = Resources.Load<Sprite>(spritePath);
        // The text is the file name after the last '/', without a leading "word_": "a/b/word_xyz"
        // shows "xyz".
        string word = spritePath.Substring(spritePath.LastIndexOf('/') + 1);
        text.text = word.StartsWith("word_") ? word.Substring(5) : word;

        DOTween.Kill(contentGo.transform, false);
        contentGo.SetActive(true);
        contentGo.transform.localScale = Vector3.zero;
        contentGo.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        // 0.3 seconds for the pop-in, plus the hold time.
        yield return Yielders.GetWaitForSeconds(0.3f + showTime);
        if (count != showCount)
        {
            yield break;
        }
        contentGo.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
        yield return Yielders.GetWaitForSeconds(0.25f);
        // Only the latest word hides the content; a newer one may already be showing.
        if (count == showCount)
        {
            contentGo.SetActive(false);
        }
    }
}
