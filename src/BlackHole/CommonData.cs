namespace BlackHole
{
    /// <summary>
    /// State of the running session, not saved.
    /// </summary>
    public static class CommonData
    {
        /// <summary>1 classic, 2 survival (challenge), 3 single.</summary>
        public static int GameMode = 1;
        public static bool GameOver;
        /// <summary>The map scene that is loaded or being loaded.</summary>
        public static string SceneName = string.Empty;
        /// <summary>Set while the revive countdown is up: the holes stand still.</summary>
        public static bool IsPause;

        public static bool IsTryUsingSkin;
        /// <summary>-1 = no trial skin.</summary>
        public static int tryUsingSkinId = -1;

        public static bool freeAward;
        public static bool awardAdd;
        public static int awardAddPlayCount;
        public static bool closeAward;
        public static int closeAwardCount;
        public static bool resetAdsAward;
        public static bool coinAward;
        public static bool ClickDoubleAward;
        public static bool ResultBackToMain;
        public static bool siwangfuhuoAds;

        /// <summary>Deaths of the player's hole in the last round.</summary>
        public static int DeadCount;
        public static int closeNdResult;
        public static int NdResultPlayCount;
        public static int FourAwardCount;
        public static int PlayGameCount;
        public static int MMSCount;

        public static void SetGameMode(int mode)
        {
            GameMode = mode;
        }

        public static void SetGameOver(bool state)
        {
            GameOver = state;
        }
    }
}
