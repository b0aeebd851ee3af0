/*
 * Moves the player one step toward its target per update and always reports RUNNING, so it never
 * completes by itself.
 */
using System;
using XXEngine.Dispatchers;
using XXEngine.AI;

namespace XXEngine.AI
{
    public class MoveAction : Action
    {
        public MoveAction(IController controller)
        {
            Controller = controller;
        }

        public override Status Update()
        {
            ((AiController) Controller).Player.Move();
            return Status.RUNNING;
        }
    }
}
