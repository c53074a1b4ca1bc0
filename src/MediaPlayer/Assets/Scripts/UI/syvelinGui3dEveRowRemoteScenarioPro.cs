/*
 * Unity component that owns a scenario-row controller and forwards Awake and OnDestroy to it. It
 * also hosts the blink coroutine that the controller starts by name while the scenario is in Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class syvelinGui3dEveRowRemoteScenarioPro : MonoBehaviour 
{
    private syvelinGui3dEveRowRemoteScenarioProController _controller = new syvelinGui3dEveRowRemoteScenarioProController();
    public syvelinIGui3dEveRowRemoteScenarioProController syvelinController
    {
        get
        {
            return this._controller;
        }
    }

    void Awake()
	{
        base.useGUILayout = false;
        this._controller.onAwake(this);
	}

    /// <summary>
    /// Deactivating the object stops its coroutines. Re-enabling therefore restarts blinking when
    /// the icon is active and in Play, and otherwise stops any coroutine that was left.
    /// </summary>
    void OnEnable()
    {
        if (this._controller.isRemoteScenarioGfxActive == true && this._controller.GetValue() == syvelin.Eden.ESceneRecorderState.Play)
        {
            base.StopAllCoroutines();
            base.StartCoroutine("co_Blink");
        }
        else
        {
            base.StopAllCoroutines();
        }
    }

    void OnDestroy()
    {
        this._controller.onDestroy();
    }

    /// <summary>
    /// The controller starts this by its string name, so renaming it stops blinking. Each 0.04 s
    /// step lowers alpha by 10, and alpha restarts at 255 once the mesh reads fully transparent.
    /// </summary>
    private IEnumerator co_Blink()
    {
        Color32 cl = (Color32)this._controller.remoteScenarioMesh.color;
        while (true)
        {
            if (this._controller.remoteScenarioMesh.color.a == 0)
            {
                cl.a = (byte)255;
            }
            this._controller.remoteScenarioMesh.color = (Color)new Color32(cl.r, cl.g, cl.b, (cl.a -= 10));
            yield return new WaitForSeconds(0.04f);
        }
    }
}
