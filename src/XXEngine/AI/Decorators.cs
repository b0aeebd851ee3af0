/*
 * Builds guarded node groups: Filter runs as a Sequence and Moniter as a Parallel, with conditions
 * always placed before actions. Null arguments are ignored.
 */
using XXEngine;
using XXEngine.AI;
using UnityEngine;

namespace XXEngine.AI
{
    public class Filter : Sequence
    {
        public Filter()
        {
        }

        public void AddCondition(Condition condition)
        {
            if (condition != null)
            {
                // Inserting at 0 puts each new condition first, so conditions added as A then B
                // run as B, A, both before any action.
                this.Children.Insert(0, condition);
            }
        }

        public void AddAction(Action action)
        {
            if (action != null)
            {
                Children.Add(action);
            }
        }
    }


    public class Moniter : Parallel
    {
        public Moniter(Policy success, Policy failure) : base(success, failure)
        {
        }

        public Moniter() : base(Policy.RequireAll, Policy.RequireAll)
        {

        }

        public void AddCondition(Condition condition)
        {
            if (condition != null)
            {
                Children.Insert(0, condition);
            }
        }

        public void AddAction(Action action)
        {
            if (action != null)
            {
                Children.Add(action);
            }
        }
    }
}
