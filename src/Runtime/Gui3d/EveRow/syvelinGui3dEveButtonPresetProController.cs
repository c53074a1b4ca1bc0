using UnityEngine;

// An Eve preset button: a background with an image (texture, colour, atlas cell, scale) and an
// id; a press raises the look (EGfxState) and a tap the click with the id.
public class syvelinGui3dEveButtonPresetProController : syvelinGui3dBaseProController
{
    public enum EGfxState
    {
        Normal,
        Selected,
        Disable
    }

    // PUBLIC MEMBERS
    //
    public int buttonId { get; set; }
    public Texture image { get; set; }
    public Color imageColor { get; set; } = Color.white;
    public Vector2 imageScale { get; set; } = Vector2.one;
    public Vector2 imageTextureSize { get; set; } = Vector2.one;
    public Vector2 imageTextureOffset { get; set; }
    public Texture imageSelected { get; set; }
    public Color imageSelectedColor { get; set; } = Color.white;
    public Vector2 imageSelectedTextureSize { get; set; } = Vector2.one;
    public Vector2 imageSelectedTextureOffset { get; set; }
    //
    // ENDOF "PUBLIC MEMBERS"

    public override void onAwake(MonoBehaviour behaviour)
    {
        base.onAwake(behaviour);
        _text.anchor = TextAnchor.MiddleCenter;
        _item.selectionCallbacks.onDownCallback += (syvelinSelectionManager.SelectionData oData) => { onGfxState(EGfxState.Selected); };
        _item.selectionCallbacks.onUpCallback += (syvelinSelectionManager.SelectionData oData) => { onGfxState(EGfxState.Normal); };
        _item.selectionCallbacks.onClickedCallback += (syvelinSelectionManager.SelectionData oData) => { onClicked(buttonId); };
    }

    protected virtual void onGfxState(EGfxState eState)
    {
    }

    protected virtual void onClicked(int id)
    {
    }
}
