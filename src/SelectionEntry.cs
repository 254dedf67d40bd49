/// <summary>
/// Base of the pooled entries of a ScrollSelection: its index in the list, told when it is selected or not.
/// </summary>
public abstract class SelectionEntry : ObjectPoolEntry
{
    public int Index;

    public abstract void OnSelected();

    public abstract void OnDeselected();
}
