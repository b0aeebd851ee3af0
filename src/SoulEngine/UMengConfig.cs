/*
 * Holds string constants used as event IDs, each equal to its own name, for code that reports
 * those events.
 */
namespace SoulEngine
{
    /// <summary>
    /// 友盟统计事件 ID，值与名字相同（别处也直接写字面量）。
    /// </summary>
    public class UMengConfig
    {
        public const string success_unlockmode = "success_unlockmode";
        public const string tap_freeskin = "tap_freeskin";
        public const string powerup_tap = "powerup_tap";
        public const string play_classic = "play_classic";
        public const string play_champion = "play_champion";
        public const string play_single = "play_single";
    }
}
