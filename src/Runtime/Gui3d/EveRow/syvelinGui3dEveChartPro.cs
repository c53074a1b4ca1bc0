/*
 * A Unity component that owns a chart panel controller and forwards Awake and OnDestroy to it.
 */
using UnityEngine;

public class syvelinGui3dEveChartPro : MonoBehaviour
{
    private syvelinGui3dEveChartProController _controller = new syvelinGui3dEveChartProController();
    public syvelinIGui3dEveChartProController syvelinController { get { return _controller; } }

    void Awake()
    {
        useGUILayout = false;
        _controller.onAwake(this);
    }

    void OnDestroy()
    {
        _controller.onDestroy();
    }
}
