/*
 * Singleton that collects every ShipTrigger under it at Awake. On request it restarts the ones
 * whose object name matches, logging each request at error level.
 */
using UnityEngine;
using SoulEngine;

public class ShipAIManager : UnitySingleton<ShipAIManager>
{
    ShipTrigger[] pathManagers;

    protected override void Awake()
    {
        pathManagers = GetComponentsInChildren<ShipTrigger>();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every ship with exactly this name restarts; a name that matches none does nothing.
    /// </summary>
    public void ReStart(string name)
    {
        Debug.LogError("ReStart ==== " + name);

        if (pathManagers.Length > 0)
        {
            for (int i = 0; i < pathManagers.Length; i++)
            {
                if (pathManagers[i].name == name)
                {
                    pathManagers[i].ReStart();
                }
            }
        }
    }
}
