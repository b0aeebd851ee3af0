/*
 * Passes the GameObject of any collider entering this trigger to TriggerAction. With no listener,
 * entries are ignored, and stay and exit do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace XXEngine.Character
{
    public class RoleTrigger : MonoBehaviour
    {
        public UnityAction<GameObject> TriggerAction;

        //进入触发器执行
        protected void OnTriggerEnter(Collider col)
        {
            if (TriggerAction != null)
                TriggerAction.Invoke(col.gameObject);
        }
        //停留在触发器
        protected void OnTriggerStay(Collider col)
        {

        }
        //离开触发器执行
        protected void OnTriggerExit(Collider col)
        {

        }
    }
}
