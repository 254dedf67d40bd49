using UnityEngine;

/// <summary>
/// Base of the scene's plain behaviour objects (the lobby's object manager, simple objects).
/// </summary>
public class BaseObject : MonoBehaviour
{
}
