/*
 * Behaviour-tree selector that restarts the base Selector's choice on each update and aborts a
 * previously running child that was left behind.
 */
namespace XXEngine.AI
{
    /// <summary>
    /// 主动选择器：每次 Tick 都从第一个子节点重新选，优先级高的分支不再失败时，打断之前在运行的低优先级分支。
    /// </summary>
    public class ActiveSelector : Selector
    {
        public override void OnInitialize()
        {
            // 表示还没有在运行的子节点。
            CurrentIndex = Children.Count;
        }

        public override Status Update()
        {
            var previous = CurrentIndex;
            base.OnInitialize();
            var result = base.Update();
            // Aborts only when a different child was chosen and the old one is still RUNNING.
            // previous is Children.Count right after OnInitialize, so nothing is aborted on the
            // first update.
            if (previous < Children.Count && previous != CurrentIndex && Children[previous].NowStatus == Status.RUNNING)
            {
                Children[previous].Abort();
            }
            return result;
        }
    }
}
