/*
 * Delays the start of a particle system. After StartCalculation, Update counts elapsed time and
 * plays the system and its children once DelayTime has passed. StopCalculation cancels the wait
 * and stops the effect.
 */
using UnityEngine;

public class LobbyModelEffect : MonoBehaviour {

    public float DelayTime;

    private ParticleSystem	_ps;
    private bool            _calculation;
    private bool            _activated;
    private float           _timeElapsed;

    public bool Activated
    {
        get { return _activated; }
    }

	void Awake ()
    {
        _ps             = GetComponent<ParticleSystem>();
        _calculation    = false;
        _activated      = false;
	}

	void Update ()
    {
        if (!_calculation)
            return;

        if (_activated)
            return;

        _timeElapsed += Time.deltaTime;

        // The comparison is strict, so a DelayTime of 0 fires on the first Update after
        // StartCalculation. _activated then blocks any replay until StartCalculation is called
        // again.
        if (_timeElapsed > DelayTime) 
        {
            _timeElapsed    = 0;
            _activated      = true;

            if (_ps != null)
            {
                _ps.Play(true);
            }
        }
	}

    public void StartCalculation()
    {
        _timeElapsed    = 0;
        _calculation    = true;
        _activated      = false;
    }

    public void StopCalculation()
    {
        _timeElapsed    = 0;
        _calculation    = false;
        _activated      = false;

        if (_ps != null)
        {
            _ps.Stop(true);
        }
    }
}
