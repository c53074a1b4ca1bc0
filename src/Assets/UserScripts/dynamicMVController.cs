/*
 * Binds a scene-graph Dynamic node to a selectable list graphic whose entries come from the node's
 * JSON value. parseJson reads an object holding "type" and "data", where "data" is a flat list of
 * alternating id and name strings. These become StringListDataModel or FormListDataModel entries,
 * and each is added to the graphic with the node's first icon. For "formlist", an optional
 * "destinationComponentID" names an Info component in the same scene; picking an entry writes that
 * entry's id into the component, and Model changes on the component are dispatched to the Eve
 * client. The constructor parses the initial value, Eve updates re-parse it, and Destroy removes
 * the node, destination and edit-mode subscriptions.
 */
using UnityEngine;
using syvelin.Eden;
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using System.Collections.Generic;
using Config;

public class dynamicMVController : IBaseMVController
{
  private syvelin.Eden.SceneGraph.Dynamic     _dynamicNode;
  private syvelin.Eden.IEveClientController      _eve;
  private syvelinIGui3dEveDynamicProController _dynamicGfx;
  private msSceneController _msSceneController;
  /// <summary>
  /// Supplies the icon textures. While it is null, parseJson builds the lists but adds no items to
  /// the graphic.
  /// </summary>
  private ResourcesManager _m_resources;
  /// <summary>
  /// Both lists are rebuilt on every non-empty parse. Items are added to the graphic in list order,
  /// so list index i matches graphic item i.
  /// </summary>
  private List<StringListDataModel> stringList = new List<StringListDataModel>();
  private List<FormListDataModel> formList = new List<FormListDataModel>();

  /// <summary>
  /// The Info component that receives the selected id. It is set only by a "formlist" value whose
  /// destination reference resolves to an Info.
  /// </summary>
  private Info _destinationComponentID = null;

  //
  public dynamicMVController (syvelin.Eden.SceneGraph.Dynamic  dynamicNode,
                                 syvelin.Eden.IEveClientController eve,
                                 syvelinIGui3dEveDynamicProController dynamicGfx,
                                 ResourcesManager m_resources,
                                 msSceneController msSceneController = null)
  {
    _dynamicNode = dynamicNode;
    _eve = eve;
    _dynamicGfx = dynamicGfx;
    _msSceneController = msSceneController;
    _m_resources = m_resources;
    onChangeEditMode(msUtility.editMode);
    msUtility.onChangeEditMode += onChangeEditMode;

    if (_dynamicNode != null && _dynamicGfx != null)
    {
      _dynamicGfx.baseItemRow.boldText = _dynamicNode.boldText;
      _dynamicNode.onGuiBehaviourChangeCallback  += onGuiBehaviourChangeCallback;
      _dynamicNode.onValueChangeCallback         += onValueChangeCallback;
      _dynamicGfx.onSelectionChangedCallback += (syvelinIGui3dEveDynamicProController sender) => 
      {
        // A selection made while no destination is set changes nothing.
        if(_destinationComponentID != null)
        {
          // formList is checked first. parseJson clears both lists, so after a "stringlist" value
          // formList is empty and the stringList branch is used. For example, selectedItem 2 with
          // three form entries writes formList[2].id.
          if(formList.Count > sender.selectedItem)
          {
            _destinationComponentID.SetValue(formList[sender.selectedItem].id);
          }
          else if(stringList.Count > sender.selectedItem)
          {
            _destinationComponentID.SetValue(stringList[sender.selectedItem].id); 
          }       
        }
      };
      _dynamicNode.ComputeGuiBehaviour();
      _dynamicGfx.onClickComponentCallback       += onBuildOptions;
      // Fills the list from the initial value. A null or empty value just clears the graphic.
      parseJson(_dynamicNode.value);
    }
  }


  //--
  public Dynamic DynamicNode
  {
    get
    {
      return _dynamicNode;
    }
  }

  //--
  public IEveClientController Eve
  {
    get
    {
      return _eve;
    }
  }

  //--
  public syvelinIGui3dEveDynamicProController DynamicGfx
  {
    get
    {
      return _dynamicGfx;
    }
  }

  //-- IBaseController interface
  public syvelinIGui3dBaseController baseGfx
  {
    get
    {
      return _dynamicGfx;
    }
  }

