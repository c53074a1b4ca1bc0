/*
 * Hosts the login-edit controller on a GameObject and runs a background EveSearch alongside it.
 * The search starts in Start and stops in OnDestroy. Each frame, Update takes at most one queued
 * event and forwards the address of a Found event to the controller's onFoundNewEve.
 */
using UnityEngine;
using syvelin.Eden;

using System;

public class syvelinGui3dEveEditLoginPro : MonoBehaviour
{
    syvelinGui3dEveEditLoginProController _controller = new syvelinGui3dEveEditLoginProController();
    EveSearch eveSearch = new EveSearch(true);
	//*************************************************************************
 	public syvelinIGui3dEveEditLoginProController syvelinController {get{return(_controller);}}
	//*************************************************************************

	void Awake()
	{
		useGUILayout = false;
		_controller.onAwake(this);
	}
    void Start()
    {
        // Recreates the search if the field was cleared before Start, so Update always has an
        // instance to poll.
        if (eveSearch != null)
            eveSearch.Start();
        else
        {
            eveSearch = new EveSearch(true);
            eveSearch.Start();
        }
    }

	void OnDestroy()
	{
        // A failure while stopping the search is logged rather than thrown, so the controller is
        // still destroyed.
        try
        {
            if (eveSearch != null)
                eveSearch.Stop();
        }
        catch (Exception ex)
        {
            syvelin.Console.WriteLine(ex);
        }
		_controller.onDestroy();
	}

    void Update()
    {
        // Dequeues only one event per frame, and event types other than Found are dropped.
        IEveEvent ev = eveSearch.DequeueEvent();
        if (ev != null)
        {
            switch (ev.eType)
            { 
                case EveEvent.EType.Found:                    
                    if (_controller.onFoundNewEve != null){
                        _controller.onFoundNewEve(ev.eventFound.address);                        
                    }
                    break;                
            }
        }
    }
}
