/*
 * Reruns its child until the child has succeeded the given number of times, passing RUNNING and
 * FAILURE straight up.
 */
namespace XXEngine.AI
{
    // 重复
    public class Repeat : Decorator
    {
        private readonly int _limit;
        private int _count;

        public Repeat(Behavior child, int limit) : base(child)
        {
            _limit = limit;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            _count = 0;
        }
        public override Status Update()
        {
            while (true)
            {
                Child.Tick();
                if (Child.NowStatus == Status.INVALID)
                {
                    break;
                }
                if (Child.NowStatus == Status.RUNNING)
                {
                    return Status.RUNNING;
                }
                if (Child.NowStatus == Status.FAILURE)
                {
                    return Status.FAILURE;
                }
                _count++;
                // Compared with ==, so a limit of 0 or less is never reached by counting.
                if (_count == _limit)
                {
                    return Status.SUSCCESS;
                }
                // Reset before looping, so a child that succeeds at once runs again in the same
                // Update; with a limit of 3, the third success returns SUCCESS.
                Child.Reset();
            }

            return Status.INVALID;
        }
    }
}
