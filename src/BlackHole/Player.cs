using HedgehogTeam.EasyTouch;
using SoulEngine;
using UnityEngine;

namespace BlackHole
{
    /// <summary>
    /// The player's own hole: it moves by the joystick while the round runs and tells the HUD when it
    /// grows a level ("HoleUp") and when it is eaten ("IsDead", with the eater).
    /// </summary>
    public class Player : BasePlayer
    {
        protected override void Update()
        {
            if (IsGameStart && !IsDead && !CommonData.IsPause && !CommonData.GameOver)
            {
                Vector2 axis = Joystick.Axis;
                transform.position += new Vector3(axis.x, 0, axis.y) * (MoveSpeed * Time.deltaTime);
            }
            base.Update();
        }

        protected override void UpLevel()
        {
            base.UpLevel();
            EventControl.Dispatch<int>(this, "HoleUp", HoleLevel);
        }

        public override void IsKilled(BasePlayer player)
        {
            base.IsKilled(player);
            CommonData.DeadCount++;
            EventControl.Dispatch<BasePlayer>(this, "IsDead", player);
        }

        /// <summary>
        /// Comes back where it was eaten; when its eater still stands there (the revive offer of mode 2
        /// pauses every hole), just outside the eater's reach, or it would be eaten again at once.
        /// </summary>
        public override void Resurrection()
        {
            base.Resurrection();
            if (AttackPlayer == null)
            {
                return;
            }
            Vector3 away = transform.position - AttackPlayer.transform.position;
            away.y = 0;
            if (away.magnitude < System.Math.Abs(AttackPlayer.HoleRadius - HoleRadius) / 2.0f)
            {
                transform.position = AttackPlayer.transform.position + (away == Vector3.zero ? Vector3.forward : away.normalized) * AttackPlayer.HoleRadius;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PlayerPool.RemovePlayer(this);
        }
    }
}
