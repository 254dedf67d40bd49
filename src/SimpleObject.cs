/// <summary>
/// Component holding inspector strings for a BaseObject: a method name to run and extra data for
/// start and update.
/// </summary>
[UnityEngine.AddComponentMenu("Mystery Squiggle/Simple Object")]
public class SimpleObject : BaseObject {
    [UnityEngine.SerializeField]
    private readonly string _kUpdate = "TriggerUpdate";
    [UnityEngine.SerializeField]
    private string _methodToRun;
    [UnityEngine.SerializeField]
    private string _extraDataOnStart = "";
    [UnityEngine.SerializeField]
    private string _extraDataOnUpdate = "";
    }
