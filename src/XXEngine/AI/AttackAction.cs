/*
 * Waits about one second of frame time, then makes the player attack its current target and
 * succeeds.
 */
using System;
using XXEngine.Dispatchers;
using XXEngine.AI;


namespace XXEngine.AI
{
    public class AttackAction : Action
    {
        private float _nowTime;
        public AttackAction(IController controller)
        {
            Controller = controller;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            // Reset here so each run of the node waits anew; with deltaTime 0.25 it returns
            // RUNNING four times before attacking.
            _nowTime = 0;
        }
        public override Status Update()
        {
            if (_nowTime < 1)
            {
                _nowTime += UnityEngine.Time.deltaTime;
                return Status.RUNNING;
            }
            ((AiController) Controller).Player.Attack();
            return Status.SUSCCESS;
        }

        public override void OnTerminate(Status status)
        {
        }
    }
}
