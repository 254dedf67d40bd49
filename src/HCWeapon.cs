using UnityEngine;

/// <summary>
/// A hostile citizen's weapon: while the player is in range and it is reloaded, a shot damages the player.
/// </summary>
public class HCWeapon : MonoBehaviour
{
    public int Damage = 10;
    public float Range = 15.0f;
    public float Interval = 1.0f;

    private float _lastFire = -1000.0f;

    public bool CanAttack()
    {
        return Time.time - this._lastFire >= this.Interval &&
            (GameManager.Instance.GetVehiclePosition() - this.transform.position).sqrMagnitude <= this.Range * this.Range;
    }

    public void Fire()
    {
        if (!this.CanAttack())
            return;

        this._lastFire = Time.time;
        EvntHCAttackDamage e = EventManager.Instance.GetEvent<EvntHCAttackDamage>();
        e.HostileCitizen = this.GetComponentInParent<HostileCitizen>().gameObject;
        e.Damage = this.Damage;
        e.UseForce = false;
        EventManager.Instance.QueueEvent(e);
    }
}
