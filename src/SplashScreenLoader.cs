using UnityEngine;
/// <summary>
/// 스플래시 씬에서 다음씬으로 넘어가는 역할 수행
/// </summary>
public class SplashScreenLoader : MonoBehaviour
{
    [SerializeField]
    private readonly string _kSceneName = "Mystery Squiggle";
    private const float _kDefaultDelayTime = 1.0f;
    [SerializeField]
    private float _delayBeforeStartTime = 1.0f;

    private bool _waitingForCoreManager;
}
