/*
 * Base for leaf action nodes; adds nothing to Behavior beyond a constructor.
 */
using System;

namespace XXEngine.AI
{
    public class Action : Behavior
    {
        public Action()
        {
            
        }
    }
}
