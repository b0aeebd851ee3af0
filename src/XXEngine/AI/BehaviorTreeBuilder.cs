/*
 * Owns a behaviour-tree root and ticks it once per call, reporting the end of each run through a
 * callback.
 */
namespace XXEngine.AI
{
    /// <summary>
    /// 持有一棵行为树并逐帧 Tick 它的根；根节点结束（不再 RUNNING）时调用 TerminatedCallback。
    /// </summary>
    public class BehaviorTreeBuilder
    {
        private Behavior _root;

        public System.Action TerminatedCallback;

        public void SetRoot(Behavior root)
        {
            _root = root;
        }

        public void Tick()
        {
            if (_root == null)
            {
                return;
            }
            var status = _root.Tick();
            // Fires on every Tick that returns a non-RUNNING status, so a tree that keeps
            // finishing fires it on each call.
            if (status != Status.RUNNING && TerminatedCallback != null)
            {
                TerminatedCallback();
            }
        }
    }
}
