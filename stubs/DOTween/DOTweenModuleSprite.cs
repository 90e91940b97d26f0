// Stand-in for DOTween's sprite shortcuts: the fade of a SpriteRenderer (a Tweener whose target is the renderer;
// only the alpha changes).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweener.ToAlpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
