/*
 * Binds a DynamicWebPage node to a row graphic and turns values from Eve into page loads on the
 * shared web page manager. A value change only enqueues an address. The manager's onUpdate event
 * dequeues and loads one address per call, so loads run on the manager's schedule rather than
 * inside the node callback. Destroy detaches the node and manager handlers, stops the web loader
 * if one is set, and clears references, after which isValid blocks further loads.
 */
using syvelin.Eden;

using static syvelin.Eden.SceneGraph;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System.Threading;

class dynamicWebPageMVController :  IBaseMVController
{
  //-- Private Properties
  private DynamicWebPage            _node;
  private IEveClientController      _eve;
  private syvelinIGui3dEveRowProController _baseGfx;
  private msSceneController _msSceneController;

  msWebLoader web;
  private WebPageManager _webManager;
  /// <summary>
  /// Holds pending addresses in arrival order. Each onUpdate call consumes at most one.
  /// </summary>
  Queue<string> _webPageQueue = new Queue<string>();
  //-- Constructor
  public dynamicWebPageMVController (DynamicWebPage node,
                                     IEveClientController eve,
                                     syvelinIGui3dEveRowProController baseGfx,
                                     msSceneController msSceneController = null)
  {
    _node = node;
    _eve = eve;
    _baseGfx = baseGfx;
    _webManager = msUtility.WebPageManager();
    _msSceneController = msSceneController;
    // The manager subscription is made even when the node or the graphic is null. Destroy removes
    // it.
    _webManager.onUpdate += onUpdate;

    if (_node != null && _baseGfx != null)
    {
      _baseGfx.boldText = _node.boldText;
      _node.onGuiBehaviourChangeCallback += onGuiBehaviourChangeCallback;
      _node.onValueChangeCallback += onValueChangeCallback;
      // Applies the node's current hide and disable state at once, without waiting for a behaviour
      // change.
      onGuiBehaviourChangeCallback(_node);
    }
  }


  //-- Public Properties
  public IEveClientController Eve
  {
    get
    {
      return _eve;
    }
  }

  public syvelinIGui3dEveRowProController BaseGfx
  {
    get
    {
      return _baseGfx;
    }
  }

  //-- IBaseController interface
  public syvelinIGui3dBaseController baseGfx
  {
    get
    {
      return _baseGfx;
    }
  }
  public string referenceID
  {
    get
      {
        if (_node != null)
        {
          return _node.reference;
        }
        return "-1";
      }
  }

  public syvelin.Eden.SceneGraph.Base nodeBase
  {
    get
    {
      return _node;
    }
  }

  public void Destroy()
  {
    if (_node != null)
    {
      _node.onGuiBehaviourChangeCallback -= onGuiBehaviourChangeCallback;
      _node.onValueChangeCallback -= onValueChangeCallback;
    }
    // Without this, the shared manager would keep calling onUpdate on a destroyed controller.
    _webManager.onUpdate -= onUpdate;
    if (web != null)
    {
      web.Stop();
      web = null;
    }
    _eve = null;
    _node = null;
    _baseGfx = null;

  }

  //-- Public functions
  public void UpdatePresentation()
  {
    if (_baseGfx != null)
    {
      _baseGfx.Update();
    }
  }


// Private functions
  private void onGuiBehaviourChangeCallback( syvelin.Eden.SceneGraph.Base sender)
  {
    _baseGfx.IsHide = sender.isHide;
    _baseGfx.IsDisable = sender.isDisable;
  }

  //--
  private bool isValid()
  {
    return (_baseGfx != null && _eve != null && _node != null);
  }

  //--
  private void  onBuildOptions()
  {
    switch (msUtility.editMode)
    {
      case EEditMode.Timer:
      {
      }
      break;
      case EEditMode.EditUI:
      {
        editUIMVController  editUIController = new editUIMVController(_node, _baseGfx, true);
        editUIController.onRemoveClicked   = (editUIMVController sender) =>
        {
          _node.parent.RemoveChild(_node);
          if (_msSceneController != null)
          {
            _msSceneController.RefreshCurrentNode();
          }
        };

      }
      break;
    }
  }

private void onUpdate()
{
  // One address is loaded per update, so two queued values take two manager updates. Nothing loads
  // once isValid fails.
  if (isValid() && _webPageQueue.Count > 0)
    _webManager.Load(_webPageQueue.Dequeue(), Color.white, true);
}

  // the server's value names the page to show: the number of one of the node's links, or an address
  private void onValueChangeCallback(syvelin.Eden.SceneGraph.Base sender, EChanger eChanger)
  {
    int link;
    if (!isValid() || eChanger != EChanger.Eve || string.IsNullOrEmpty(_node.value))
      return;
    // The value is read as a one-based link number. For example, "2" with three urls enqueues
    // urls[1], while "0" or "5" is out of range, so the text itself is enqueued as the address.
    if (int.TryParse(_node.value, out link) && link >= 1 && link <= _node.urls.Count)
      _webPageQueue.Enqueue(_node.urls[link - 1]);
    else
      _webPageQueue.Enqueue(_node.value);
  }

private void  CalculateInsets()
{
}
}
