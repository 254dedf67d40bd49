/*
 * Pooled particle effect whose lifespan is set each time it is taken from the pool. The lifespan
 * comes from the particle system's duration or from Duration, or is left unset for Manual, and is
 * passed to the base class's AssignLifespan.
 */
using UnityEngine;

public class ParticleController : ObjectPoolEntry
{
	public enum EDestroyType
	{
		Manual,
		OnEndPlay,
		FixedDuration,
	}

    [HideInInspector]
	public	EDestroyType	DestroyType;

    [HideInInspector]
	public	float			Duration;


	private ParticleSystem _ps;

	protected override void Awake ()
	{
        base.Awake();
		FindParticleSystem();
	}

	public override void OnUsed(Transform parent)
	{	
		base.OnUsed(parent);

		switch( DestroyType )
		{
			case EDestroyType.OnEndPlay:
				if( _ps != null )
				{
					AssignLifespan(_ps.duration);
				}
				break;

			case EDestroyType.FixedDuration:
				AssignLifespan(Duration);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Checks this object first, then its children.
	/// </summary>
	private void FindParticleSystem()
	{
		_ps = GetComponent<ParticleSystem>();
		if (_ps == null)
		{
			_ps = GetComponentInChildren<ParticleSystem>();
		}
	}
}
