/*
 * Points the player's target back at the stored task giver and succeeds in the same tick, so the
 * range check and wait that follow in FinishTask act on that NPC.
 */
using System;
using XXEngine.Dispatchers;
using XXEngine.AI;

namespace XXEngine.AI
{
    public class FinishTaskAction : Action
    {
        public FinishTaskAction(IController controller)
        {
            Controller = controller;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
        }
        public override Status Update()
        {
            ((AiController) Controller).Player.FinishTask();
            return Status.SUSCCESS;
        }

        public override void OnTerminate(Status status)
        {
            base.OnTerminate(status);
        }
    }
}
