/*
 * Handles attacks, explosions and crashes for a citizen vehicle classed as peaceful. Each case
 * shows floating damage text and lowers health by a negative amount. Attacks apply only when this
 * object is the target and still alive. Explosions apply within their radius and are then passed
 * on.
 */
using UnityEngine;

public class VehicleCitizen : Citizen
{
	#region Common Overrided Functions
	public override Common.ECitizenType GetCitizenType() { return Common.ECitizenType.PeacefulCitizen; }
	protected override void OnEvent(EvntPlayerAttack e)
	{
		if(e.Target == null)
			return;

		if(!e.Target.Equals(gameObject))
			return;

		if(!_alive)
			return;

		base.OnEvent(e);
		CreateDamageText(Common.HealthType.Damage_Normal, -e.Damage);
	}
	protected override void OnEvent(EvntGameExplosion e)
	{
		if(!_alive)
			return;

		if(!MathUtility.IsInsideCircle(_transform.position, e.Position, e.Radius))
			return;

		CreateDamageText(Common.HealthType.Damage_Explosion, -e.Damage);
		ProcessHealth(-e.Damage, e.Owner);

		// After taking its own damage, the vehicle passes the explosion on through
		// SendExplosionEvent.
		SendExplosionEvent(e);
	}
	protected override void OnEvent(EvntVehicleCrash e)
	{
		int layer = e.Target.gameObject.layer;
		int layerBlock = LayerMask.NameToLayer("Block");
		int layerVehicle = LayerMask.NameToLayer("Vehicle");
		int layerPlayer = LayerMask.NameToLayer("Player");

		// Layers other than Block, Vehicle and Player leave damage at 0, so those crashes have no
		// effect.
		int damage = 0;
		if(layer == layerBlock)
		{
			damage = GameLogicUtility.CalculateBlockCrashDamage(e.Speed);
		}
		else if(layer == layerVehicle || layer == layerPlayer)
		{
			Rigidbody rigidbody1 = e.Vehicle.GetComponent<Rigidbody>();
			Rigidbody rigidbody2 = e.Target.GetComponent<Rigidbody>();
			if(rigidbody1 == null || rigidbody2 == null)
				return;

			Vector3 velocity = e.RelativeVelocity;
			damage = GameLogicUtility.CalculateVehicleCrashDamage(rigidbody1.mass, rigidbody2.mass, velocity);
			// Vehicle crash damage below 10 is dropped: 9 becomes 0, while 10 is kept.
			damage = (damage >= 10) ? damage : 0;
		}
		
		if(damage > 0)
		{
			CreateDamageText(Common.HealthType.Damage_Crash, -damage);
			ProcessHealth(-damage, e.Vehicle);
		}
	}
	#endregion
}
