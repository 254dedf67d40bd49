/*
 * The on-screen basic weapon button. A press queues a basic weapon input event unless the weapon
 * is already active. Activate and deactivate events from the game set that flag and fire the
 * matching animator triggers. Selecting a vehicle changes the icon to that vehicle's skill icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BasicWeaponButton : MonoBehaviour, IPointerDownHandler
{
	private Image           _icon;
	private Animator        _animator;
	private bool            _activated;

	private void Awake()
	{
		// Children are found by path. A missing child leaves its field null, and the handlers then
		// skip the animator or icon work.
		Transform t = transform.FindChild("Button");
		if (t != null)
		{
			_animator = t.GetComponent<Animator>();
		}

		t = transform.FindChild("Button/Icon");
		if (t != null)
		{
			_icon = t.GetComponent<Image>();
		}
	}

    // Use this for initialization
    void Start()
    {
		_activated = false;
		EventManager.Instance.AddListener<EvntGameSelectVehicle>(OnEvent);
		EventManager.Instance.AddListener<EvntPlayerActivateBasicWeapon>(OnEvent);
		EventManager.Instance.AddListener<EvntPlayerDeactivateBasicWeapon>(OnEvent);
	}

	void OnDestroy()
	{
		// The event manager may already be gone when this object is destroyed at shutdown.
		if (EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<EvntGameSelectVehicle>(OnEvent);
			EventManager.Instance.RemoveListener<EvntPlayerActivateBasicWeapon>(OnEvent);
			EventManager.Instance.RemoveListener<EvntPlayerDeactivateBasicWeapon>(OnEvent);
		}
	}
	
    // Update is called once per frame
    void Update()
    {
	}

	#region Implementation of IPointerDownHandler
	public void OnPointerDown(PointerEventData eventData)
	{
		// A failed activation leaves the flag false, so the next press tries again. Presses while
		// the weapon is active are ignored.
		if (!_activated)
		{
			ActivateWeapon();
		}
	}
	#endregion 

	private void ActivateWeapon()
	{
		// If GetEvent returns null, nothing is queued for this press.
		EvntInputBasciWeapon e = EventManager.Instance.GetEvent<EvntInputBasciWeapon>();
		if (e != null)
		{
			EventManager.Instance.QueueEvent(e);
		}
	}

	private void OnEvent(EvntGameSelectVehicle e)
	{
		if (e.Vehicle == null)
		{
			return;
		}

		if (_icon == null)
		{
			return;
		}

		PlayerVehicleController vc = e.Vehicle.GetComponent<PlayerVehicleController>();
		if (vc == null)
		{
			return;
		}

		int skill_icon_index = vc.VehicleData.skill_icon_index;
		_icon.sprite = ResourceManager.Instance.GetVehicleSkillIcon(skill_icon_index);
	}

	private void OnEvent(EvntPlayerActivateBasicWeapon e)
	{
		_activated = e.Success;

		if (_animator != null)
		{
			if (e.Success)
			{
				_animator.SetTrigger("Success Activate");
			}
			else
			{
				_animator.SetTrigger("Failure Activate");
			}
		}
	}

	private void OnEvent(EvntPlayerDeactivateBasicWeapon e)
	{
		_activated = false;

		if (_animator != null)
		{
			_animator.SetTrigger("Deactivate");
		}
	}
}
