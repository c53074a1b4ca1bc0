using System.Collections.Generic;

// What msiBeaconManager raises with the beacons of each update.
public delegate void msiBeaconManagerEvent(List<msiBeaconModel> beacons);
