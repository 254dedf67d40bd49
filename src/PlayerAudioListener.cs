/*
 * Moves the audio listener with the player's vehicle by retargeting the TransformFollower on this
 * object. Selecting a vehicle makes it the follow target, and the scene-transition phase of
 * returning to the lobby clears the target. Both handlers do nothing unless Awake found both the
 * AudioListener and the follower.
 */
using UnityEngine;

public class PlayerAudioListener : MonoBehaviour 
{
    private AudioListener   _listener;
    private TransformFollower _follower;

    private void Awake()
    {
        _listener   = GetComponent<AudioListener>();
        _follower   = GetComponent<TransformFollower>();
    }

    private void Start()
	{
		// Registered in Start, so EventManager.Instance must exist by then. OnDestroy removes
		// these listeners.
		EventManager.Instance.AddListener<EvntGameReturnToLobbyProcess>(OnEvent);
        EventManager.Instance.AddListener<EvntGameSelectVehicle>(OnEvent);
	}

    private void OnDestroy()
    {
        // Skips removal when the manager no longer exists.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RemoveListener<EvntGameReturnToLobbyProcess>(OnEvent);
            EventManager.Instance.RemoveListener<EvntGameSelectVehicle>(OnEvent);
        }
    }

    private void OnEvent(EvntGameReturnToLobbyProcess e)
    {
        if (_listener == null)
            return;

        if (_follower == null)
            return;

        // Other phases leave the current target in place.
        if (e.Phase == EvntGameReturnToLobbyProcess.PhaseType.SceneTransition)
        {
            _follower.Target = null;
        }
    }

    private void OnEvent(EvntGameSelectVehicle e)
    {
        if (_listener == null)
            return;

        if (_follower == null)
            return;

        if (e.Vehicle == null)
            return;

        _follower.Target = e.Vehicle.transform;
    }
}
