using BlackHole;
using UnityEngine;

/// <summary>
/// A dinosaur of the Jurassic map: once eaten it comes back where it stood, like the ships.
/// </summary>
public class DinosaurTrigger : MonoBehaviour
{
    /// <summary>Seconds until an eaten dinosaur is back.</summary>
    public float RespawnTime = 2f;
    public bool isDead;

    private Vector3 _orgPos;
    private Vector3 _orgEuler;

    void Awake()
    {
        _orgPos = transform.localPosition;
        _orgEuler = transform.localEulerAngles;
        isDead = false;
    }

    /// <summary>
    /// Marks it dead now and brings it back after RespawnTime.
    /// </summary>
    public void ReStart()
    {
        isDead = true;
        Invoke("DelayStart", RespawnTime);
    }

    void DelayStart()
    {
        isDead = false;
        transform.localPosition = _orgPos;
        transform.localEulerAngles = _orgEuler;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
        }
        BaseBuilding building = GetComponent<BaseBuilding>();
        if (building != null)
        {
            building.IsEated = false;
        }
        gameObject.SetActive(true);
    }
}
