/*
 * Loads eight named CSV tables into static dictionaries keyed by each row's first column. Load
 * calls Read once per table, and Read wraps every key and cell array from CSVHelper.Read in a
 * ConfigRow. Until Load runs, every table is an empty dictionary, so a lookup by key finds
 * nothing.
 */
using System.Collections.Generic;
using XXEngine;

namespace BlackHole
{
    /// <summary>
    /// The game's tables, read from Resources/Config/&lt;Name&gt;.csv; rows are keyed by their first column,
    /// which stays in the row as column 0.
    /// </summary>
    public static class ConfigMgr
    {
        /// <summary>
        /// Load replaces each of these fields rather than filling it in place, so a reference kept
        /// from before a reload still points at the old table.
        /// </summary>
        public static Dictionary<string, ConfigRow> ScoreConfig = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> SkinConfig = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> HoleLevelConfig = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> ScenesConfig = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> UserLevelConfig = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> ClassicReward = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> SurvivalReward = new Dictionary<string, ConfigRow>();
        public static Dictionary<string, ConfigRow> PersonReward = new Dictionary<string, ConfigRow>();

        public static void Load()
        {
            ScoreConfig = Read("ScoreConfig");
            SkinConfig = Read("SkinConfig");
            HoleLevelConfig = Read("HoleLevelConfig");
            ScenesConfig = Read("ScenesConfig");
            UserLevelConfig = Read("UserLevelConfig");
            ClassicReward = Read("ClassicReward");
            SurvivalReward = Read("SurvivalReward");
            PersonReward = Read("PersonReward");
        }

        private static Dictionary<string, ConfigRow> Read(string name)
        {
            var table = new Dictionary<string, ConfigRow>();
            foreach (var item in CSVHelper.Read("Config/" + name))
            {
                // Indexer assignment, not Add: a key repeated in the file keeps its last row
                // instead of throwing.
                table[item.Key] = new ConfigRow(item.Key, item.Value);
            }
            return table;
        }
    }
}
