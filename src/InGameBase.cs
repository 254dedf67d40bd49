using UnityEngine;

/// <summary>
/// Base of the in-game GUIs: each registers itself with the UIManager when it wakes, and the UIManager calls it at
/// the run's start and end.
/// </summary>
public class InGameBase : MonoBehaviour
{
    protected virtual void Awake()
    {
        this.Register();
    }

    protected virtual void Register()
    {
    }

    public virtual void OnStartGame()
    {
    }

    public virtual void OnEndGame()
    {
    }

    public virtual void Enter()
    {
    }
}
