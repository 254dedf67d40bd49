/*
 * A scene singleton that hands out one shared StringBuilder and loads sprites and materials from
 * Resources by a path made of a fixed prefix plus an index or an enum's name. The three vehicle
 * materials are loaded once, when the component is created; every other getter loads again on each
 * call.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Shared resources: one StringBuilder for the screens' texts, and the game's art looked up by code (icons,
/// vehicle materials, skid marks; blank placeholders here, no art ships).
/// </summary>
public class ResourceManager : MonoBehaviour
{
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; while the scene has no ResourceManager
    /// it returns null and searches again on each access.
    /// </summary>
    public static ResourceManager Instance
    {
        get
        {
            if (ResourceManager._instance == null)
                ResourceManager._instance = FindObjectOfType<ResourceManager>();
            return ResourceManager._instance;
        }
    }

    /// <summary>
    /// One builder for every caller, so it holds whatever the last user left in it; read out text
    /// built in it before another caller uses it.
    /// </summary>
    public StringBuilder StringBuilder { get { return this._stringBuilder; } }
    public Material VehicleInvincibleMaterial { get { return this._invincibleMaterial; } }
    public Material VehicleDamagedMaterial { get { return this._damagedMaterial; } }
    public Material VehicleDestroyedMaterial { get { return this._destroyMaterial; } }

    private static ResourceManager _instance;
    private readonly StringBuilder _stringBuilder = new StringBuilder();
    private Material _invincibleMaterial = Resources.Load<Material>("Materials/Vehicle_Invincible");
    private Material _damagedMaterial = Resources.Load<Material>("Materials/Vehicle_Damaged");
    private Material _destroyMaterial = Resources.Load<Material>("Materials/Vehicle_Destroy");

    public Sprite GetBrandIcon(int icon_index)
    {
        // For example, icon_index 3 gives "Icons/Brand_3"; an index with no asset gives null from
        // Resources.Load.
        return Resources.Load<Sprite>("Icons/Brand_" + icon_index);
    }

    public Material GetSkidMarkMaterial(int index)
    {
        return Resources.Load<Material>("Materials/Skid_Mark_" + index);
    }

    public Sprite GetVehicleSkillIcon(int index)
    {
        return Resources.Load<Sprite>("Icons/Vehicle_Skill_" + index);
    }

    public Sprite GetSEQEntryRarityBar(Common.Rarity rarity)
    {
        // The enum is joined by its member name, not its number, so the sprite files must be named
        // after the Rarity members.
        return Resources.Load<Sprite>("Icons/Rarity_Bar_" + rarity);
    }

    public Sprite GetRarityBadge(Common.Rarity rarity)
    {
        return Resources.Load<Sprite>("Icons/Rarity_Badge_" + rarity);
    }

    public Sprite GetSEQSetIcon(int icon_index)
    {
        return Resources.Load<Sprite>("Icons/SEQ_Set_" + icon_index);
    }

    public Sprite GetSEQCategoryIcon(Common.StudioEquipmentType type)
    {
        return Resources.Load<Sprite>("Icons/SEQ_Category_" + type);
    }

    #region Reward icons
    /// <summary>
    /// Each get loads the sprite again rather than keeping it.
    /// </summary>
    public Sprite LikeSprite { get { return Resources.Load<Sprite>("Icons/Like"); } }
    public Sprite StarSprite { get { return Resources.Load<Sprite>("Icons/Star"); } }

    public Sprite GetVehicleIcon(int icon_index)
    {
        return Resources.Load<Sprite>("Icons/Vehicle_" + icon_index);
    }

    public Sprite GetPlatformIcon(int icon_index)
    {
        return Resources.Load<Sprite>("Icons/Platform_" + icon_index);
    }

    public Sprite GetSEQIcon(StudioEquipmentType type, int icon_index)
    {
        // The type's name and the index are joined with underscores, as in
        // "Icons/SEQ_{type}_{index}".
        return Resources.Load<Sprite>("Icons/SEQ_" + type + "_" + icon_index);
    }
    #endregion
}
