using UnityEngine;
using GameDataEditor;

/// <summary>
/// Base of the traps: a pooled object tuned by the CustomData row of its pool's name, read each time it is used.
/// </summary>
public class TrapController : ObjectPoolEntry
{
    protected GDECustomData _trapData;

    public override void OnUsed(Transform parent)
    {
        this._trapData = new GDECustomData(this.name);
        base.OnUsed(parent);
    }
}
