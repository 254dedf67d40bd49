using System.Text;
using UnityEngine;

/// <summary>
/// The screens' shared resources: a scratch StringBuilder (callers clear it before each use).
/// </summary>
public class ResourceManager : MonoBehaviour
{
    public static ResourceManager Instance
    {
        get
        {
            if (ResourceManager._instance == null)
                ResourceManager._instance = FindObjectOfType<ResourceManager>();
            return ResourceManager._instance;
        }
    }

    public StringBuilder StringBuilder { get { return this._stringBuilder; } }

    private static ResourceManager _instance;
    private readonly StringBuilder _stringBuilder = new StringBuilder();
}
