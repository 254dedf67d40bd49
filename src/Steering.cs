using System.Collections;
using UnityEngine;

public class Steering : MonoBehaviour
{
    protected RectTransform 		_rttr = null;
    protected Canvas 				_canvas = null;
    protected RectTransform 		_rttrCanvas = null;
    protected bool 					_visible = false;
    
    protected virtual void Awake()
    {
        _rttr = transform as RectTransform;
		_canvas = this.GetComponentInParent<Canvas>();
        // Requires a parent Canvas; without one this throws.
        _rttrCanvas = _canvas.transform as RectTransform;
    }
    
    protected virtual void Start()
    {
        HideSteering();
    }

    protected virtual void Update()
    {
        if (false == GameManager.Instance.IsPlaying)
        {
            return;
        }

        if (true == GameManager.Instance.GameOver)
        {
            return;
        }

        // Started every frame during play. The coroutine waits for end of frame, so
        // UpdateControlState runs after that frame's Update and LateUpdate calls.
        StartCoroutine("UpdateVirtualControl");
    }

    protected virtual void UpdateControlState()
    {
    }

    protected virtual void ShowSteering()
    {
    }

    protected virtual void HideSteering()
    {
    }

    IEnumerator UpdateVirtualControl()
    {
        yield return new WaitForEndOfFrame();

        UpdateControlState();
    }
}
