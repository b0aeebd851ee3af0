using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car of the map: drives its way points in a loop and stops once it falls into a hole. Cars do not
/// come back in survival mode (BaseBuilding).
/// </summary>
public class CarActor : MonoBehaviour
{
    public float speed = 6f;
    /// <summary>World points driven in a loop; a car with none stays parked.</summary>
    public List<Vector3> wayList = new List<Vector3>();

    private Rigidbody _body;
    private int _wayIndex;

    void Awake()
    {
        _body = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (wayList.Count == 0 || _body == null || !_body.isKinematic)
        {
            return;
        }
        _wayIndex %= wayList.Count;
        Vector3 dir = wayList[_wayIndex] - transform.position;
        dir.y = 0;
        float step = speed * Time.deltaTime;
        if (Vector3.Distance(wayList[_wayIndex], new Vector3(transform.position.x, wayList[_wayIndex].y, transform.position.z)) <= step)
        {
            _wayIndex = (_wayIndex + 1) % wayList.Count;
            return;
        }
        _body.MovePosition(transform.position + dir.normalized * step);
        transform.rotation = Quaternion.LookRotation(dir.normalized);
    }
}
