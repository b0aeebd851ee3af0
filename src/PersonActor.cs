using System.Collections.Generic;
using BlackHole;
using UnityEngine;

/// <summary>
/// A person of the map: walks its way points in a loop with short rests, runs along them when a hole
/// comes near and stops once it falls into one.
/// </summary>
public class PersonActor : MonoBehaviour
{
    public float speed = 1.5f;
    /// <summary>World points walked in a loop; with fewer than two the person stands.</summary>
    public List<Vector3> wayList = new List<Vector3>();
    private const float WalkTime = 8f;
    private const float IdleTime = 2f;
    /// <summary>A hole closer than its radius times this makes the person run.</summary>
    private const float FearDistance = 3f;

    private Animator _animator;
    private Rigidbody _body;
    private PersonBaseState _state;
    private readonly PersonIdleState _idle = new PersonIdleState();
    private readonly PersonWalkState _walk = new PersonWalkState();
    private readonly PersonRunState _run = new PersonRunState();
    private float _stateTime;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        _body = GetComponent<Rigidbody>();
        if (wayList.Count == 0)
        {
            wayList.Add(transform.position);
        }
        _idle.Init(this);
        _walk.Init(this);
        _run.Init(this);
    }

    void OnEnable()
    {
        ChangeState(wayList.Count > 1 ? (PersonBaseState)_walk : _idle);
    }

    void Update()
    {
        _stateTime += Time.deltaTime;
        PersonBaseState next = _state;
        // With no route to follow the person just stands.
        if (wayList.Count < 2)
        {
            next = _idle;
        }
        else if (NearHole())
        {
            next = _run;
        }
        else if (_state == _run || (_state == _walk && _stateTime >= WalkTime))
        {
            next = _idle;
        }
        else if (_state == _idle && _stateTime >= IdleTime)
        {
            next = _walk;
        }
        ChangeState(next);
    }

    void FixedUpdate()
    {
        // Falling into a hole: the hole's pull takes over.
        if (_state == null || (_body != null && !_body.isKinematic))
        {
            return;
        }
        _state.OnUpdate();
    }

    private bool NearHole()
    {
        foreach (BasePlayer hole in PlayerPool.GetAllPlayers())
        {
            if (!hole.IsDead && hole.gameObject.activeInHierarchy && Vector3.Distance(hole.transform.position, transform.position) < hole.HoleRadius * FearDistance)
            {
                return true;
            }
        }
        return false;
    }

    private void ChangeState(PersonBaseState state)
    {
        if (state == _state)
        {
            return;
        }
        _state = state;
        _stateTime = 0;
        _state.OnEnter();
    }

    /// <summary>
    /// Plays the animation state (the fade is left to the animator).
    /// </summary>
    public void CrossFade(string state, float fade)
    {
        if (_animator != null)
        {
            _animator.Play(state);
        }
    }
}
