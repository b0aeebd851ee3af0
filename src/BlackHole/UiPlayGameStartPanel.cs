/*
 * Runs a start-of-game countdown. Awake schedules StartGame once per second with no initial delay,
 * so the label shows 3, 2, 1 and 0, each with a pulse. The panel then hides, stops repeating and
 * dispatches "Game_StartDownTimeFinish".
 */
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BlackHole
{
    public class UiPlayGameStartPanel : UiPanel
    {

        public Text LabStartGameDownTime;
        int _startTime = 3;
        protected override void Awake()
        {
            base.Awake();
            LabStartGameDownTime = UIComponents["Lab_StartGameDownTime"] as Text;

            InvokeRepeating("StartGame", 0, 1);

        }
        protected override void Start()
        {
            base.Start();
            transform.localPosition = new Vector3(0, 388f, 0);
        }


        void StartGame()
        {
            LabStartGameDownTime.text = _startTime.ToString();

            AnimMgr.EnlargeAndShrink(LabStartGameDownTime.transform, 1.6f, 0.4f);

            _startTime--;

            // The counter is checked after it is decremented, so the tick that shows 0 leaves it
            // at -1 and ends the countdown.
            if (_startTime < 0)
            {
                Hide();
                CancelInvoke();
                SoulEngine.EventControl.Dispatch(this, "Game_StartDownTimeFinish");
            }
        }
    }
}
