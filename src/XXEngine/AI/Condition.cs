// 条件节点

namespace XXEngine.AI
{
    // 条件
    public class Condition : Behavior
    {
        /// <summary>
        /// Adds nothing to Behavior; check nodes like CndRoleInRange supply Update.
        /// </summary>
        public Condition()
        {

        }
    }
}
