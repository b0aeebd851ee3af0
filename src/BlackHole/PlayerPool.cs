using System.Collections.Generic;
using System.Linq;

namespace BlackHole
{
    /// <summary>
    /// The holes of the running round (registered by SceneMgr when the round starts).
    /// </summary>
    public static class PlayerPool
    {
        /// <summary>The player's own hole.</summary>
        public static Player Player;

        private static List<BasePlayer> _players = new List<BasePlayer>();

        public static void AddPlayer(BasePlayer player)
        {
            if (!_players.Contains(player))
            {
                _players.Add(player);
            }
            if (player is Player)
            {
                Player = (Player)player;
            }
        }

        public static void RemovePlayer(BasePlayer player)
        {
            _players.Remove(player);
            if (ReferenceEquals(Player, player))
            {
                Player = null;
            }
        }

        /// <summary>
        /// Every registered hole, inactive ones included (destroyed ones are dropped).
        /// </summary>
        public static List<BasePlayer> GetAllPlayers()
        {
            _players.RemoveAll(p => p == null);
            return new List<BasePlayer>(_players);
        }

        public static void Clear()
        {
            _players.Clear();
            Player = null;
        }

        /// <summary>
        /// The holes in the game (a hole removed for good in mode 2 is inactive and left out), best
        /// score first; equal scores keep the order of registration.
        /// </summary>
        public static List<BasePlayer> GetPlayers()
        {
            return GetAllPlayers().Where(p => p.gameObject.activeSelf).OrderByDescending(p => p.Score).ToList();
        }

        public static bool IsPlayer(BasePlayer player)
        {
            return player != null && player == Player;
        }

        /// <summary>
        /// The hole on that layer, or null.
        /// </summary>
        public static BasePlayer GetPlayer(int layer)
        {
            return GetAllPlayers().FirstOrDefault(p => p.gameObject.layer == layer);
        }

        /// <summary>
        /// The holes still alive, the player's own included.
        /// </summary>
        public static int GetOtherPlayerCount()
        {
            return GetPlayers().Count(p => !p.IsDead);
        }

        /// <summary>
        /// The player's rank from 1: by score, or behind every hole still alive once the player is out.
        /// </summary>
        public static int GetPlayerRank()
        {
            if (Player == null || Player.IsDead || !Player.gameObject.activeSelf)
            {
                return GetPlayers().Count(p => p != Player && !p.IsDead) + 1;
            }
            return GetPlayers().IndexOf(Player) + 1;
        }
    }
}
