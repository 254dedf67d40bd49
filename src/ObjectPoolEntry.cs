using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the pooled objects: used (placed under a parent and shown) and returned to the pool, telling its own
/// EventController of both; an assigned lifespan returns it by itself.
/// </summary>
public class ObjectPoolEntry : MonoBehaviour, IObjectPoolEntry
{
    protected Transform _transform;
    protected EventController _ec;

    protected virtual void Awake()
    {
        this._transform = this.transform;
        this._ec = this.GetComponent<EventController>();
    }

    public virtual void OnRestoreFromObjectPool()
    {
    }

    public virtual void OnUsed(Transform parent)
    {
        this._transform.SetParent(parent, true);
        this.gameObject.SetActive(true);

        if (this._ec != null)
            this._ec.Raise(this._ec.GetEvent<EvntInternalOnUsed>());
    }

    public virtual void OnReturnToObjectPool()
    {
        if (this._ec != null)
            this._ec.Raise(this._ec.GetEvent<EvntInternalOnReturnToObjectPool>());
    }

    /// <summary>
    /// Returns the object to its pool after that many seconds (none: it stays out)
    /// </summary>
    protected void AssignLifespan(float seconds)
    {
        if (seconds > 0.0f)
            this.StartCoroutine(this.LifespanProcess(seconds));
    }

    private IEnumerator LifespanProcess(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
    }
}
