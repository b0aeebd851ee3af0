using SoulEngine.UI;

namespace SoulEngine
{
    /// <summary>
    /// 界面的三个层，启动时创建并赋值：WinPanel 全屏窗口，PopPanel 加载层，TipsPanel 最上层的提示。
    /// </summary>
    public class PanelRoot
    {
        public static UiPanel WinPanel;
        public static UiPanel PopPanel;
        public static UiPanel TipsPanel;
    }
}
