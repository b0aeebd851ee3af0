/*
 * Base for nodes that wrap a single child behaviour, kept in Child.
 */
namespace XXEngine.AI
{
    // 装饰器节点
    public class Decorator : Behavior
    {
        protected Behavior
            Child;


        public Decorator(Behavior child)
        {
            Child = child;
        }
    }
}
