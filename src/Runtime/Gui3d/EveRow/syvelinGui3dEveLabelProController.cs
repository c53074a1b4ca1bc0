using UnityEngine;

// A label: a line of text of the house, its size scaled by textScaleFactor; a tap does nothing.
public class syvelinGui3dEveLabelProController : syvelinGui3dTextProController, syvelinIGui3dEveLabelProController
{
    private float _textScaleFactor = 1f;

    public float textScaleFactor
    {
        get { return _textScaleFactor; }
        set { _textScaleFactor = value; Update(); }
    }

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        item.mesh.color = Color.clear;
        item.isInteractive = false;
        text.anchor = TextAnchor.MiddleLeft;
        text.color = syvelin.Unity.Gui.System.skin.textColor;
        text.text = behaviour.gameObject.name;
    }

    public override void Update()
    {
        text.fontSize = msUtility.CalculateHeightRow() * 0.3f * _textScaleFactor;
        base.Update();
    }
}
