// Stand-in for UnityEngine's Animator and StateMachineBehaviour: the animator keeps its parameters, triggers and state.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        string _state;
        float _normalizedTime;

        public void SetTrigger(string name) { _triggers.Add(name); }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            _normalizedTime = normalizedTime;
        }
    }

    public struct AnimatorStateInfo { }

    // A script on an animator state; the animator calls it as it enters and leaves the state.
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
