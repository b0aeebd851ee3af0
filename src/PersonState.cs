/*
 * Animation and movement states for a person, built on PersonBaseState, which supplies
 * personActor, transform and rigidbody. Idle only crossfades to its clip. Run and Walk each keep
 * their own index into personActor.wayList. Each update they steer the rigidbody toward that
 * waypoint on the flat plane and turn toward it, moving to the next point when close and wrapping
 * to the first after the last. Run moves at three times the actor's speed and switches within 0.5
 * units; Walk uses the speed as it is and needs 0.1.
 */
using UnityEngine;

public class PersonIdleState : PersonBaseState
{
    public PersonIdleState() : base()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        personActor.CrossFade("Idle", 0.2f);
    }
}

public class PersonRunState : PersonBaseState
{
    int wayIndex = 0;

    public PersonRunState() : base()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        personActor.CrossFade("Run", 0.2f);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        var target = GetMovePos();
        var dir = target - transform.position;
        // Flattening the direction keeps the person from climbing or sinking toward the waypoint's
        // height.
        dir.y = 0;
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * personActor.speed * 3);
        // The blend factor is deltaTime × 20, so at 60 fps each frame turns about a third of the
        // remaining angle.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);

        if (Vector3.Distance(transform.position, target) < 0.5f)
        {
            MoveNext();
        }
    }

    /// <summary>
    /// Out-of-range indices, for example after wayList shrinks, fall back to the first waypoint.
    /// </summary>
    Vector3 GetMovePos()
    {
        if (wayIndex < 0)
        {
            wayIndex = 0;
        }

        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }

        return personActor.wayList[wayIndex];
    }

    /// <summary>
    /// With 4 waypoints, index 3 advances to 4 and wraps to 0, so the route loops.
    /// </summary>
    void MoveNext()
    {
        wayIndex++;

        if (wayIndex < 0)
        {
            wayIndex = 0;
        }

        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }
    }
}


public class PersonWalkState : PersonBaseState
{
    int wayIndex = 0;

    public PersonWalkState() : base()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        personActor.CrossFade("Walk", 0.2f);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        var target = GetMovePos();
        var dir = target - transform.position;
        dir.y = 0;
        // Walk moves at the actor's plain speed, a third of Run's pace.
        rigidbody.MovePosition(transform.position + dir.normalized * Time.deltaTime * personActor.speed);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(dir.normalized), Time.deltaTime * 20);

        if (Vector3.Distance(transform.position, target) < 0.1f)
        {
            MoveNext();
        }
    }

    Vector3 GetMovePos()
    {
        if (wayIndex < 0)
        {
            wayIndex = 0;
        }

        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }

        return personActor.wayList[wayIndex];
    }

    /// <summary>
    /// Same looping advance as Run, kept as a separate index for this state.
    /// </summary>
    void MoveNext()
    {
        wayIndex++;

        if (wayIndex < 0)
        {
            wayIndex = 0;
        }

        if (wayIndex > personActor.wayList.Count - 1)
        {
            wayIndex = 0;
        }
    }
}
