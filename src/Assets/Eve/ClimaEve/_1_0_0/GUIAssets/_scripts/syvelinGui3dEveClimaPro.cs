/*
 * Holds one controller, hands it this behaviour on Awake and tears it down on OnDestroy; two
 * coroutines step the controller's Tuner value after a one-second wait.
 */
using UnityEngine;
using System.Collections;

public class syvelinGui3dEveClimaPro : MonoBehaviour {

	syvelinGui3dEveClimaProController _controller = new syvelinGui3dEveClimaProController();
	
	public syvelinIGui3dEveClimaProController syvelinController{
		get{ return _controller; }
	}

	void Awake(){		
		useGUILayout = false;
		_controller.onAwake(this);
    }

	void OnDestroy(){
		_controller.onDestroy();
	}

	/// <summary>
	/// After one second, lowers the Tuner value by its increment every 0.1 seconds and runs until
	/// the coroutine is stopped or the object is destroyed.
	/// </summary>
	IEnumerator co_Decrement()
	{		
		yield return new WaitForSeconds(1);
		while (true)
		{
			 double cValue = _controller.Tuner.GetValue();
			 cValue -= _controller.Tuner.increment;
			 _controller.Tuner.SetValue(cValue); // decrement tuning controller number value by its increment

			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Same timing as co_Decrement, but adds the increment.
	/// </summary>
	IEnumerator co_Increment()
	{
		yield return new WaitForSeconds(1);
		while (true)
		{
			 double cValue = _controller.Tuner.GetValue();
			 cValue += _controller.Tuner.increment;
			 _controller.Tuner.SetValue(cValue); // increment tuning controller number value by its increment
		
			yield return new WaitForSeconds(0.1f);
		}
	}

}
