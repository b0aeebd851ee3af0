namespace XXEngine.AI
{
    // 节点状态
    public enum Status
    {
        INVALID,
        SUSCCESS,
        FAILURE,
        RUNNING,
        // 运行中被上层打断（ActiveSelector 换了分支、Parallel 结束）
        ABORTED,
    }
}
