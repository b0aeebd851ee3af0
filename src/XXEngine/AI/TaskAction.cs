/*
 * Waits about one second of accumulated frame time, logging when it starts and when it succeeds;
 * it changes no player state.
 */
using System;
using XXEngine.Dispatchers;
using XXEngine.AI;
using XXEngine;

namespace XXEngine.AI
{
    public class TaskAction : Action
    {
        private float _nowTime;
        public TaskAction(IController controller)
        {
            Controller = controller;
        }
        public override void OnInitialize()
        {
            base.OnInitialize();
            Log.Debug(" --- 准备接受任务 ---");
           // Reset on each start, so entering the node again waits the full second again.
           _nowTime = 0;
        }
        public override Status Update()
        {
            if (_nowTime < 1)
            {
                _nowTime += UnityEngine.Time.deltaTime;
                return Status.RUNNING;
            }
            Log.Debug(" --- 接受任务成功 ---");
            return Status.SUSCCESS;
        }

        public override void OnTerminate(Status status)
        {
        }
    }
}
