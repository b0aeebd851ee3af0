/*
 * Base for nodes with children, kept in the order AddChild appended them.
 */
using System.Collections.Generic;

namespace XXEngine.AI
{
    // 组合节点基类
    public class Composite : Behavior
    {
        protected List<Behavior> Children = new List<Behavior>();

        public void AddChild(Behavior child)
        {
            Children.Add(child);
        }
    }
}
