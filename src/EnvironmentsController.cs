using UnityEngine;

/// <summary>
/// Marks a group of trees or props of a map sector, so that the sector can index it.
/// </summary>
public class EnvironmentsController : MonoBehaviour
{
}
