/*
 * Shows a pooled "+Count" label that stays pinned above a world position, pops in with a scale
 * bounce and returns itself to the pool after three seconds. The caller sets Position and Count
 * before OnUsed runs. OnUsed resets the lifetime, places the label, writes its text and starts the
 * bounce coroutine. After that, Update counts the lifetime and LateUpdate projects Position onto
 * the 3D canvas every frame, so the label follows the world point as the camera moves.
 */
using System.Collections;
using UnityEngine;

public class GUIFloatingLike : ObjectPoolEntry
{
	/// <summary>
	/// World point the label tracks. It is read by every LateUpdate and also by OnUsed, so it must
	/// be set before OnUsed.
	/// </summary>
	[HideInInspector] public Vector3 Position;
	/// <summary>
	/// Read only in OnUsed, so a change made later is not shown until the next reuse.
	/// </summary>
	[HideInInspector] public int Count;

	private RectTransform _rttr;
	private TMPro.TextMeshProUGUI _txtCount;

	private float _timeElapsed;

	/// <summary>
	/// Canvas-local units added after projection, which lifts the label 50 units above the
	/// projected point.
	/// </summary>
	private readonly Vector2 _kOffset = new Vector2(0.0F, 50.0F);

	private readonly float _kStartScale = 0.5F;
	private readonly float _kExpandScale = 1.50F;
	private readonly float _kExpandDuration = 0.1F;

	private readonly float _kContractScale = 1.0F;
	private readonly float _kContractDuration = 0.05F;

	/// <summary>
	/// Lifetime in seconds, compared against _timeElapsed in UpdateDestructionTime.
	/// </summary>
	private readonly float _kDestructionTime = 3.0F;

	//---------------------------------------------------------------------

	protected override void Awake()
	{
		base.Awake();

		_rttr = transform as RectTransform;

		// Texts
		Transform tfmCount = transform.FindChild("Count");
		if(tfmCount != null)
		{
			_txtCount = tfmCount.GetComponent<TMPro.TextMeshProUGUI>();
		}
	}

	private void Update()
	{
		// Return to the pool once lifetime is over
		if(UpdateDestructionTime())
		{
			ObjectPoolManager.Instance.ReturnGameObject(gameObject);
		}
	}

	private void LateUpdate()
	{
		// Calculate Screen-Point for moving up calculated 2D UI
		// Viewer's position of 3D should convert to parent(Canvas-3D)'s position.
		CalculatePosition();
	}

	//---------------------------------------------------------------------

	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		// Pooled instances are reused, so the timer must restart here or a recycled label could
		// vanish at once.
		_timeElapsed = 0.0F;
		CalculatePosition();

		// Text
		System.Text.StringBuilder sb = GameManager.Instance.StringBuilder;
		if(_txtCount != null && sb != null)
		{
			sb.Length = 0;
			sb.AppendFormat("+{0}", Count);
			_txtCount.SetText(sb.ToString());
		}

		StartCoroutine(PopUpProcess());
	}

	//---------------------------------------------------------------------

	private bool UpdateDestructionTime()
	{
		_timeElapsed += Time.deltaTime;
		// The test is strictly greater than, so the label returns to the pool on the first frame
		// after 3.0 seconds have passed.
		if(_timeElapsed > _kDestructionTime) return true;

		return false;
	}

	private void CalculatePosition()
	{
		RectTransform rttrParent = UIManager.Instance.RttrCanvas3D;
		Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, Position);
		Vector2 localPosition = Vector2.zero;
		bool converted = RectTransformUtility.ScreenPointToLocalPointInRectangle(rttrParent, screenPoint, null, out localPosition);
		// When the conversion fails, the label keeps its previous local position for this frame.
		if(converted == false) return;

		// Apply Position.
		_rttr.localPosition = localPosition + _kOffset;
	}

	//---------------------------------------------------------------------

	private IEnumerator PopUpProcess()
	{
		if(_rttr == null) yield break;

		float ratio = 0.0F;
		while(ratio < 1.0F)
		{
			// Each frame ratio grows by deltaTime/0.1. At 60 fps that is about 0.167 per frame, so
			// the expand takes about six frames. Lerp clamps ratio, so overshooting 1 on the last
			// step is harmless.
			ratio += Time.deltaTime * (1.0F / _kExpandDuration);
			float scale = Mathf.Lerp(_kStartScale, _kExpandScale, ratio);

			_rttr.localScale = Vector3.one * scale;
			yield return null;
		}

		// Sets the exact peak scale before the contract phase begins from it.
		_rttr.localScale = Vector3.one * _kExpandScale;

		ratio = 0.0F;
		while(ratio < 1.0F)
		{
			// With a 0.05 s duration this phase takes about three frames at 60 fps.
			ratio += Time.deltaTime * (1.0F / _kContractDuration);
			float scale = Mathf.Lerp(_kExpandScale, _kContractScale, ratio);

			_rttr.localScale = Vector3.one * scale;
			yield return null;
		}

		_rttr.localScale = Vector3.one * _kContractScale;
	}

}
