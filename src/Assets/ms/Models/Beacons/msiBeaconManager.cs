using System;
using System.Collections.Generic;
using System.Globalization;
using syvelin.Eden;

public class msiBeaconManager
{
    public msiBeaconManager()
    {

    }

    #region Propiedades
    public msiBeaconManagerEvent onBeaconsUpdate { get { return _onBeaconsUpdate; } set { _onBeaconsUpdate = value ; } }
    #endregion
    #region Funciones
    /// <summary>
    /// Each call creates a new bridge. The update handler is attached after the bridge's Init.
    /// </summary>
    public void Init(List<string> uuids)
    {
        _bridge = new msiBeaconBridge();
        _bridge.Init(uuids);
        _bridge.onUpdateBeacon = onUpdateBeacon;
    }

    public void Term()
    {
        if (_bridge != null)
        {
            _bridge.Term();
        }
    }

    // Sets the house's IBeacon nodes that the user is listed in (or that list no user) from the
    // beacons of an update: the value is the level (RSSI) of the beacon seen, empty when it is not
    // seen. The node is near while that level reaches its StatusLevel; when the beacon comes near
    // or goes away the Status switch is set on or off and sent to the server.
    public static void UpdateNodes(IEveClientController eve, List<msiBeaconModel> beacons)
    {
        foreach (SceneGraph.IBeacon node in eve.scene.iBeacons)
        {
            if (node.Users.Count > 0 && !node.Users.Contains(eve.userName))
            {
                continue;
            }
            // The first matching beacon wins. The UUID is compared ignoring case, and an empty
            // Major or Minor on the node matches any value.
            msiBeaconModel seen = beacons.Find(b => string.Equals(b.UUID, node.UUID, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(node.Major) || b.Major == node.Major)
                && (string.IsNullOrEmpty(node.Minor) || b.Minor == node.Minor));
            // The old level is read before SetValue so that a crossing of StatusLevel can be
            // detected.
            bool wasNear = is_near(node.value, node.StatusLevel);
            node.SetValue(seen != null ? seen.RSSI.ToString(CultureInfo.InvariantCulture) : string.Empty);
            bool near = is_near(node.value, node.StatusLevel);
            // Status is sent only on a change, so repeated updates on the same side of the
            // threshold send nothing.
            if (node.Status != null && near != wasNear)
            {
                node.Status.SetValue((byte)(near ? 1 : 0));
                eve.DispatchNodeValue(node.Status);
            }
        }
    }
    #endregion
    #region Metodos Internos
    /// <summary>
    /// An empty or unparsable level counts as not near. RSSI is compared as it stands: with
    /// StatusLevel -70, -65 is near and -80 is not.
    /// </summary>
    private static bool is_near(string level, float statusLevel)
    {
        float rssi;
        return float.TryParse(level, NumberStyles.Float, CultureInfo.InvariantCulture, out rssi) && rssi >= statusLevel;
    }

    private void onUpdateBeacon(List<msiBeaconModel> update_beacons)
    {
        // Keeps the latest list, and forwards it only when a subscriber is set.
        _currentBeacons = update_beacons;
        if (_onBeaconsUpdate!=null)
        {
            _onBeaconsUpdate(_currentBeacons);
        }
    }
    #endregion
    #region Atributos
    private msiBeaconManagerEvent _onBeaconsUpdate;
    private msiBeaconBridge _bridge;
    private List<msiBeaconModel> _currentBeacons = new List<msiBeaconModel>();
    #endregion
}
