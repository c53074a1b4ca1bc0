/*
 * Unity component that owns a row-user controller, hands itself to the controller in Awake and
 * forwards OnDestroy to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class syvelinGui3dEveRowUserPro : MonoBehaviour
{
  syvelinGui3dEveRowUserProController _controller = new syvelinGui3dEveRowUserProController();

  public syvelinIGui3dEveRowUserProController syvelinController
  {
    get
    {
      return (_controller);
    }
  }

  private void Awake()
  {
    this.useGUILayout = false;
    _controller.onAwake(this);
  }

  private void OnDestroy()
  {
    _controller.onDestroy();
  }
}
