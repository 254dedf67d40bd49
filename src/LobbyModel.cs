using UnityEngine;

/// <summary>
/// The vehicle model shown in the lobby: when its skill animation ends, its effects stop.
/// </summary>
public class LobbyModel : MonoBehaviour
{
    public void OnSkillAnimationEnd()
    {
        foreach (LobbyModelEffect effect in this.GetComponentsInChildren<LobbyModelEffect>(true))
            effect.StopCalculation();
    }
}
