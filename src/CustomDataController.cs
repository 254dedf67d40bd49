using UnityEngine;
using GameDataEditor;

/// <summary>
/// Base of the components tuned by a row of the CustomData schema: the row named by DataKey, read when the
/// object is first switched on.
/// </summary>
public class CustomDataController : MonoBehaviour
{
    public string DataKey;

    protected GDECustomData _data;

    void OnEnable()
    {
        if (this._data == null && !string.IsNullOrEmpty(this.DataKey))
            this._data = new GDECustomData(this.DataKey);
    }
}
