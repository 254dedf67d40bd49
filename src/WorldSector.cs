/*
 * Prepares a pooled world tile for use by collecting controllers for other code to read through
 * the properties. On each use it gathers all citizen group controllers. It gathers fence and
 * environment controllers only when the Props/Fence and Trees children exist.
 */
using UnityEngine;

public class WorldSector : ObjectPoolEntry
{
	#region Serialize Fields
	public Common.Coord Coord;
	#endregion

	#region Private Memebrs
	private Rigidbody _rbFloor;
	private CitizenGroupController[] _citizenGroups = null;
	private FenceGroupController[] _fenceGroups = null;
	private EnvironmentsController[] _treeGroups = null;
	#endregion

	#region Properties
	public CitizenGroupController[] CitizenGroupControllers {	get { return _citizenGroups; } }
	public FenceGroupController[] FenceGroups { get { return _fenceGroups; } }
	public EnvironmentsController[] TreeGroups { get { return _treeGroups; } }
	#endregion

	#region Common Overrided Functions
	public override void OnUsed(Transform parent)
	{
		base.OnUsed(parent);

		_citizenGroups = GetComponentsInChildren<CitizenGroupController>();
		// The search covers the whole sector, not just that child. If the child is missing, the
		// array keeps its previous value, which is null on first use.
		Transform fenceTransform = transform.FindChild("Props/Fence");
		if(fenceTransform != null)
			_fenceGroups = GetComponentsInChildren<FenceGroupController>();

		Transform treeTransform = transform.FindChild("Trees");
		if(treeTransform != null)
			_treeGroups = GetComponentsInChildren<EnvironmentsController>();
	}
	#endregion

	#region General Functions
	public Rigidbody GetFloorRigidbody()
	{
		// A found floor rigidbody is cached. A miss is not cached, so the lookup runs again on the
		// next call.
		if(_rbFloor != null)
			return _rbFloor;

		Transform floorTransform = transform.Find("Floors");
		if(floorTransform == null)
			return null;

		_rbFloor = floorTransform.GetComponent<Rigidbody>();
		return _rbFloor;
	}
	#endregion
}
