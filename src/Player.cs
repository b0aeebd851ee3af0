/*
 * Holds the state the AI nodes act on: the current target, the task giver and the distance that
 * counts as arrival. Taking a task points the target at one of two NPCs, sets the arrival distance
 * and reactivates every enemy under TrEnemys. GetNearestEnemy retargets to the closest active
 * enemy, Attack deactivates it, and FinishTask points back at the stored task giver.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    public Transform TrEnemys;
    public Transform TrNpc1;
    public Transform TrNpc2;

    public Transform TrTarget;

    public Transform TrCurTaskNpc;

    public float LimitDistance;

    private void Start()
    {
        for (int i = 0; i < TrEnemys.childCount; i++)
        {
            enemys.Add(TrEnemys.GetChild(i));
        }
    }

    public void Move()
    {
        var dir = TrTarget.position - transform.position;
        // Moves at 10 units per second toward TrTarget; at a deltaTime of 0.02 that is 0.2 units
        // per frame.
        transform.Translate(dir.normalized * 1f * Time.deltaTime * 10, Space.World);
    }

    public bool IsInAttackRange()
    {
        var distance = Vector3.Distance(transform.position, TrTarget.position);
        // Strictly less: with LimitDistance 1.5, a distance of exactly 1.5 is not in range.
        return distance < LimitDistance;
    }

    public void Attack()
    {
        XXEngine.Log.Info("Ai 攻击怪物结束...");
        // A deactivated enemy is skipped by GetNearestEnemy, so the next search moves on to
        // another.
        TrTarget.gameObject.SetActive(false);
    }

    private List<Transform> enemys = new List<Transform>();

    public Transform GetNearestEnemy()
    {
        Transform nearest = null;
        float nearestDis = 9999999;
        for (int i = 0; i < TrEnemys.childCount; i++)
        {
            var enemy = TrEnemys.GetChild(i);
            if (!enemy.gameObject.activeInHierarchy)
            {
                continue;
            }

            var dis = Vector3.Distance(enemy.position, transform.position);
            if (dis < nearestDis)
            {
                nearestDis = dis;
                nearest = enemy;
            }
        }
        TrTarget = nearest;
        return nearest;
    }

    public void GetTask1()
    {
        TrTarget = TrNpc1;
        TrCurTaskNpc = TrNpc1;
        LimitDistance = 1.5f;
        ShowAllEnemies();
    }
    public void GetTask2()
    {
        TrTarget = TrNpc2;
        TrCurTaskNpc = TrNpc2;
        LimitDistance = 1.5f;
        XXEngine.Log.Info("接取任务..." + (TrCurTaskNpc));
        ShowAllEnemies();
    }
    public void FinishTask()
    {
        TrTarget = TrCurTaskNpc;
    }

    private void ShowAllEnemies()
    {
        for (int i = 0; i < TrEnemys.childCount; i++)
        {
            var tf = TrEnemys.GetChild(i);
            tf.gameObject.SetActive(true);
        }
    }
}
