using UnityEngine;

// A colour preset of the RGB colour panel: its colour, the brightness (shadeAlpha) it was kept
// with, its tap and its long press.
public class syvelinGui3dEveRGBPresetProController : syvelinGui3dEveButtonPresetProController
{
    public Color color { get; private set; } = Color.white;
    public float shadeAlpha { get; set; } = 1f;
    public System.Action<int> onClickedPreset;
    public System.Action<int> onLongDownPreset;

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _item.selectionCallbacks.enableLongDown = true;
        _item.selectionCallbacks.onLongDownCallback += (syvelinSelectionManager.SelectionData oData) =>
        {
            if (onLongDownPreset != null)
                onLongDownPreset(buttonId);
        };
    }

    public void SetColor(Color newColor)
    {
        color = newColor;
        shadeAlpha = Mathf.Max(newColor.r, Mathf.Max(newColor.g, newColor.b));
        imageColor = newColor;
        _item.mesh.color = newColor;
        Update();
    }

    protected override void onClicked(int id)
    {
        if (onClickedPreset != null)
            onClickedPreset(id);
    }
}
