// Stand-in for DOTween's UI shortcuts: fades of Image, Text and CanvasGroup.
// Each returns a Tweener whose target is the component; only the alpha changes.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweener.To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        private static Tweener FadeGraphic(Graphic target, float endValue, float duration)
        {
            return Tweener.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
