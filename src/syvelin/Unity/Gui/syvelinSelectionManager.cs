/*
 * Keeps one touch in _current, from a press that hits an active, interactive item until the
 * release. It sends Down, at most one LongDown, Up, and then Clicked unless a long down or a swipe
 * took its place. Every phase goes through Dispatch, which also notifies ancestor items.
 */
using UnityEngine;

// Polls the touch (mouse button 0) each frame, finds the syvelinGui3dItem under it through
// Physics.Raycast and calls its selectionCallbacks: down, up, click and, after a hold, long down.
public class syvelinSelectionManager : MonoBehaviour
{
	public enum EPhase
	{
		Down,
		Up,
		Clicked,
		LongDown
	}

	public class SelectionData
	{
		public EPhase phase;
		public GameObject gameObject;
		public syvelinGui3dItem item;
		public Vector3 point;
		public Vector3 screenPosition;
	}

	public delegate void SelectionEvent(SelectionData oData);

	public class SelectionCallbacks
	{
		public bool enableLongDown = false;
		public bool parentNotify = false;
		public SelectionEvent onDownCallback;
		public SelectionEvent onUpCallback;
		public SelectionEvent onClickedCallback;
		public SelectionEvent onLongDownCallback;
		public SelectionEvent onChildrenNotify;

		// calls the callback of the phase oData carries
		public void Parse(SelectionData oData, GameObject obj)
		{
			SelectionEvent e = null;
			switch (oData.phase)
			{
				case EPhase.Down: e = onDownCallback; break;
				case EPhase.Up: e = onUpCallback; break;
				case EPhase.Clicked: e = onClickedCallback; break;
				case EPhase.LongDown: e = enableLongDown ? onLongDownCallback : null; break;
			}
			if (e != null)
				e(oData);
		}
	}

	public static float longDownTime = 0.8f;

	SelectionData _current;
	float _downTime;
	bool _longDownDone;

	// sends oData to the item's callbacks and, where asked, to the parent items
	public static void Dispatch(syvelinGui3dItem item, SelectionData oData)
	{
		item.selectionCallbacks.Parse(oData, item.gameObject);
		syvelinGui3dItem child = item;
		// Climbs while the level just reached has selectable.parentNotify set, and stops at the
		// first transform parent that syvelinGui3dItem.Find does not resolve.
		while (child.selectable.parentNotify && child.transform.parent != null)
		{
			syvelinGui3dItem parent = syvelinGui3dItem.Find(child.transform.parent.gameObject);
			if (parent == null)
				break;
			if (parent.selectable.onChildrenNotify != null)
				parent.selectable.onChildrenNotify(oData);
			child = parent;
		}
	}

	void Update()
	{
		// Ticks the GUI system every frame, whether or not a touch is in progress.
		syvelin.Unity.Gui.System.Update();
		if (Input.GetMouseButtonDown(0))
		{
			_current = null;
			Camera camera = syvelin.Unity.Gui.System.mainCamera.camera;
			RaycastHit hit;
			if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider != null)
			{
				syvelinGui3dItem item = syvelinGui3dItem.Find(hit.collider.gameObject);
				if (item != null && item.isInteractive && item.gameObject.activeInHierarchy)
				{
					_current = new SelectionData();
					_current.item = item;
					_current.gameObject = item.gameObject;
					_current.point = hit.point;
					_current.screenPosition = Input.mousePosition;
					_downTime = Time.time;
					_longDownDone = false;
					Send(EPhase.Down);
				}
			}
		}
		else if (_current != null && Input.GetMouseButton(0) && !_longDownDone && _current.item.selectionCallbacks.enableLongDown && Time.time - _downTime >= longDownTime)
		{
			// Set before sending so LongDown fires once per touch and Clicked is skipped at
			// release. With a press at 10.0 s and longDownTime 0.8, the first frame at or after
			// 10.8 s sends it.
			_longDownDone = true;
			Send(EPhase.LongDown);
		}

		// Testing !GetMouseButton as well ends the touch on any frame where the button is up, even
		// without a release event.
		if (_current != null && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0)))
		{
			Send(EPhase.Up);
			if (!_longDownDone && !Gesture())
				Send(EPhase.Clicked);
			_current = null;
		}
	}

	// on a gesturable item a touch that moved sideways far enough is a swipe, not a click
	bool Gesture()
	{
		syvelinGui3dItem item = _current.item;
		if (!item.isGesturable)
			return false;
		float dx = Input.mousePosition.x - _current.screenPosition.x;
		// Only horizontal travel counts, as a share of screen width. Were gestureDistance 0.1 on a
		// 1080-pixel screen, a move of 108 pixels or more would be a swipe.
		if (Mathf.Abs(dx) < syvelinGestureCallbacks.gestureDistance * Screen.width)
			return false;
		if (item.onGestureCallback != null)
			item.onGestureCallback(item, dx < 0 ? syvelinGestureCallbacks.EGesture.Left : syvelinGestureCallbacks.EGesture.Right);
		return true;
	}

	void Send(EPhase phase)
	{
		// One SelectionData object serves every phase of a touch, so a callback that keeps it will
		// see its phase change.
		_current.phase = phase;
		Dispatch(_current.item, _current);
	}
}
