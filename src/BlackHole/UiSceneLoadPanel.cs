/*
 * Loading overlay that draws above its siblings and spins an indicator while visible. It runs a
 * callback 1.5 seconds after Set, then hides itself.
 */
using SoulEngine;
using SoulEngine.UI;
using System;
using UnityEngine;
using XXEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiSceneLoadPanel : UiPanel
    {
        public Transform Tr_jh;

        System.Action callBack;

        protected override void Awake()
        {
            base.Awake();

            Tr_jh = (Transform)UIComponents["Tr_jh"];
        }
        public override void Show()
        {
            base.Show();
            transform.SetAsLastSibling();
        }

        public void Set(System.Action _callBack)
        {
            Show();
            callBack = _callBack;
            // Invoke finds the method by its name, so InvokMethod must keep this exact name.
            Invoke("InvokMethod", 1.5f);
        }

        void InvokMethod()
        {
            callBack();
            Hide();
        }

        protected override void Update()
        {
            base.Update();

            // Turns 90 degrees per second about the back axis, independent of frame rate.
            Tr_jh.Rotate(Vector3.back * Time.deltaTime * 90);
        }
    }
}
