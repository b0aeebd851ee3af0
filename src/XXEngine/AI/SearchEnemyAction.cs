/*
 * Asks the player for the nearest active enemy, which also becomes the player's target. Succeeds
 * if one exists and fails when none are active, all within one tick.
 */
using System;
using XXEngine.Dispatchers;
using XXEngine.AI;
using UnityEngine;

namespace XXEngine.AI
{
    public class SearchEnemyAction : Action
    {
        private Transform tr;
        public SearchEnemyAction(IController controller)
        {
            Controller = controller;
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            
        }
        public override Status Update()
        {
            tr = ((AiController) Controller).Player.GetNearestEnemy();
            return tr != null ? Status.SUSCCESS : Status.FAILURE;
        }

        public override void OnTerminate(Status status)
        {
            base.OnTerminate(status);
        }
    }
}