  //--
  public string referenceID
  {
    get
      {
        if (_dynamicNode != null)
        {
          return _dynamicNode.reference;
        }
        return "-1";
      }
  }

  //--
  public syvelin.Eden.SceneGraph.Base nodeBase
  {
    get
    {
      return _dynamicNode;
    }
  }

  //--
  public void Destroy()
  {
    msUtility.onChangeEditMode -= onChangeEditMode;
    // Unsubscribing from the destination component keeps it from calling into this controller
    // after teardown.
    if (_destinationComponentID != null)
    {
      _destinationComponentID.onValueChangeCallback         -= onDestinationComponentIDValueChangeCallback;
    }
    if (_dynamicNode != null)
    {
      _dynamicNode.onValueChangeCallback         -= onValueChangeCallback;
      _dynamicNode.onGuiBehaviourChangeCallback  -= onGuiBehaviourChangeCallback;
    }
    _eve                            = null;
    _dynamicNode                 = null;
    _dynamicGfx                  = null;
  }

  //--
  public void UpdatePresentation()
  {
    if (_dynamicGfx != null)
    {
      _dynamicGfx.Update();
    }
  }

  //--
  private void onGuiBehaviourChangeCallback( syvelin.Eden.SceneGraph.Base sender)
  {
    _dynamicGfx.IsHide = sender.isHide;
    _dynamicGfx.IsDisable = sender.isDisable;
  }

