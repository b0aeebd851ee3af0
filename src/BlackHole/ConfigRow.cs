namespace BlackHole
{
    /// <summary>
    /// One row of a config table; column 0 is the row's key.
    /// </summary>
    public class ConfigRow
    {
        private readonly string[] _cells;

        public ConfigRow(string key, string[] others)
        {
            _cells = new string[others.Length + 1];
            _cells[0] = key;
            others.CopyTo(_cells, 1);
        }

        public string this[int col]
        {
            get { return _cells[col]; }
        }

        public static implicit operator string[](ConfigRow row)
        {
            return (string[])row._cells.Clone();
        }

        /// <summary>SkinConfig: the skin id.</summary>
        public string ID
        {
            get { return _cells[0]; }
        }

        /// <summary>ScenesConfig: the scene to load.</summary>
        public string WH_SceneName
        {
            get { return _cells[1]; }
        }

        /// <summary>ScenesConfig: the map's price.</summary>
        public string WH_ScenePrice
        {
            get { return _cells[2]; }
        }

        /// <summary>UserLevelConfig: exp needed for the next level.</summary>
        public string LT_Exp
        {
            get { return _cells[1]; }
        }

        /// <summary>UserLevelConfig: the rank badge's name.</summary>
        public string LT_Icon
        {
            get { return _cells[2]; }
        }
    }

    /// <summary>
    /// Column indices of SkinConfig.
    /// </summary>
    public enum SkinConfig
    {
        /// <summary>The skin's UI picture, a prefab under Prefabs/UiSkins/.</summary>
        ic = 7,
    }
}
