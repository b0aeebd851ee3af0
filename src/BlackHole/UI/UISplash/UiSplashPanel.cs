/*
 * Closes its own panel immediately two seconds after Awake, using a delayed-invoke extension on
 * its game object.
 */
using Boo.Lang;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
namespace BlackHole.UI.UISplash
{
    public class UiSplashPanel : UiPanel
    {

        protected override void Awake()
        {
            base.Awake();
            gameObject.Invoke(2f, () =>
              {
                  CloseImmediate();
              });
        }
    }
}
