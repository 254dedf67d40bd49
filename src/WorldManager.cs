using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using GameDataEditor;

/// <summary>
/// Builds the run's map: pooled sector tiles of the current platform's areas, laid out around a coordinate.
/// </summary>
public class WorldManager : MonoBehaviour
{
    public static WorldManager Instance { get { return WorldManager._instance; } }

    private const int kSectorRange = 1;

    private static WorldManager _instance;
    private List<string> _sectorPools = new List<string>();
    private List<CitizenGroupController.ECitizenType> _citizenTypes = new List<CitizenGroupController.ECitizenType>();
    private Dictionary<Coord, GameObject> _sectors = new Dictionary<Coord, GameObject>();
    private Coord _playerCoord;
    private int _citizenID;

    void Awake()
    {
        WorldManager._instance = this;
    }

    /// <summary>
    /// Builds the sectors around the player's tile when the player moves onto another one
    /// </summary>
    void Update()
    {
        if (GameManager.Instance == null || !GameManager.Instance.IsPlaying)
            return;

        Coord coord = GameManager.Instance.GetPlayerCoord();
        if (coord.Equals(this._playerCoord))
            return;

        this._playerCoord = coord;
        this.StartCoroutine(this.AssembleSectors(coord));
        EvntPlayerUpdateCoord e = EventManager.Instance.GetEvent<EvntPlayerUpdateCoord>();
        e.Coord = coord;
        EventManager.Instance.QueueEvent(e);
    }

    void OnDestroy()
    {
        if (WorldManager._instance == this)
            WorldManager._instance = null;
    }

    /// <summary>
    /// The sector pools of the current platform's areas ("Sector_<area id>"), and the citizen types of their pools
    /// </summary>
    public void LoadPlatformSettings()
    {
        this._sectorPools.Clear();
        this._citizenTypes.Clear();
        GDEPlatformData pdata = CoreManager.Instance.GetCurrentPlatformData();
        if (pdata == null)
            return;

        foreach (int area in new[] { pdata.area_1, pdata.area_2, pdata.area_3 })
        {
            if (area > 0)
                this._sectorPools.Add("Sector_" + area);
            System.Type citizen_type = typeof(CitizenGroupController.ECitizenType);
            foreach (string pool in ObjectPoolManager.Instance.GetGroupPoolNames(area))
            {
                if (System.Enum.IsDefined(citizen_type, pool))
                    this._citizenTypes.Add((CitizenGroupController.ECitizenType)System.Enum.Parse(citizen_type, pool));
            }
        }
    }

    /// <summary>
    /// Sectors on every tile within range of the center, and none beyond it
    /// </summary>
    public IEnumerator AssembleSectors(Coord center)
    {
        this._playerCoord = center;
        foreach (Coord coord in this._sectors.Keys.ToList())
        {
            Coord d = coord - center;
            if (this._sectors.ContainsKey(coord) && (Mathf.Abs(d.x) > kSectorRange || Mathf.Abs(d.y) > kSectorRange))
            {
                GameObject sector = this._sectors[coord];
                this._sectors.Remove(coord);
                foreach (CitizenGroupController group in sector.GetComponent<WorldSector>().CitizenGroupControllers)
                {
                    yield return this.StartCoroutine(group.CitizenDeactivationProcess());
                    group.OnReturnToObjectPool();
                }
                foreach (FenceGroupController group in sector.GetComponent<WorldSector>().FenceGroups)
                {
                    yield return this.StartCoroutine(group.DeactivateFence());
                    group.OnReturnToObjectPool();
                }
                ObjectPoolManager.Instance.ReturnGameObject(sector);
            }
        }

        for (int x = -kSectorRange; x <= kSectorRange; x++)
        {
            for (int y = -kSectorRange; y <= kSectorRange; y++)
            {
                Coord coord = center + new Coord(x, y);
                // A later assembly (the player has moved on) puts out the tiles around its own center
                if (this._sectors.ContainsKey(coord) || !center.Equals(this._playerCoord))
                    continue;

                GameObject sector = this.TakeSector();
                if (sector == null)
                    yield break;

                sector.transform.position = new Vector3(coord.x * Globals.TileWidth, 0.0f, coord.y * Globals.TileHeight);
                WorldSector ws = sector.GetComponent<WorldSector>();
                ws.Coord = coord;
                ws.OnUsed(this.transform);
                foreach (CitizenGroupController group in ws.CitizenGroupControllers)
                    this.LoadCitizenGroup(group);
                foreach (FenceGroupController group in ws.FenceGroups)
                    this.LoadFenceGroup(group);
                this._sectors.Add(coord, sector);
                yield return null;
            }
        }
    }

    /// <summary>
    /// Returns every sector to its pool
    /// </summary>
    public IEnumerator ClearSectors()
    {
        foreach (GameObject sector in this._sectors.Values.ToList())
        {
            foreach (CitizenGroupController group in sector.GetComponent<WorldSector>().CitizenGroupControllers)
                group.OnReturnToObjectPool();
            foreach (FenceGroupController group in sector.GetComponent<WorldSector>().FenceGroups)
                group.OnReturnToObjectPool();
            ObjectPoolManager.Instance.ReturnGameObject(sector);
            yield return null;
        }
        this._sectors.Clear();
    }

    /// <summary>
    /// A new citizen's id, unique in the run
    /// </summary>
    public int IssueCitizenID()
    {
        return ++this._citizenID;
    }

    /// <summary>
    /// A sector's group deploys the CustomData row of its name: int_1 pieces of the pool string_1, float_1 apart
    /// along its x axis, once the player comes near its origin, which stands at (float_2, 0, float_3) in the sector
    /// </summary>
    private void LoadFenceGroup(FenceGroupController group)
    {
        GDECustomData data = new GDECustomData(group.name);
        group.transform.localPosition = new Vector3(data.float_2, 0.0f, data.float_3);
        group.PrefabName = data.string_1;
        group.ActivateTestPoints = new List<FenceGroupController.ActivateInfo> { new FenceGroupController.ActivateInfo(0, Vector3.zero) };
        for (int i = 0; i < data.int_1; i++)
            group.DeployInformations.Add(new FenceGroupController.DeployInfo { Position = new Vector3(i * data.float_1, 0.0f, 0.0f), Rotation = group.transform.rotation });
        group.OnUsed(group.transform.parent);
    }

    /// <summary>
    /// A sector's citizen group deploys the CustomData row of its name: int_1 citizens of one of the platform's
    /// citizen types, float_1 round its origin, each turned by its angle; the first int_2 walk within float_2 of
    /// their place
    /// </summary>
    private void LoadCitizenGroup(CitizenGroupController group)
    {
        GDECustomData data = new GDECustomData(group.name);
        if (this._citizenTypes.Count > 0)
            group.CitizenType = this._citizenTypes[Random.Range(0, this._citizenTypes.Count)];
        for (int i = 0; i < data.int_1; i++)
        {
            float yaw = 360.0f * i / data.int_1;
            group.DeployInformations.Add(new CitizenGroupController.DeployInfo
            {
                Position = Quaternion.Euler(0.0f, yaw, 0.0f) * Vector3.forward * data.float_1,
                Yaw = yaw,
                CanWalk = i < data.int_2,
                WalkRadius = data.float_2
            });
        }
        group.OnUsed(group.transform.parent);
    }

    private GameObject TakeSector()
    {
        List<string> pools = this._sectorPools.OrderBy(p => Random.value).ToList();
        foreach (string pool in pools)
        {
            GameObject sector = ObjectPoolManager.Instance.GetGameObject(pool);
            if (sector != null)
                return sector;
        }
        return null;
    }
}
