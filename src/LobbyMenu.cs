using UnityEngine;
using Common;

/// <summary>
/// Base of the lobby's menus: UIManager calls OnExit on the menu left and OnEnter on the one entered.
/// </summary>
public abstract class LobbyMenu : MonoBehaviour
{
    public abstract LobbyMenuType GetMenuType();

    public abstract void OnEnter();

    public abstract void OnExit();
}
