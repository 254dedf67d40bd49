/*
 * Turns arrow-key presses into queued steering events while a game is playing and not over. In
 * each such frame, Update starts a coroutine that waits for the end of the frame and then runs
 * UpdateControlState. That method sends Start before the first InProgress of a steering session
 * and End when the session closes, with _visible tracking whether a session is open. ShowSteering
 * and HideSteering are empty hooks for subclasses, and HideSteering is called once in Start.
 */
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
        // A Canvas must exist among this object's parents, since its transform is read here.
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

        StartCoroutine("UpdateVirtualControl");
    }

    // The arrow keys steer: left or right turns fully that way until the up arrow centres the wheel.
    protected virtual void UpdateControlState()
    {
        // GetKeyDown is true only in the frame a key goes down, so holding a key sends one event.
        // If both arrows go down in the same frame, left wins.
        float ratio = Input.GetKeyDown(KeyCode.LeftArrow) ? -1f : (Input.GetKeyDown(KeyCode.RightArrow) ? 1f : 0f);
        if (ratio != 0f)
        {
            if (!_visible)
                SendSteering(EvntInputSteering.PhaseType.Start, 0f);
            _visible = true;
            SendSteering(EvntInputSteering.PhaseType.InProgress, ratio);
        }
        else if (_visible && Input.GetKeyDown(KeyCode.UpArrow))
        {
            _visible = false;
            SendSteering(EvntInputSteering.PhaseType.End, 0f);
        }
    }

    void SendSteering(EvntInputSteering.PhaseType phase, float ratio)
    {
        // A new event object is created for every send.
        EvntInputSteering e = new EvntInputSteering();
        e.Phase = phase;
        e.SteerRatio = ratio;
        EventManager.Instance.QueueEvent(e);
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
