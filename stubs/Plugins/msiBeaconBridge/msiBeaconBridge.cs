// Stand-in for msiBeaconBridge, the app's link to the phone's Bluetooth beacon ranging, and for
// msiBeaconModel, the beacon it reports. There is no Bluetooth here: while started it reads,
// once a second, the file named by the environment variable EVE_BEACONS, one beacon a line
// "UUID MAJOR MINOR RSSI" (RSSI in dBm, e.g. -60; '#' starts a comment), and reports the beacons
// whose UUID it was started with. Reports are posted to the SynchronizationContext current at
// Init (they run on the timer's thread when there is none).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

public class msiBeaconModel
{
    public string UUID { get; set; }
    public string Major { get; set; }
    public string Minor { get; set; }
    public int RSSI { get; set; }
}

public class msiBeaconBridge
{
    private const int PERIOD_MS = 1000;

    private Timer _timer;
    private List<string> _uuids = new List<string>();
    private SynchronizationContext _context;

    public Action<List<msiBeaconModel>> onUpdateBeacon { get; set; }

    public void Init(List<string> uuids)
    {
        Term();
        _uuids = uuids;
        _context = SynchronizationContext.Current;
        _timer = new Timer(_ => scan(), null, 0, PERIOD_MS);
    }

    public void Term()
    {
        if (_timer != null)
        {
            _timer.Dispose();
            _timer = null;
        }
    }

    private void scan()
    {
        List<msiBeaconModel> beacons = new List<msiBeaconModel>();
        string file = Environment.GetEnvironmentVariable("EVE_BEACONS");
        try
        {
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    int rssi;
                    if (words.Length == 4 && int.TryParse(words[3], out rssi) && _uuids.Exists(u => string.Equals(u, words[0], StringComparison.OrdinalIgnoreCase)))
                    {
                        beacons.Add(new msiBeaconModel { UUID = words[0], Major = words[1], Minor = words[2], RSSI = rssi });
                    }
                }
            }
        }
        catch (IOException)
        {
            return;
        }
        if (_context != null)
        {
            _context.Post(_ => report(beacons), null);
        }
        else
        {
            report(beacons);
        }
    }

    private void report(List<msiBeaconModel> beacons)
    {
        if (_timer != null && onUpdateBeacon != null)
        {
            onUpdateBeacon(beacons);
        }
    }
}
