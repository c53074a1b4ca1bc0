using System.Collections.Generic;

public class msiBeaconManager
{
    public msiBeaconManager()
    {

    }

    #region Propiedades
    public msiBeaconManagerEvent onBeaconsUpdate { get { return _onBeaconsUpdate; } set { _onBeaconsUpdate = value ; } }
    #endregion
    #region Funciones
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
    #endregion
    #region Metodos Internos
    private void onUpdateBeacon(List<msiBeaconModel> update_beacons)
    {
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
