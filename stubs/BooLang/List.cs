// Stand-in for the Boo.Lang list that older engine versions shipped with their scripting runtime:
// the scripts use it as the ordinary generic list.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
