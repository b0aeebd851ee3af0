using BlackHole;
using UnityEngine;

/// <summary>
/// A dinosaur of the Jurassic map: once eaten it comes back where it stood, like the ships.
/// </summary>
public class DinosaurTrigger : MonoBehaviour
{
    /// <summary>Seconds until an eaten dinosaur is back.</summary>
    private const float RespawnTime = 2f;

    /// <summary>
    /// Called by its BaseBuilding once eaten: brings it back after RespawnTime.
    /// </summary>
    public void ReStart()
    {
        Invoke("DelayStart", RespawnTime);
    }

    /// <summary>
    /// Back at the pose its BaseBuilding took at the start, standing (kinematic) and not eaten.
    /// </summary>
    void DelayStart()
    {
        BaseBuilding building = GetComponent<BaseBuilding>();
        transform.localPosition = building.StartPosition;
        transform.localEulerAngles = building.StartEulerAngles;
        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
        }
        building.IsEated = false;
        gameObject.SetActive(true);
    }
}
