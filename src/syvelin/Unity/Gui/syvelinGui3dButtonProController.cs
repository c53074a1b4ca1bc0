/*
 * Each press flows from the item's selection callbacks through these handlers: they update
 * gfxState through SetGfxState, which is the only place onGfxStateCallback is raised, and then
 * they call the matching public callback. The visual state therefore follows the touch: down marks
 * it Selected, up clears it for a plain button, and a hold marks it LongDown. For a toggle button
 * the click itself decides the state, so up leaves it alone.
 */
using UnityEngine;

namespace syvelin.Unity.Gui
{
	// A button: down, up and click come from its item's selectionCallbacks; a toggle button
	// flips selected on each click (raising onSelectCallback); with longDown a hold raises
	// onLongDownCallback instead of a click.
	public class syvelinGui3dButtonProController : syvelinGui3dBaseProController, syvelinIGui3dButtonProController
	{
		public enum EGfxState
		{
			Normal,
			Selected,
			NotSelected,
			LongDown,
			Disable,
			OnNone,
			released
		}

		bool _selected;
		bool _longDown;
		/// <summary>
		/// Stays Normal until the first press or the first time selected is set.
		/// </summary>
		EGfxState _gfxState = EGfxState.Normal;

		public bool toggle { get; set; }
		public string label { get { return _text.text; } set { _text.text = value; } }
		public EGfxState gfxState { get { return _gfxState; } }
		public syvelinGui3dButtonProEvent onClickedCallback { get; set; }
		public syvelinGui3dButtonProEvent onDownCallback { get; set; }
		public syvelinGui3dButtonProEvent onUpCallback { get; set; }
		public syvelinGui3dButtonProEvent onLongDownCallback { get; set; }
		public syvelinGui3dButtonProEvent onSelectCallback { get; set; }
		public syvelinGui3dButtonProGfxEvent onGfxStateCallback { get; set; }

		public bool selected
		{
			get { return _selected; }
			set
			{
				_selected = value;
				// Setting selected always raises onGfxStateCallback, even when the value doesn't
				// change.
				SetGfxState(value ? EGfxState.Selected : EGfxState.NotSelected);
			}
		}

		public bool longDown
		{
			get { return _longDown; }
			// Mirrored into the selection callbacks, which decide whether a hold is reported at
			// all.
			set { _longDown = value; _item.selectionCallbacks.enableLongDown = value; }
		}

		public override void onAwake(MonoBehaviour behaviour)
		{
			base.onAwake(behaviour);
			_text.anchor = TextAnchor.MiddleCenter;
			syvelinSelectionManager.SelectionCallbacks s = _item.selectionCallbacks;
			s.onDownCallback += (syvelinSelectionManager.SelectionData oData) =>
			{
				SetGfxState(EGfxState.Selected);
				if (onDownCallback != null)
					onDownCallback(this);
			};
			s.onUpCallback += (syvelinSelectionManager.SelectionData oData) =>
			{
				// A toggle keeps its highlight after release, because the click that follows sets
				// it from the new selected value.
				if (!toggle)
					SetGfxState(EGfxState.NotSelected);
				if (onUpCallback != null)
					onUpCallback(this);
			};
			s.onClickedCallback += (syvelinSelectionManager.SelectionData oData) =>
			{
				if (toggle)
				{
					// The flip goes through the selected property so gfxState and
					// onGfxStateCallback follow, and onSelectCallback then runs before
					// onClickedCallback.
					selected = !_selected;
					if (onSelectCallback != null)
						onSelectCallback(this);
				}
				if (onClickedCallback != null)
					onClickedCallback(this);
			};
			s.onLongDownCallback += (syvelinSelectionManager.SelectionData oData) =>
			{
				SetGfxState(EGfxState.LongDown);
				if (onLongDownCallback != null)
					onLongDownCallback(this);
			};
		}

		void SetGfxState(EGfxState state)
		{
			_gfxState = state;
			if (onGfxStateCallback != null)
				onGfxStateCallback(this, state);
		}
	}
}
