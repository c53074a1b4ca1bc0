/*
 * Static hub of the GUI framework. Init resets popups and the overlay and adds the selection and
 * keyboard managers to the given behaviour's object; the two cameras are made on first use, and
 * the Create factories put each new widget on its own GameObject on the main layer. Popups form a
 * stack that HideLayerPopUp unwinds back to the main layer, while ShowOverlayCamera replaces any
 * overlay button it holds with one that covers the screen and can call back when tapped. Update
 * forwards screen size changes to the items.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace syvelin.Unity.Gui
{
	// The framework: skin, cameras, layers and popups, the keyboard, and the widget factories.
	public static class System
	{
		/// <summary>
		/// Unity layer numbers for ordinary widgets, the overlay (also the fx camera's layer) and
		/// popups; HideLayerPopUp moves an item from popUpLayerID back to mainLayerID.
		/// </summary>
		public static int mainLayerID = 8;
		public static int overlayLayerID = 9;
		public static int popUpLayerID = 10;
		public static float fontSize = 0.05f;
		public static int frameRate = 60;
		public static bool forceInput;
		/// <summary>
		/// Bit flags; bit 1 enables the blurred texture handed out by GetBluredTextureSetting.
		/// </summary>
		public static int fx;

		public static syvelinGui3dSkin skin = new syvelinGui3dSkin(syvelinEGui3dSkinPro.Eve);
		static syvelinGui3dCamera _mainCamera;
		static syvelinGui3dCamera _fxCamera;
		public static syvelinGui3dCursor sharedCursor = new syvelinGui3dCursor();
		public static syvelinKeyboardManagerController keyboard;
		static syvelinSelectionManager _selection;

		static List<syvelinIGui3dBaseController> _popUps = new List<syvelinIGui3dBaseController>();
		static syvelinIGui3dButtonProController _overlay;
		static OverlayLayerEvent _onOverlayClose;
		static int _screenWidth, _screenHeight;

		public static syvelinGui3dCamera mainCamera
		{
			get
			{
				// Made on first access with the mainLayerID of that moment; msScreen derives the
				// app's width and height from its worldViewDelta.
				if (_mainCamera == null)
					_mainCamera = new syvelinGui3dCamera("mainCamera", mainLayerID);
				return _mainCamera;
			}
		}

		public static syvelinGui3dCamera fxCamera
		{
			get
			{
				if (_fxCamera == null)
					_fxCamera = new syvelinGui3dCamera("fxCamera", overlayLayerID);
				return _fxCamera;
			}
		}

		public static bool isOverlayVisible { get { return _overlay != null; } }

		// Starts the framework on the application's behaviour: frame rate, skin, cameras,
		// the selection manager (touch input) and the keyboard manager.
		public static void Init(MonoBehaviour behaviour, int frameRate, bool forceInput, syvelinEGui3dSkinPro eSkin, int fx)
		{
			System.frameRate = frameRate;
			System.forceInput = forceInput;
			System.fx = fx;
			Application.targetFrameRate = frameRate;
			skin = new syvelinGui3dSkin(eSkin);
			// Init may run more than once: earlier popups and the overlay are forgotten, and
			// earlier managers are destroyed before new ones are added to the behaviour's object.
			_popUps.Clear();
			_overlay = null;
			if (_selection != null)
				Object.Destroy(_selection);
			if (keyboard != null)
				Object.Destroy(keyboard);
			_selection = behaviour.gameObject.AddComponent<syvelinSelectionManager>();
			keyboard = behaviour.gameObject.AddComponent<syvelinKeyboardManagerController>();
			// Storing the current size here keeps Update from reporting a change on the first
			// frame.
			_screenWidth = Screen.width;
			_screenHeight = Screen.height;
			sharedCursor.item = CreateButton().item;
			sharedCursor.item.name = "sharedCursor";
			sharedCursor.item.isActive = false;
		}

		// called each frame by the selection manager: tells the items when the screen changed
		public static void Update()
		{
			// Pixel size is compared, but items get the main camera's world view size. For
			// example, rotating from 1080x1920 to 1920x1080 fires ScreenChanged once.
			if (Screen.width != _screenWidth || Screen.height != _screenHeight)
			{
				_screenWidth = Screen.width;
				_screenHeight = Screen.height;
				syvelinGui3dItem.ScreenChanged(mainCamera.worldViewDelta.x, mainCamera.worldViewDelta.y);
			}
		}

		static T Create<T>(string name) where T : syvelinIGui3dBaseController, new()
		{
			GameObject obj = new GameObject(name);
			obj.layer = mainLayerID;
			// The generic wrapper component creates the controller; callers get its
			// syvelinController, on an object already placed on the main layer.
			return obj.AddComponent<syvelinGui3dPro<T>>().syvelinController;
		}

		public static syvelinIGui3dButtonProController CreateButton() { return Create<syvelinGui3dButtonProController>("button"); }
		public static syvelinIGui3dTextProController CreateText() { return Create<syvelinGui3dTextProController>("text"); }
		public static syvelinIGui3dImageProController CreateImage() { return Create<syvelinGui3dImageProController>("image"); }
		public static syvelinIGui3dListProController CreateList() { return Create<syvelinGui3dListProController>("list"); }
		public static syvelinIGui3dLoaderProController CreateLoader() { return Create<syvelinGui3dLoaderProController>("loader"); }
		public static syvelinIGui3dBarGraphProController CreateBarGraph() { return Create<syvelinGui3dBarGraphProController>("barGraph"); }
		public static syvelinIGui3dDropDownProController CreateDropDown() { return Create<syvelinGui3dDropDownProController>("dropDown"); }
		public static syvelinIGui3dSliderProController CreateSlider() { return Create<syvelinGui3dSliderProController>("slider"); }
		public static syvelinIGui3dNumericPadProController CreateNumbericPad() { return Create<syvelinGui3dNumericPadProController>("numericPad"); }
		public static syvelinIGui3dDaysProController CreateDays() { return Create<syvelinGui3dDaysProController>("days"); }
		public static syvelinIGui3dTitleBarProController CreateTitleBar() { return Create<syvelinGui3dTitleBarProController>("titleBar"); }
		public static syvelinIGui3dYearCalendarProController CreateYearCalendar() { return Create<syvelinGui3dYearCalendarProController>("yearCalendar"); }
		public static syvelinIGui3dEventProController CreateEvent()
		{
			GameObject obj = new GameObject("event");
			obj.layer = mainLayerID;
			return obj.AddComponent<syvelinGui3dEventPro>().syvelinController;
		}
		public static syvelinIGui3dCameraSnapshotProController CreateCameraSnapshot() { return Create<syvelinGui3dCameraSnapshotProController>("cameraSnapshot"); }

		// Shows (or hides) the overlay layer over the main one; with closeOnTap a tap on the
		// overlay's background hides it and raises onClose.
		public static void ShowOverlayCamera(bool show, bool closeOnTap = false, OverlayLayerEvent onClose = null)
		{
			// Any overlay held is destroyed and its callback dropped first, so calling with show
			// false never calls onClose.
			if (_overlay != null)
			{
				Object.Destroy(_overlay.item.gameObject);
				_overlay = null;
			}
			_onOverlayClose = null;
			if (!show)
				return;
			_onOverlayClose = onClose;
			_overlay = CreateButton();
			_overlay.item.name = "_overlay";
			_overlay.item.layer = overlayLayerID;
			_overlay.item.mesh.color = new Color(0, 0, 0, 0.5f);
			_overlay.item.size = new Vector3(mainCamera.worldViewDelta.x, mainCamera.worldViewDelta.y, 0);
			_overlay.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
			_overlay.item.transform.localPosition += new Vector3(0, 0, 1f);
			_overlay.item.isInteractive = closeOnTap;
			_overlay.onClickedCallback += (syvelinIGui3dButtonProController sender) =>
			{
				// Copied before ShowOverlayCamera(false) clears _onOverlayClose, so the callback
				// still runs once the overlay is gone; msUtility passes CloseMessageBox here.
				OverlayLayerEvent close = _onOverlayClose;
				ShowOverlayCamera(false);
				if (close != null)
					close();
			};
		}

		// Shows a popup on the popup layer over everything else.
		public static void ShowLayerPopUp(syvelinIGui3dBaseController popUp)
		{
			// Appends to the stack that HideLayerPopUp pops from, so popups close in reverse order
			// of showing.
			_popUps.Add(popUp);
			popUp.item.layer = popUpLayerID;
		}

		// Hides the last popup shown.
		public static void HideLayerPopUp()
		{
			if (_popUps.Count == 0)
				return;
			syvelinIGui3dBaseController popUp = _popUps[_popUps.Count - 1];
			_popUps.RemoveAt(_popUps.Count - 1);
			// The popup's object may already be destroyed; only a living one is moved back to the
			// main layer, and the stack entry is dropped either way.
			if (popUp.item.gameObject != null)
				popUp.item.layer = mainLayerID;
		}

		public static int popUpCount { get { return _popUps.Count; } }

		// closes the keyboard, delivering what was typed
		public static void HideKeyboard()
		{
			// keyboard stays null until Init, so before then both hide methods do nothing;
			// HideKeyboardWithoutDone differs only by passing false.
			if (keyboard != null)
				keyboard.Hide(true);
		}

		public static void HideKeyboardWithoutDone()
		{
			if (keyboard != null)
				keyboard.Hide(false);
		}

		// Sunday first, as DayOfWeek
		public static string[] GetShortDays()
		{
			// Cloned so the caller gets an array of its own to change.
			return (string[])CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedDayNames.Clone();
		}

		// Where a widget on the overlay takes the blurred picture of the main layer from:
		// the layer to draw on, the fx camera's texture and the widget's part of it.
		static RenderTexture _blurTexture;
		/// <summary>
		/// Returns false with the defaults (overlay layer, no texture, zero offset, unit size) when
		/// fx bit 1 is off or there is no controller.
		/// </summary>
		public static bool GetBluredTextureSetting(syvelinIGui3dBaseController controller, out int layer, out RenderTexture texture, out Vector2 offset, out Vector2 size)
		{
			layer = overlayLayerID;
			texture = null;
			offset = Vector2.zero;
			size = Vector2.one;
			if ((fx & 1) == 0 || controller == null)
				return false;
			if (_blurTexture == null)
				_blurTexture = new RenderTexture(Mathf.Max(1, Screen.width), Mathf.Max(1, Screen.height), 0);
			texture = _blurTexture;
			Vector2 view = mainCamera.worldViewDelta;
			Vector3 position = controller.item.transform.position;
			// Size and offset are fractions of the main camera's world view, with the position
			// shifted by half the view, and subtracting size.y treats the position as the item's
			// top-left corner. For example, with a view of 10x6 and an item of 2x1 at (1, 0), size
			// is (0.2, 0.167) and offset is ((1+5)/10, (0+3)/6 - 0.167) = (0.6, 0.333).
			size = new Vector2(controller.item.size.x / view.x, controller.item.size.y / view.y);
			offset = new Vector2((position.x + view.x / 2f) / view.x, (position.y + view.y / 2f) / view.y - size.y);
			return true;
		}
	
		// The Eve factory's state: the scene graph node of the page shown (set by the app as it moves).
		public class eveFactorySystem
		{
			/// <summary>
			/// A single shared instance, made on the first call; the selected node is null until
			/// setSelectedSceneGraphNode.
			/// </summary>
			static eveFactorySystem _instance;
			syvelin.Eden.SceneGraph.Base _selected;

			public static eveFactorySystem instance()
			{
				if (_instance == null)
					_instance = new eveFactorySystem();
				return _instance;
			}

			public syvelin.Eden.SceneGraph.Base getSelectedSceneGraphNode() { return _selected; }
			public void setSelectedSceneGraphNode(syvelin.Eden.SceneGraph.Base node) { _selected = node; }
		}
	}
}
