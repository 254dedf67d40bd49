/*
 * Times each object since its last hit: UpdateVictims ages every entry by the frame time and drops
 * those older than MaintenanceDuration, while AddVictim restarts an object's time at zero.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Objects recently hit, each kept for MaintenanceDuration seconds so it isn't hit again meanwhile.
/// </summary>
public class VictimController
{
    public float MaintenanceDuration { get; set; }

    private Dictionary<GameObject, float> _victims = new Dictionary<GameObject, float>();

    public void UpdateVictims()
    {
        // The keys are copied first because the loop changes and removes entries of the
        // dictionary.
        foreach (GameObject victim in new List<GameObject>(this._victims.Keys))
        {
            this._victims[victim] += Time.deltaTime;
            if (this._victims[victim] > this.MaintenanceDuration)
                this._victims.Remove(victim);
        }
    }

    public bool IsExistVictim(GameObject go)
    {
        return this._victims.ContainsKey(go);
    }

    public void AddVictim(GameObject go)
    {
        this._victims[go] = 0.0f;
    }

    public void Clear()
    {
        this._victims.Clear();
    }
}
