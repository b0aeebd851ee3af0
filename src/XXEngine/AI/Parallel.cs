/*
 * Behaviour-tree node that ticks its children side by side and turns their results into one status
 * under separate success and failure policies. It aborts any children still running when it
 * finishes.
 */
namespace XXEngine.AI
{
    /// <summary>
    /// 并行：每次 Tick 所有未结束的子节点。RequireOne 时一个子节点成功（失败）就成功（失败），
    /// RequireAll 时要全部成功（失败）；都不满足则 RUNNING。结束时打断仍在运行的子节点。
    /// </summary>
    public class Parallel : Composite
    {
        public enum Policy
        {
            RequireOne,
            RequireAll,
        }

        protected Policy SuccessPolicy;
        protected Policy FailurePolicy;

        public Parallel(Policy success, Policy failure)
        {
            SuccessPolicy = success;
            FailurePolicy = failure;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            // Resetting every child on a fresh start means children that finished in an earlier
            // run are ticked again instead of being counted as done.
            foreach (var child in Children)
            {
                child.Reset();
            }
        }

        public override Status Update()
        {
            int successCount = 0;
            int failureCount = 0;
            foreach (var child in Children)
            {
                // Finished children are not ticked again within a run, but they still count toward
                // the totals below.
                if (child.NowStatus != Status.SUSCCESS && child.NowStatus != Status.FAILURE)
                {
                    child.Tick();
                }
                if (child.NowStatus == Status.SUSCCESS)
                {
                    successCount++;
                    if (SuccessPolicy == Policy.RequireOne)
                    {
                        // Returning here skips the children after this one for this tick. For
                        // example, with RequireOne success and three children, a success from the
                        // first leaves the others unticked, and OnTerminate then aborts any of
                        // them still RUNNING.
                        return Status.SUSCCESS;
                    }
                }
                if (child.NowStatus == Status.FAILURE)
                {
                    failureCount++;
                    if (FailurePolicy == Policy.RequireOne)
                    {
                        return Status.FAILURE;
                    }
                }
            }
            // Failure is checked before success, so with both policies set to RequireAll and no
            // children the result is FAILURE.
            if (FailurePolicy == Policy.RequireAll && failureCount == Children.Count)
            {
                return Status.FAILURE;
            }
            if (SuccessPolicy == Policy.RequireAll && successCount == Children.Count)
            {
                return Status.SUSCCESS;
            }
            return Status.RUNNING;
        }

        public override void OnTerminate(Status status)
        {
            base.OnTerminate(status);
            foreach (var child in Children)
            {
                if (child.NowStatus == Status.RUNNING)
                {
                    child.Abort();
                }
            }
        }
    }
}
