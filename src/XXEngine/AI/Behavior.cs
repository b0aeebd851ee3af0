/*
 * Base behaviour-tree node whose Tick drives the OnInitialize/Update/OnTerminate hooks and stores
 * the result in NowStatus, which composites read to decide what to tick or abort.
 */
namespace XXEngine.AI
{
    /// <summary>
    /// 行为树节点基类。Tick：不在运行中时先 OnInitialize，再 Update，结果不是 RUNNING 时 OnTerminate。
    /// </summary>
    public class Behavior
    {
        protected IController Controller;

        public Status NowStatus { get; private set; }

        public Behavior()
        {
            NowStatus = Status.INVALID;
        }

        public virtual void OnInitialize()
        {
        }

        public virtual Status Update()
        {
            return Status.INVALID;
        }

        public virtual void OnTerminate(Status status)
        {
        }

        public Status Tick()
        {
            // Any status other than RUNNING, including INVALID after Reset and ABORTED after
            // Abort, makes the next Tick start the node afresh.
            if (NowStatus != Status.RUNNING)
            {
                OnInitialize();
            }
            NowStatus = Update();
            if (NowStatus != Status.RUNNING)
            {
                OnTerminate(NowStatus);
            }
            return NowStatus;
        }

        public void Reset()
        {
            NowStatus = Status.INVALID;
        }

        /// <summary>
        /// 打断运行中的节点：下次 Tick 会重新 OnInitialize。
        /// </summary>
        internal void Abort()
        {
            // For a Parallel this cascades: its OnTerminate aborts its own children that are still
            // RUNNING.
            OnTerminate(Status.ABORTED);
            NowStatus = Status.ABORTED;
        }
    }
}
