/*
 * Event data for a citizen's death: type, killer, location, reward and crime score.
 */
using UnityEngine;

public class EvntCitizenDead : GameEvent
{
    public Common.ECitizenType Type;
    public int SubTypeID;
    public int Identifier;
    public GameObject Killer;
    public Vector3 Location;
    public int Reward;
	public int CrimeScore;
}
