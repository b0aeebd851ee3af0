/*
 * Succeeds when the player is within its arrival distance of the current target and fails
 * otherwise. It never returns RUNNING, so it decides within one tick.
 */
using XXEngine.AI;

namespace XXEngine.AI
{
    public class CndRoleInRange : Condition
    {
        public CndRoleInRange(IController controller)
        {
            Controller = controller;
        }

        public override Status Update()
        {
            if (((AiController) Controller).Player.IsInAttackRange())
            {
                Log.Critical("到达目的地...");
                return Status.SUSCCESS;
            }

            return Status.FAILURE;
        }
    }
}
