/*
 * Plays a pooled one-shot animation from the start of its Idle state each time it is taken from
 * the pool, and returns itself when the animation raises an "End" event.
 */
using UnityEngine;

public class InGameIncomeEffect : ObjectPoolEntry
{
    Animator _animator;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponent<Animator>();
    }

    public override void OnUsed(Transform parent)
    {
        base.OnUsed(parent);

        if (_animator != null)
        {
            _animator.Play("Idle", 0, 0f);
        }
    }

    public void OnAnimationEvent(string event_name)
    {
        if (event_name.Equals("End"))
        {
            ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
        }
    }
}
