/*
 * Base component declaring virtual Fire and AddPowerup hooks with empty bodies, plus an
 * overridable Shots count.
 */
using UnityEngine;

public abstract class AbstractPunchPowerup : MonoBehaviour {

    public virtual int Shots { get; set; }

    public virtual void Fire(float direction) { }
    public virtual void AddPowerup(ResourceData rData) { }
    public virtual void AddPowerup(int maxShots, bool inVehicle) { }
}
