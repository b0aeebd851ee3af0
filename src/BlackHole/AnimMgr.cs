using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    /// <summary>
    /// Small UI tweens shared by the panels.
    /// </summary>
    public static class AnimMgr
    {
        /// <summary>
        /// A pulse: up to scale in half the time, back to 1 in the other half.
        /// </summary>
        public static void EnlargeAndShrink(Transform target, float scale, float duration)
        {
            target.DOKill(false);
            target.localScale = Vector3.one;
            Sequence seq = DOTween.Sequence();
            seq.Append(target.DOScale(scale, duration / 2).SetEase(Ease.OutQuad));
            seq.Append(target.DOScale(1f, duration / 2).SetEase(Ease.OutQuad));
        }

        /// <summary>
        /// Pops in from nothing to scale, then calls callback.
        /// </summary>
        public static void Enlarge(Transform target, float scale, float duration, Action callback = null)
        {
            target.DOKill(false);
            target.localScale = Vector3.zero;
            target.DOScale(scale, duration).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                if (callback != null) callback();
            });
        }

        /// <summary>
        /// Pops in to scale, stays for stay seconds, shrinks away, hides the target and calls callback.
        /// </summary>
        public static void EnlargeAndCancleByOver(Transform target, float scale = 1f, float duration = 0.3f, float stay = 1f, Action callback = null)
        {
            target.DOKill(false);
            target.gameObject.SetActive(true);
            target.localScale = Vector3.zero;
            Sequence seq = DOTween.Sequence();
            seq.Append(target.DOScale(scale, duration).SetEase(Ease.OutExpo));
            seq.Append(target.DOScale(scale, stay));
            seq.Append(target.DOScale(0f, duration).SetEase(Ease.InExpo));
            seq.OnComplete(() =>
            {
                target.gameObject.SetActive(false);
                if (callback != null) callback();
            });
        }

        /// <summary>
        /// Rolls the label's number from from to to on seq, in steps of 0.05 s (at least one step).
        /// </summary>
        public static void ChangeRollNum(Sequence seq, Text label, int from, int to, float steps)
        {
            int count = Math.Max(1, (int)Math.Ceiling(steps));
            label.text = from.ToString();
            for (int i = 1; i <= count; i++)
            {
                int value = from + (int)((long)(to - from) * i / count);
                Vector3 tick = Vector3.zero;
                seq.Append(DOTween.To(() => tick, v => tick = v, Vector3.one, 0.05f).OnComplete(() =>
                {
                    label.text = value.ToString();
                }));
            }
        }
    }
}
