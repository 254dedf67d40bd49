using UnityEngine;
using System.Text;

/// <summary>
/// Shared resources: one StringBuilder for the screens' texts, and the icons (blank sprites here, no art ships).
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

    public Sprite GetBrandIcon(int icon_index)
    {
        return new Sprite();
    }

    public Sprite GetSEQIcon(Common.StudioEquipmentType type, int icon_index)
    {
        return new Sprite();
    }

    public Sprite GetSEQEntryRarityBar(Common.Rarity rarity)
    {
        return new Sprite();
    }

    public Sprite GetRarityBadge(Common.Rarity rarity)
    {
        return new Sprite();
    }

    public Sprite GetSEQSetIcon(int icon_index)
    {
        return new Sprite();
    }

    public Sprite GetSEQCategoryIcon(Common.StudioEquipmentType type)
    {
        return new Sprite();
    }
}