  //--
  private void onValueChangeCallback( syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
  {
    if (!isValid())
    {
      return;
    }

    syvelin.Eden.SceneGraph.Dynamic  dynamicNode = sender as syvelin.Eden.SceneGraph.Dynamic;

    switch (eChanger)
    {
      case EChanger.Model:
        _eve.DispatchNodeValue(sender);
        break;

      case EChanger.Eve:
        // Eve updates rebuild the whole list, reading the node's current value and not the sender.
        parseJson(_dynamicNode.value);
        break;
    }
  }
  //--
  private void onDestinationComponentIDValueChangeCallback( syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
  {
    if (!isValid())
    {
      return;
    }

    syvelin.Eden.SceneGraph.Info  destinationComponentIDNode = sender as syvelin.Eden.SceneGraph.Info;

    switch (eChanger)
    {
      // Only Model changes on the destination go out to Eve. Eve changes need no action here.
      case EChanger.Model:
        _eve.DispatchNodeValue(sender);
        break;

      case EChanger.Eve:
        break;
    }
  }

  /// <summary>
  /// Info, Normal and Recording clear timer mode, and the five timer, edit and calendar modes set
  /// it. Other modes leave it unchanged.
  /// </summary>
  private void onChangeEditMode( EEditMode mode)
  {
    switch (mode)
    {
      case EEditMode.Info:
      {
        if (_dynamicGfx != null)
        {
          _dynamicGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Normal:
      {
        if (_dynamicGfx != null)
        {
          _dynamicGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Recording:
      {
        if (_dynamicGfx != null)
        {
          _dynamicGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Timer:
      case EEditMode.EditUI:
      case EEditMode.ForceTimer:
      case EEditMode.Favorites:
      case EEditMode.TimerCalendar:
      {
        if (_dynamicGfx != null)
        {
          _dynamicGfx.isTimerMode = true;
        }
      }
      break;
    }
  }


  //--
  private bool isValid()
  {
    return (_dynamicGfx != null && _eve != null && _dynamicNode != null);
  }

  //--
  private void onBuildOptions()
  {
    // Only EditUI mode opens the edit UI. The Timer case and any unlisted mode do nothing.
    switch (msUtility.editMode)
    {
      case EEditMode.Timer:
      break;
      case EEditMode.EditUI:
      {
        // The remove action detaches the node from its parent and refreshes the scene controller
        // when there is one.
        editUIMVController  editUIController = new editUIMVController(_dynamicNode, _dynamicGfx, true);
        editUIController.onRemoveClicked   = (editUIMVController sender) =>
        {
          _dynamicNode.parent.RemoveChild(_dynamicNode);
          if (_msSceneController != null)
          {
            _msSceneController.RefreshCurrentNode();
          }
        };

      }
      break;
    }
  }

  //--
  private void parseJson(string value)
  {
    // A null or empty value skips parsing and clears the graphic's items. The two model lists keep
    // their previous contents.
    if (!string.IsNullOrEmpty(value))
    {
      stringList.Clear();
      formList.Clear();
      // fastJSON returns objects as dictionaries and arrays as List<object>. A root that isn't an
      // object gives null here, and the graphic is left untouched.
      Dictionary<string, object> dict = fastJSON.JSON.Parse(value) as Dictionary<string, object>;
      if(dict != null && dict.ContainsKey("data") && dict.ContainsKey("type"))
      {
        List<object> data = dict["data"] as List<object>;
        string type = dict["type"] as string;
        // The graphic is cleared once both keys are present. A type other than the two handled
        // below leaves it empty.
        _dynamicGfx.ClearAllItems();
        switch (type)
        {
          case "stringlist":      
            stringList = new List<StringListDataModel>();
            // Entries are read in id/name pairs. For example, ["a","Alpha","b","Beta"] yields the
            // models (a, Alpha) and (b, Beta).
            for(int i = 0; i < data.Count; i+=2)
            {
              StringListDataModel model = new StringListDataModel();
              model.id = data[i] as string;
              model.name = data[i+1] as string;
              stringList.Add(model);
            }
           foreach (StringListDataModel model in stringList)
          {
            if (_m_resources != null && _dynamicNode != null)
            {
              // Every item gets the same icon: the first icon's Color32 converted to Color, its
              // texture looked up by srcId, and its texture transform.
              _dynamicGfx.AddItem(model.name, (Color)new Color32(_dynamicNode.icons[0].color.r, _dynamicNode.icons[0].color.g, _dynamicNode.icons[0].color.b, _dynamicNode.icons[0].color.a), _m_resources.GetTexture2D(_dynamicNode.icons[0].srcId), msUtility.textureTransform(_dynamicNode.icons[0].textureTransform.size, _dynamicNode.icons[0].textureTransform.offset));
            }
          }
          // A string list always starts with the first entry selected.
          _dynamicGfx.selectedItem = 0;
          _dynamicGfx.Update();
          break;
          case "formlist":
           // The previous destination is detached first, so re-parsing never leaves two handlers
           // on it. If the new value names no destination, the field keeps the old component but
           // without the handler.
           if(_destinationComponentID != null)
          {
            _destinationComponentID.onValueChangeCallback         -= onDestinationComponentIDValueChangeCallback;
          }
          formList = new List<FormListDataModel>();
            int selectedValue=0;
            string destinationComponentID = string.Empty;

            if(dict.ContainsKey("defaultIndex"))
            {
              // ToString lets both a JSON number and a numeric string parse. On failure TryParse
              // sets selectedValue to 0, so the first entry is selected.
              int.TryParse(dict["defaultIndex"].ToString(),out selectedValue);
            }
            if(dict.ContainsKey("destinationComponentID"))
            {
              destinationComponentID = dict["destinationComponentID"].ToString();
              if(!string.IsNullOrEmpty(destinationComponentID))
              {
                // The reference is resolved within the node's scene. A component that isn't an
                // Info comes back null here and is not subscribed.
                _destinationComponentID = _dynamicNode.scene.GetComponentByReference(destinationComponentID) as syvelin.Eden.SceneGraph.Info;
                if(_destinationComponentID != null)
                {
                  _destinationComponentID.onValueChangeCallback         += onDestinationComponentIDValueChangeCallback;
                }
              }
            }
            for(int i = 0; i < data.Count; i+=2)
            {
              FormListDataModel model = new FormListDataModel();
              model.id = data[i] as string;
              model.name = data[i+1] as string;
              formList.Add(model);
            }

           foreach (FormListDataModel model in formList)
          {
            if (_m_resources != null && _dynamicNode != null)
            {
              _dynamicGfx.AddItem(model.name, (Color)new Color32(_dynamicNode.icons[0].color.r, _dynamicNode.icons[0].color.g, _dynamicNode.icons[0].color.b, _dynamicNode.icons[0].color.a), _m_resources.GetTexture2D(_dynamicNode.icons[0].srcId), msUtility.textureTransform(_dynamicNode.icons[0].textureTransform.size, _dynamicNode.icons[0].textureTransform.offset));
            }
          }
          // The selection comes from defaultIndex, or 0 when it is missing or unreadable.
          _dynamicGfx.selectedItem = selectedValue;
          _dynamicGfx.Update();
           break;
        }
      }
    }
    else
    {
      _dynamicGfx.ClearAllItems();
    }
    
  }
}
