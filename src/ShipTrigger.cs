/*
 * Moves a ship along its DOTweenPath and keeps it upright while it moves. StartAI and StopAI play
 * and pause the path. ReStart, called by BaseBuilding when the ship is eaten, marks it dead, and
 * after 2 seconds DelayStart reactivates it and replays the path from its start. While the ship is
 * moving and alive, Update removes any x or z tilt so only yaw remains.
 */
using DG.Tweening;
using UnityEngine;

public class ShipTrigger : MonoBehaviour
{
    DOTweenPath path;

    Vector3 orgPos;

    public bool isMoving;
    public bool isDead;
    void Awake()
    {
        path = GetComponent<DOTweenPath>();
        orgPos = transform.localPosition;
        isMoving = false;
        isDead = false;
    }

    void Update()
    {
        if (isMoving && !isDead)
        {
            if (transform.localEulerAngles.x != 0 || transform.localEulerAngles.z != 0)
            {
                // Physics or the path can tilt the ship; only the y rotation is kept.
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            }
        }
    }

    public void StartAI()
    {
        isMoving = true;
        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0));
        path.DOPlay();
    }

    public void StopAI()
    {
        isMoving = false;
        path.DOPause();
    }

    public void ReStart()
    {
        // isDead pauses the upright correction until DelayStart runs.
        isDead = true;
        Invoke("DelayStart", 2.0f);
    }

    void DelayStart()
    {
        isDead = false;
        isMoving = true;
        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localEulerAngles.y, 0));
        gameObject.SetActive(true);
        path.DORestart();
    }
}
