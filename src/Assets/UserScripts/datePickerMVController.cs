using UnityEngine;
using syvelinIGui3d;
using syvelin.Unity;

using syvelin.Eden;
using static syvelin.Eden.SceneGraph;

public class datePickerMVController : IBaseMVController
{
  private syvelin.Eden.SceneGraph.DatePicker     _datePickerNode;
  private syvelin.Eden.IEveClientController      _eve;
  private syvelinIGui3dEveRowDatePickerProController _datePickerGfx;
  private syvelinIGui3dEveDatePickerProController _datePickerPopUp;
  private msSceneController _msSceneController;
  //
  public datePickerMVController (syvelin.Eden.SceneGraph.DatePicker  datePickerNode,
                                 syvelin.Eden.IEveClientController eve,
                                 syvelinIGui3dEveRowDatePickerProController datePickerGfx,
                                 msSceneController msSceneController = null)
  {
    _datePickerNode = datePickerNode;
    _eve = eve;
    _datePickerGfx = datePickerGfx;
    _msSceneController = msSceneController;

    onChangeEditMode(msUtility.editMode);
    msUtility.onChangeEditMode += onChangeEditMode;

    if (_datePickerNode != null && _datePickerGfx != null)
    {
      _datePickerGfx.baseItemRow.boldText = _datePickerNode.boldText;
      _datePickerNode.onGuiBehaviourChangeCallback  += onGuiBehaviourChangeCallback;
      _datePickerNode.onValueChangeCallback         += onValueChangeCallback;
      _datePickerGfx.onDatePickerPopUpClick += (syvelinIGui3dEveRowDatePickerProController sender) =>
      {
        _datePickerPopUp          = msFactory.CreateDatePicker(_datePickerNode.name);
        _datePickerPopUp.item.size= new Vector3(msScreen.AppWidth, msScreen.AppHeight);
        _datePickerPopUp.item.AlignToScreen(msScreen.AlignmentMode);
        _datePickerPopUp.item.transform.localPosition = new Vector3(_datePickerPopUp.item.transform.localPosition.x,
                                                                   _datePickerPopUp.item.transform.localPosition.y,-1);
        _datePickerPopUp.item.layer                = _datePickerGfx.item.layer;
        _datePickerPopUp.SetValue(_datePickerNode.value);
        _datePickerPopUp.onBackCallback = (syvelinIGui3dEveDatePickerProController senders) =>
        {
          if(_datePickerPopUp != null)
          {
            _datePickerNode.SetValue(_datePickerPopUp.GetValue());
            Object.Destroy(_datePickerPopUp.item.gameObject);
            _datePickerPopUp = null;
          }
        };
        _datePickerPopUp.Update();


      };
      _datePickerGfx.onClickComponentCallback       += onBuildOptions;
      _datePickerNode.ComputeGuiBehaviour();
    }
  }


  //--
  public DatePicker PulseNode
  {
    get
    {
      return _datePickerNode;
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
  public syvelinIGui3dEveRowDatePickerProController PulseGfx
  {
    get
    {
      return _datePickerGfx;
    }
  }

  //-- IBaseController interface
  public syvelinIGui3dBaseController baseGfx
  {
    get
    {
      return _datePickerGfx;
    }
  }

  //--
  public string referenceID
  {
    get
      {
        if (_datePickerNode != null)
        {
          return _datePickerNode.reference;
        }
        return "-1";
      }
  }

  //--
  public syvelin.Eden.SceneGraph.Base nodeBase
  {
    get
    {
      return _datePickerNode;
    }
  }

  //--
  public void Destroy()
  {
    msUtility.onChangeEditMode -= onChangeEditMode;
    if (_datePickerNode != null)
    {
      _datePickerNode.onValueChangeCallback         -= onValueChangeCallback;
      _datePickerNode.onGuiBehaviourChangeCallback  -= onGuiBehaviourChangeCallback;
    }

    _eve                            = null;
    _datePickerNode                 = null;
    _datePickerGfx                  = null;
  }

  //--
  public void UpdatePresentation()
  {
    if (_datePickerGfx != null)
    {
      _datePickerGfx.Update();
    }
  }

  //--
  private void onGuiBehaviourChangeCallback( syvelin.Eden.SceneGraph.Base sender)
  {
    _datePickerGfx.IsHide = sender.isHide;
    _datePickerGfx.IsDisable = sender.isDisable;
  }

  //--
  private void onValueChangeCallback( syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
  {
    if (!isValid())
    {
      return;
    }

    syvelin.Eden.SceneGraph.DatePicker  datePickerNode = sender as syvelin.Eden.SceneGraph.DatePicker;

    switch (eChanger)
    {
      case EChanger.Model:
        _eve.DispatchNodeValue(sender);
        _datePickerGfx.baseItemRow.isFeedbackBarVisible = sender.isWaitingResponse;
        break;

      case EChanger.Eve:
      _datePickerGfx.baseItemRow.isFeedbackBarVisible = sender.isWaitingResponse;
        if (_datePickerPopUp != null)
        {
          _datePickerPopUp.SetValue(datePickerNode.value);
        }
        break;
    }
  }


  //--
  private void onChangeEditMode( EEditMode mode)
  {
    switch (mode)
    {
      case EEditMode.Info:
      {
        if (_datePickerGfx != null)
        {
          _datePickerGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Normal:
      {
        if (_datePickerGfx != null)
        {
          _datePickerGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Recording:
      {
        if (_datePickerGfx != null)
        {
          _datePickerGfx.isTimerMode = false;
        }
      }
      break;
      case EEditMode.Timer:
      case EEditMode.EditUI:
      case EEditMode.ForceTimer:
      case EEditMode.Favorites:
      case EEditMode.TimerCalendar:
      {
        if (_datePickerGfx != null)
        {
          _datePickerGfx.isTimerMode = true;
        }
      }
      break;
    }
  }



  //--
  private bool isValid()
  {
    return (_eve != null && _datePickerGfx != null && _datePickerNode != null);
  }

  //--
  private void onBuildOptions()
  {
    switch (msUtility.editMode)
    {
      case EEditMode.Timer:
      break;
      case EEditMode.EditUI:
      {
        editUIMVController  editUIController = new editUIMVController(_datePickerNode, _datePickerGfx, true);
        editUIController.onRemoveClicked   = (editUIMVController sender) =>
        {
          _datePickerNode.parent.RemoveChild(_datePickerNode);
          if (_msSceneController != null)
          {
            _msSceneController.RefreshCurrentNode();
          }
        };

      }
      break;
    }
  }
}
