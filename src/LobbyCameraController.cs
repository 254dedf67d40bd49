/*
 * Lobby camera rig that jumps between fixed viewpoints for the garage, studio, delivery and
 * vehicle-shop menus. Awake reads the world position and rotation of named child transforms once.
 * MoveToNodeImmediately copies the chosen pose onto the rig in a single step and turns the
 * highlighting renderer on only at the studio.
 */
using UnityEngine;

public class LobbyCameraController : MonoBehaviour
{
    public enum NodeType
    {
        Garage,
        Studio,
        Delivery,
        VehicleShop,
    }

    /// <summary>
    /// The nodes are children of this rig, so their poses are read in Awake before the rig moves,
    /// and this struct copy keeps them fixed afterwards.
    /// </summary>
    struct NodeInfo
    {
        public Vector3      Position;
        public Quaternion   Rotation;

        public NodeInfo
        (
            Vector3 p,
            Quaternion r
        )
        {
            Position    = p;
            Rotation    = r;
        }
    }

    private Transform                           _transform;
    private HighlightingSystem.HighlightingRenderer  _highlighter;
    private NodeInfo                            _nodeGarage;
    private NodeInfo                            _nodeStudio;
    private NodeInfo                            _nodeDelivery;
    private NodeInfo                            _nodeVehicleShop;

    private void Awake()
    {
        _transform      = transform;
        _highlighter    = GetComponent<HighlightingSystem.HighlightingRenderer>();

        // If a child is missing, its node keeps default values, and moving to that node puts the
        // rig at the world origin.
        Transform garage = _transform.FindChild("Garage");
        if (garage != null)
        {
            _nodeGarage = new NodeInfo(garage.position, garage.rotation);
        }

        Transform studio = _transform.FindChild("Studio");
        if (studio != null)
        {
            _nodeStudio = new NodeInfo(studio.position, studio.rotation);
        }

        // The Delivery node comes from the child named "Moving Mart".
        Transform delivery = _transform.FindChild("Moving Mart");
        if (delivery != null)
        {
            _nodeDelivery = new NodeInfo(delivery.position, delivery.rotation);
        }

        Transform vehicle_shop = _transform.FindChild("Vehicle Shop");
        if (vehicle_shop != null)
        {
            _nodeVehicleShop = new NodeInfo(vehicle_shop.position, vehicle_shop.rotation);
        }
    }

    public void MoveToNodeImmediately(NodeType menu)
    {
        NodeInfo info;

        // Only Studio turns highlighting on, and every other node turns it off. A value outside
        // the enum returns without moving the camera.
        switch (menu)
        {
            case NodeType.Studio:
                info = _nodeStudio;
                if (_highlighter != null)
                    _highlighter.enabled = true;
                break;

            case NodeType.Delivery:
                info = _nodeDelivery;
                if (_highlighter != null)
                    _highlighter.enabled = false;
                break;

            case NodeType.Garage:
                info = _nodeGarage;
                if (_highlighter != null)
                    _highlighter.enabled = false;
                break;

            case NodeType.VehicleShop:
                info = _nodeVehicleShop;
                if (_highlighter != null)
                    _highlighter.enabled = false;
                break;
            
            default:
                return;
        }

        _transform.position = info.Position;
        _transform.rotation = info.Rotation;
    }
}
