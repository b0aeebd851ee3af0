using UnityEngine;

/// <summary>
/// Marks a car of the map: an eaten car does not come back in survival mode (BaseBuilding).
/// </summary>
public class CarActor : MonoBehaviour
{
}
