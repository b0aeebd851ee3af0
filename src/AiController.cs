/*
 * Drives a Player with a behaviour tree that picks one of two tasks at random, walks to the task
 * giver, clears enemies, then returns to hand in the task. Start fetches the Player on the same
 * object and builds the first tree, and Update ticks the builder every frame. SetAction is also
 * given to the builder as its termination callback, so each time that callback fires a fresh task
 * and a new root replace the old tree. Every node built here gets this controller and reaches
 * Player through it.
 */
using System;
using XXEngine;
using XXEngine.AI;
using UnityEngine;

public class AiController : MonoBehaviour, IController
{
    /// <summary>
    /// 行为树生成器
    /// </summary>
    private BehaviorTreeBuilder _treeBuilder;

    public Player Player;

    private void Start()
    {
        Player = gameObject.GetComponent<Player>();
        _treeBuilder = new BehaviorTreeBuilder();
        _treeBuilder.TerminatedCallback = SetAction;
        SetAction();
    }

    // Update is called once per frame
    private void Update()
    {
        _treeBuilder.Tick();
    }

    private void SetAction()
    {
        Log.Warning(" --- 接取任务AI --- ");
        // Integer Random.Range excludes the upper bound, so type is 0 or 1 and each task has an
        // even chance.
        var type = UnityEngine.Random.Range(0, 2);
        if (type <= 0)
        {
            Player.GetTask1();
        }
        else
        {
            Player.GetTask2();
        }
        var childNode = new Sequence();
        _treeBuilder.SetRoot(childNode);
        childNode.AddChild(ReceiveTask());
        // Repeat needs three successes of the attack subtree before the sequence moves on to
        // FinishTask.
        childNode.AddChild(new Repeat(AttackAi(), 3));
        childNode.AddChild(FinishTask());
    }

    public Behavior AttackAi()
    {
        ActiveSelector selector = new ActiveSelector();
        var sequence = new Sequence();
        sequence.AddChild(new SearchEnemyAction(this));
        sequence.AddChild(new CndRoleInRange(this));
        sequence.AddChild(new AttackAction(this));
        selector.AddChild(sequence);
        selector.AddChild(new MoveAction(this));
        return selector;
    }


    public Behavior ReceiveTask()
    {
        ActiveSelector selector = new ActiveSelector();
        var sequence = new Sequence();
        sequence.AddChild(new CndRoleInRange(this));
        sequence.AddChild(new TaskAction(this));
        selector.AddChild(sequence);
        selector.AddChild(new MoveAction(this));
        return selector;
    }

    public Behavior FinishTask()
    {
        ActiveSelector selector = new ActiveSelector();
        var sequence = new Sequence();
        sequence.AddChild(new FinishTaskAction(this));
        sequence.AddChild(new CndRoleInRange(this));
        sequence.AddChild(new TaskAction(this));
        selector.AddChild(sequence);
        selector.AddChild(new MoveAction(this));
        return selector;
    }
}
