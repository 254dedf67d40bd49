using UnityEngine;
using Common;
using GameDataEditor;

/// <summary>
/// The game's rules shared by several classes: the save path and the conversions from data codes to enums.
/// </summary>
public static class GameLogicUtility
{
    /// <summary>
    /// A file in the folder the game may write to (file_name starts with "/")
    /// </summary>
    public static string PathForDocumentsFile(string file_name)
    {
        return Application.persistentDataPath + file_name;
    }

    /// <summary>
    /// Studio equipment category of the data: 1 is uninitialized, 2.. are the types from Material on
    /// </summary>
    public static StudioEquipmentType ConvertToSEQType(int category)
    {
        return (StudioEquipmentType)(category - 1);
    }

    /// <summary>
    /// Ability key of the data: the UserStatusType of the same value (0 = none)
    /// </summary>
    public static UserStatusType ConvertToUserStatus(int ability_key)
    {
        return (UserStatusType)ability_key;
    }

    /// <summary>
    /// Rarity of the data: the Rarity of the same value (0 = None ... 5 = Myth)
    /// </summary>
    public static Rarity ConvertToRarity(int rarity)
    {
        return (Rarity)rarity;
    }

    /// <summary>
    /// Text of an ability: its signed value and the localized name of the status ("Common/us_" and the type)
    /// </summary>
    public static string AssembleAbilityString(UserStatusType type, float value)
    {
        return string.Format("{0}{1} {2}", value >= 0 ? "+" : "", value, I2.Loc.ScriptLocalization.Get("Common/us_" + type.ToString().ToLower()));
    }

    /// <summary>
    /// Progress toward a region's unlock condition: the viewers (1), likes (2) or stars (3) gathered in the region condition_data names
    /// </summary>
    public static int CalculateRegionUnlockConditionCount(int condition_type, int condition_value, string condition_data)
    {
        switch (condition_type)
        {
            case 1: return CoreManager.Instance.CalculateRegionAccumulatedViewerCount(condition_data);
            case 2: return CoreManager.Instance.CalculateRegionAccumulatedLikeCount(condition_data);
            case 3: return CoreManager.Instance.CalculateRegionAccumulatedStarCount(condition_data);
        }
        return 0;
    }

    /// <summary>
    /// The player's maximum health for a run: the base and the user's HP increment
    /// </summary>
    public static int CalculateMaxHP()
    {
        return 100 + Mathf.RoundToInt(CoreManager.Instance.GetUserStatus(UserStatusType.Vehicle_HP_Max_Increment));
    }

    /// <summary>
    /// A damage roll between min and max, both included
    /// </summary>
    public static int CalculateDamage(int min_damage, int max_damage)
    {
        return Random.Range(min_damage, max_damage + 1);
    }

    /// <summary>
    /// Damage dealt over time (poison, flame)
    /// </summary>
    public static bool IsTickDamageType(HealthType type)
    {
        return type == HealthType.Damage_Poison || type == HealthType.Damage_Flame;
    }

    /// <summary>
    /// No collider of the layers lies within the radius of the position
    /// </summary>
    public static bool IsEmptyArea(Vector3 position, float radius, int layer_mask)
    {
        return Physics.OverlapSphere(position, radius, layer_mask).Length == 0;
    }

#region Citizens
    private const float kActivationDistance = 60.0f;

    /// <summary>
    /// The position is near enough to the player for its city objects to be deployed
    /// </summary>
    public static bool IsInsideActivationArea(Vector3 position)
    {
        return MathUtility.IsInsideCircle(position, GameManager.Instance.GetVehiclePosition(), kActivationDistance);
    }

    /// <summary>
    /// Crash damage against a block: a tenth of the speed
    /// </summary>
    public static int CalculateBlockCrashDamage(float speed)
    {
        return Mathf.RoundToInt(speed * 0.1f);
    }

    /// <summary>
    /// Crash damage between two bodies: the impulse (reduced mass times relative speed) on the scale of a wall's
    /// damage (WallController: mass 1500 at 60 gives 25)
    /// </summary>
    public static int CalculateVehicleCrashDamage(float mass_a, float mass_b, Vector3 relative_velocity)
    {
        return Mathf.RoundToInt(mass_a * mass_b / (mass_a + mass_b) * relative_velocity.magnitude * 0.000278f);
    }
#endregion

    #region Rewards
    /// <summary>
    /// Icon of a platform reward: the vehicle's, platform's or studio equipment's own, or the like or star icon
    /// </summary>
    public static Sprite GetRewardItemIcon(int category, string dataKey)
    {
        switch ((RewardCategory)category)
        {
            case RewardCategory.Vehicle:
                GDEVehicleData vehicle;
                return CoreManager.Instance.GetVehicleData(dataKey, out vehicle) ? ResourceManager.Instance.GetVehicleIcon(vehicle.icon_index) : null;
            case RewardCategory.Platform:
                GDEPlatformData platform = CoreManager.Instance.GetPlatformData(dataKey);
                return platform != null ? ResourceManager.Instance.GetPlatformIcon(platform.icon_index) : null;
            case RewardCategory.Viewer:
                return ResourceManager.Instance.LikeSprite;
            case RewardCategory.Money:
                return ResourceManager.Instance.StarSprite;
            case RewardCategory.StudioEquipment:
                GDEStudioEquipmentData seq = CoreManager.Instance.GetSEQData(dataKey);
                return seq != null ? ResourceManager.Instance.GetSEQIcon(GameLogicUtility.ConvertToSEQType(seq.category), seq.icon_index) : null;
        }
        return null;
    }
    #endregion
}
