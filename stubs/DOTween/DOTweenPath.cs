// Stand-in for the tweening library's path component (namespace DG.Tweening), as the ships use it:
// a component that moves its own transform along waypoints set on it in the scene.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Moves the transform from where it stands through the world positions in wps, at constant
    /// speed, in duration seconds (endlessly, starting over, when loop). With autoPlay it starts in
    /// Start; otherwise DOPlay or DORestart starts it. The tween is made on the first play, so the
    /// fields may be set after the component is added.
    /// </summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public bool loop;
        public bool autoPlay = true;

        Tween tween;

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        void OnDestroy()
        {
            if (tween != null) tween.killed = true;
        }

        /// <summary>Plays on from where it was paused (the first call starts the path).</summary>
        public void DOPlay()
        {
            Make();
            tween.paused = false;
        }

        public void DOPause()
        {
            if (tween != null) tween.paused = true;
        }

        /// <summary>Back to the first point and playing.</summary>
        public void DORestart()
        {
            Make();
            tween.DoRestart();
        }

        void Make()
        {
            if (tween != null && !tween.killed) return;
            tween = TweenManager.Add(new PathTweener(transform, wps, duration));
            tween.ease = Ease.Linear;
            tween.autoKill = false;
            tween.loops = loop ? -1 : 1;
        }
    }
}
