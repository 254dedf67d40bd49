using UnityEngine;

/// <summary>
/// The game's art looked up by code: the vehicle materials, skid marks and skill icons.
/// </summary>
public class ResourceManager
{
    public static ResourceManager Instance { get { return ResourceManager._instance; } }

    public System.Text.StringBuilder StringBuilder { get { return this._stringBuilder; } }
    public Material VehicleInvincibleMaterial { get { return this._invincibleMaterial; } }
    public Material VehicleDamagedMaterial { get { return this._damagedMaterial; } }
    public Material VehicleDestroyMaterial { get { return this._destroyMaterial; } }

    private static ResourceManager _instance = new ResourceManager();
    private System.Text.StringBuilder _stringBuilder = new System.Text.StringBuilder();
    private Material _invincibleMaterial = Resources.Load<Material>("Materials/Vehicle_Invincible");
    private Material _damagedMaterial = Resources.Load<Material>("Materials/Vehicle_Damaged");
    private Material _destroyMaterial = Resources.Load<Material>("Materials/Vehicle_Destroy");

    public Material GetSkidMarkMaterial(int index)
    {
        return Resources.Load<Material>("Materials/Skid_Mark_" + index);
    }

    public Sprite GetVehicleSkillIcon(int index)
    {
        return Resources.Load<Sprite>("Icons/Vehicle_Skill_" + index);
    }
}
