/*
 * Shows one account as a picture and its name, with edit and favourite buttons on the right that
 * stay hidden until a long press. setData stores the account in a LoginDataModel and pushes its
 * picture, colours and favourite flag into the child buttons. update_presentation then lays
 * everything out for rowStyle. Edit hides the options before raising onEditClicked; favourite
 * writes the toggle's state into the data before raising onFavoriteClick.
 */
using UnityEngine;

// An account of the login page: its picture and name; a tap logs in, a long press shows its
// options (edit, favourite) and Hide puts them away.
public class syvelinGui3dEveLoginRowProController : syvelinIGui3dEveLoginRowProController, syvelinIGui3dBaseController
{
    // PRIVATE MEMBERS
    //
    private syvelinGui3dButtonProController _base = new syvelinGui3dButtonProController();

    /// <summary>
    /// All three are created in onAwake; update_presentation checks _favorite, the last one
    /// created, before laying out.
    /// </summary>
    private syvelinIGui3dButtonProController _image;
    private syvelinIGui3dButtonProController _edit;
    private syvelinIGui3dButtonProController _favorite;

    /// <summary>
    /// Null until setData; ID gives an empty string until then.
    /// </summary>
    private LoginDataModel _data;
    private ELoginRowStyle _rowStyle = ELoginRowStyle.Normal;
    /// <summary>
    /// Set by a long press and cleared by Hide; it drives whether both option buttons are active.
    /// </summary>
    private bool _optionsVisible = false;

    private syvelinGui3dEveLoginRowProEvent _onLogin;
    private syvelinGui3dEveLoginRowProEvent _onEditClicked;
    private syvelinGui3dEveLoginRowProEvent _onShowAnimation;
    private syvelinGui3dEveLoginRowProFavoriteEvent _onFavoriteClick;
    //
    // ENDOF "PRIVATE MEMBERS"

    // PUBLIC FUNCTIONS
    //
    public syvelinIGui3dItem item { get { return _base.item; } }
    public syvelinIGui3dMeshText text { get { return _base.text; } }
    public float zHeight { get { return _base.zHeight; } }

    // the account's name, unique among the accounts
    public string ID
    {
        get { return _data != null ? _data.name : string.Empty; }
    }

    public LoginDataModel data
    {
        get { return _data; }
    }

    public ELoginRowStyle rowStyle
    {
        get { return _rowStyle; }
        set { _rowStyle = value; update_presentation(); }
    }

    public syvelinGui3dEveLoginRowProEvent onLogin
    {
        get { return _onLogin; }
        set { _onLogin = value; }
    }

    public syvelinGui3dEveLoginRowProEvent onEditClicked
    {
        get { return _onEditClicked; }
        set { _onEditClicked = value; }
    }

    public syvelinGui3dEveLoginRowProEvent onShowAnimation
    {
        get { return _onShowAnimation; }
        set { _onShowAnimation = value; }
    }

    public syvelinGui3dEveLoginRowProFavoriteEvent onFavoriteClick
    {
        get { return _onFavoriteClick; }
        set { _onFavoriteClick = value; }
    }

    public void Update()
    {
        _base.Update();
        update_presentation();
    }

