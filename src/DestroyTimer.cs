using UnityEngine;
using System.Collections;

/// <summary>
/// Returns its pooled object to the pool AliveDuration seconds after it is switched on.
/// </summary>
public class DestroyTimer : MonoBehaviour
{
    public float AliveDuration;

    void OnEnable()
    {
        this.StartCoroutine(this.TimerProcess());
    }

    private IEnumerator TimerProcess()
    {
        yield return new WaitForSeconds(this.AliveDuration);
        ObjectPoolManager.Instance.ReturnGameObject(this.gameObject);
    }
}
