/*
 * Drives a health bar fill image and a "current/max" label from game events. Awake finds the "Bar"
 * and "Text" children. Start subscribes to vehicle selection and health updates, and OnDestroy
 * unsubscribes. Selecting a vehicle sets only the label to full health, while health updates
 * refresh both the bar and the label.
 */
using UnityEngine;
using System.Text;

public class HealthBarController : MonoBehaviour
{
	private UnityEngine.UI.Image _bar;
	private TMPro.TextMeshProUGUI _txtHP;
	/// <summary>
	/// Private builder reused for every label update.
	/// </summary>
	private StringBuilder _sb;

	//-------------------------------------

	private void Awake()
	{
		Transform tfmBar = transform.FindChild("Bar");
		if(tfmBar != null)
		{
			_bar = tfmBar.GetComponent<UnityEngine.UI.Image>();
		}

		Transform tfmHp = transform.FindChild("Text");
		if(tfmHp != null)
		{
			_txtHP = tfmHp.GetComponent<TMPro.TextMeshProUGUI>();
		}

		_sb = new StringBuilder();
	}

	// Use this for initialization
	private void Start ()
	{
		EventManager.Instance.AddListener<EvntGameSelectVehicle>(OnEvent);
		EventManager.Instance.AddListener<EvntPlayerUpdateHealth>(OnEvent);
	}

	private void OnDestroy()
	{
		// The event manager may already be gone when this object is destroyed at shutdown.
		if(EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<EvntGameSelectVehicle>(OnEvent);
			EventManager.Instance.RemoveListener<EvntPlayerUpdateHealth>(OnEvent);
		}
	}

	//-------------------------------------

	private void UpdateText(int current, int max)
	{
		if(_sb == null) return;

		if(_txtHP == null) return;

		_sb.Length = 0;
		_sb.AppendFormat("{0}/{1}", current, max);

		_txtHP.SetText(_sb.ToString());
	}

	private void UpdateBar(int current, int max)
	{
		if(_bar == null) return;

		// Fill is the clamped fraction, e.g. 30/120 gives 0.25.
		float ratio = Mathf.Clamp01( (float)current/(float)max );

		_bar.fillAmount = ratio;
	}

	//-------------------------------------
	#region Event Handler

	private void OnEvent(EvntGameSelectVehicle e)
	{
		VehicleController vc = e.Vehicle.GetComponent<VehicleController>();
		if(vc == null) return;

		// Only the text is set here. The bar keeps its fill until the first health event arrives.
		UpdateText(vc.MaxHealth, vc.MaxHealth);
	}

	private void OnEvent(EvntPlayerUpdateHealth e)
	{
		// Clamping keeps the shown value within 0 to Max, e.g. −5 is shown as 0.
		int hp = Mathf.Clamp(e.Health, 0, e.Max);
		UpdateBar(hp, e.Max);
		UpdateText(hp, e.Max);
	}

	#endregion
}