    public void onAwake(MonoBehaviour behaviour)
    {
        _base.onAwake(behaviour);
        // Turns on long-press detection so onLongDownCallback can fire.
        _base.longDown = true;
        item.mesh.texture = null;
        item.onSizeChangedCallback += (syvelinIGui3dItem oObj, Vector3 newSize, Vector3 previousSize) => { update_presentation(); };
        item.onLayerChangedCallback += (GameObject oObj, int previousLayer) =>
        {
            _image.item.layer = _edit.item.layer = _favorite.item.layer = oObj.layer;
        };
        item.onTransparencyCallback += (float transparency) =>
        {
            _image.item.transparency = _edit.item.transparency = _favorite.item.transparency = transparency;
        };

        _base.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            if (_onLogin != null)
                _onLogin(this);
        };
        _base.onLongDownCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // The options are laid out before onShowAnimation is raised, so its handler sees them
            // visible.
            _optionsVisible = true;
            update_presentation();
            if (_onShowAnimation != null)
                _onShowAnimation(this);
        };

        _image = syvelinGui3dSystem.CreateButton();
        _image.item.name = "_image";
        _image.item.transform.parent = item.transform;
        _image.text.text = string.Empty;
        // The picture is for display only; presses go to the row itself.
        _image.item.isInteractive = false;

        _edit = syvelinGui3dSystem.CreateButton();
        _edit.item.name = "_edit";
        _edit.item.transform.parent = item.transform;
        _edit.text.text = msUtility.Translate("Edit");
        _edit.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // The options are put away first, then the edit handler runs.
            Hide();
            if (_onEditClicked != null)
                _onEditClicked(this);
        };

        _favorite = syvelinGui3dSystem.CreateButton();
        _favorite.item.name = "_favorite";
        _favorite.item.transform.parent = item.transform;
        _favorite.toggle = true;
        _favorite.text.text = msUtility.Translate("Favourite");
        _favorite.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
        {
            // Copies the toggle's new state into the account data, so data.isFavorite follows the
            // button.
            _data.isFavorite = sender.selected;
            if (_onFavoriteClick != null)
                _onFavoriteClick(this, sender.selected);
        };
    }

    public void onDestroy()
    {
        _base.onDestroy();
    }

    public void setData(string name, string ip, string username, string password, Texture2D image, Color32 nameColor, Color32 imageColor, bool isFavourite)
    {
        // A new model replaces any previous data each time setData is called.
        _data = new LoginDataModel(name, ip, password, username, imageColor, nameColor, image, isFavourite);
        text.text = name;
        text.color = nameColor;
        _image.item.mesh.texture = image;
        _image.item.mesh.color = imageColor;
        _favorite.selected = isFavourite;
        update_presentation();
    }

    // puts the options away
    public void Hide()
    {
        _optionsVisible = false;
        update_presentation();
    }
    //
    // ENDOF "PUBLIC FUNCTIONS"

    // PRIVATE FUNCTIONS
    //
    // Normal: the picture on the left of the name; Small: a card, the picture over the name.
    // The options cover the right of the row.
    private void update_presentation()
    {
        // Skips layout until onAwake has created the buttons.
        if (_favorite == null)
            return;

        Vector3 size = item.size;
        if (_rowStyle == ELoginRowStyle.Small)
        {
            // Small example: for a row of 2 by 1, the picture is 2 by 0.7 at the top and the name
            // fills 2 by 0.3 at y -0.7.
            _image.item.size = new Vector3(size.x, size.y * 0.7f);
            _image.item.transform.localPosition = new Vector3(0, 0, -0.001f);
            text.containerSize = new Vector3(size.x, size.y * 0.3f);
            text.offset = new Vector3(0, -size.y * 0.7f);
        }
        else
        {
            // Normal example: for a row of 3 by 1, the picture is a 1 by 1 square at the left and
            // the name fills 2 by 1 from x 1.
            _image.item.size = new Vector3(size.y, size.y);
            _image.item.transform.localPosition = new Vector3(0, 0, -0.001f);
            text.containerSize = new Vector3(size.x - size.y, size.y);
            text.offset = new Vector3(size.y, 0);
        }
        text.fontSize = msUtility.CalculateHeightRow() * 0.3f;
        text.Update();
        _image.item.mesh.Update();

        _edit.item.isActive = _favorite.item.isActive = _optionsVisible;
        // Each option is a quarter of the row wide: for width 4, favourite starts at x 2 and edit
        // at x 3, both at z -0.002, above the picture at -0.001.
        _edit.item.size = _favorite.item.size = new Vector3(size.x / 4f, size.y);
        _favorite.item.transform.localPosition = new Vector3(size.x / 2f, 0, -0.002f);
        _edit.item.transform.localPosition = new Vector3(size.x * 3f / 4f, 0, -0.002f);
        _edit.Update();
        _favorite.Update();
    }
    //
    // ENDOF "PRIVATE FUNCTIONS"
}
