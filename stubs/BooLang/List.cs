// Stand-in for the Boo.Lang list that older engine versions shipped with their scripting runtime.
// It is the ordinary generic list, except that Add returns the list itself.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
        public new List<T> Add(T item)
        {
            base.Add(item);
            return this;
        }
    }
}
