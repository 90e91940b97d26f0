/*
 * Plays open and close effects for a panel that has a child named Content. The effects are either
 * Animator states on Content ("PanelContentPopShow" and "PanelContentPopOut") or DOTween slides of
 * Content to a target Y. When FadePanel is set, the panel's own Image backdrop fades from clear to
 * 0.75 alpha on show and back to 0 on hide.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExPanel : MonoBehaviour
{
    public bool FadePanel = false;

    private Animator m_Animator;
    private Animator m_AnimatorContent;
    private Transform m_contentTrans;

    void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_AnimatorContent = transform.Find("Content").GetComponent<Animator>();
        m_contentTrans = transform.Find("Content");
    }

    public void Show()
    {
        if (FadePanel)
        {
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
            GetComponent<Image>().DOFade(0.75f, 0.35f);
        }

        m_AnimatorContent.CrossFade("PanelContentPopShow", 0.05f);
    }

    public void Show(Vector3 endPos)
    {
        if (FadePanel)
        {
            GetComponent<Image>().color = new Color(0, 0, 0, 0);
            GetComponent<Image>().DOFade(0.75f, 0.35f);
        }

        m_contentTrans.transform.DOLocalMoveY(endPos.y, 0.6f).SetEase(Ease.OutQuint);
    }

    public void Hide(Vector3 endPos, Action onComplete = null)
    {
        if (FadePanel)
        {
            GetComponent<Image>().DOFade(0, 0.35f);
        }

        // Adds a CanvasGroup when needed, fades Content out over 0.49s and then sets its alpha
        // back to 1 so a later Show starts visible. onComplete runs when the 0.5s slide ends.
        if (m_contentTrans.gameObject.GetComponent<CanvasGroup>() == null)
        {
            m_contentTrans.gameObject.AddComponent<CanvasGroup>();
        }

        m_contentTrans.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.49f).OnComplete(() =>
        {
            m_contentTrans.gameObject.GetComponent<CanvasGroup>().alpha = 1;
        });

        m_contentTrans.transform.DOLocalMoveY(endPos.y, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public void Hide()
    {
        if (FadePanel)
        {
            GetComponent<Image>().DOFade(0, 0.35f);
        }

        m_AnimatorContent.CrossFade("PanelContentPopOut", 0.05f);
    }
}
