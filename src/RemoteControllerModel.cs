/*
 * Keeps the ordered list of multimedia devices. AddMultimediaDevice appends to it, and the
 * property exposes the live list rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoteControllerModel
{
    private List<MultimediaDeviceModel> _multimediaDevices = new List<MultimediaDeviceModel>(0);

    public RemoteControllerModel()
    {   
    }
    
    public List<MultimediaDeviceModel> multimediaDevices
    {
        get
        {
            return _multimediaDevices;
        }
    }

    public void Init()
    {        
        // Replaces the list with a new empty one and drops every device added before. Devices must
        // therefore be added after Init.
        _multimediaDevices = new List<MultimediaDeviceModel>();
    }

    public void AddMultimediaDevice(MultimediaDeviceModel multimediaDevice)
    {
        _multimediaDevices.Add(multimediaDevice);
    }
    
}
