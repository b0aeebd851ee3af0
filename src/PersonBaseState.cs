using UnityEngine;

/// <summary>
/// A state of a walking person (PersonActor runs one at a time): entered once, updated every physics
/// frame.
/// </summary>
public class PersonBaseState
{
    protected PersonActor personActor;
    protected Transform transform;
    protected Rigidbody rigidbody;

    public PersonBaseState()
    {
    }

    /// <summary>
    /// Ties the state to its person.
    /// </summary>
    public void Init(PersonActor actor)
    {
        personActor = actor;
        transform = actor.transform;
        rigidbody = actor.GetComponent<Rigidbody>();
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }
}
