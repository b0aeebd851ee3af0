/*
 * Empty marker interface; nodes cast it to AiController to reach Player.
 */
using UnityEngine;

namespace XXEngine.AI
{
    public interface IController
    {

    }
}
