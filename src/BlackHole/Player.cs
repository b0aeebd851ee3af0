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

        protected override void OnDestroy()
        {
            base.OnDestroy();
            PlayerPool.RemovePlayer(this);
        }
    }
}
