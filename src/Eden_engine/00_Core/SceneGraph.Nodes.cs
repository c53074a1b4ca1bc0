/*
 * Nested node types and enums of the scene graph: each node class derives from Base and keeps a
 * value that changes in two ways. SetValue(IFrame), where a class defines it, calls the base
 * first, clears the waiting flag for Physical or Response frames, stores any value it reads and
 * raises the change callback with EChanger.Eve. The string and setter overloads act only on a real
 * change: they store the value, set the waiting flag and raise the callback with EChanger.Model.
 * Dimmer routes frames to its power or intensity child by parameter id and can log changes to the
 * scene recorder. Favorites turns its JSON value into node references found in the scene.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using UnityEngine;

namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		/// <summary>
		/// One value per node kind; every class shown here returns its own member through its eType
		/// override.
		/// </summary>
		public enum EType
		{
			Unknown,
			Scene,
			Group,
			Base,
			MainBar,
			TabBar,
			Image,
			Browser,
			BroadcastMessage,
			Switch,
			Pulse,
			Lock,
			Shutter,
			Slider,
			Tuner,
			Thermostat,
			TimedThermostat,
			Combo,
			Label,
			Info,
			InfoColor,
			InfoText,
			DatePicker,
			IPCamera,
			RGBLight,
			ColorPreset,
			RemoteScenario,
			Chart,
			Scenario,
			Seeker,
			BarGraph,
			Time,
			WeekTimer,
			WeekTimerCalendar,
			WidgetDimmer,
			WidgetThermostat,
			Shell,
			RemoteControl,
			KeyPad,
			NavigationPad,
			MultimediaDevice,
			ListView,
			Web,
			GoTo,
			Clima,
			CheckIn,
			TextEntry,
			Dynamic,
			Seat,
			LogicDataTunnel,
			MediaController,
			Form,
			TimerEditor,
			IPCameraImage,
			DynamicWebPage,
			IBeacon,
			PowerMeter,
			Dimmer,
			Favorites,
			Irrigation,
			AccessControlZone,
			AccessControlGate,
			AccessControlReader,
			HUELight
		}

		public enum ELockPasswordRequest
		{
			Always,
			Activation,
			Deactivation,
			Unknown
		}

		public enum ESeekerValue
		{
			Idle,
			PrevPlay,
			PrevStop,
			NextPlay,
			NextStop
		}

		public enum EGfxStyle
		{
			Icon,
			Row
		}

		/// <summary>
		/// Close is pinned to 1, so Stop is 2 and Open is 3; 0 is not a named value.
		/// </summary>
		public enum EShutterValue
		{
			Close = 1,
			Stop,
			Open
		}

		/// <summary>
		/// Widget is pinned to -1, so Classic is 0, Modal 1, TextOnly 2, Hidden 3, KeepOpened 4 and
		/// ClassicWithText 5; Unknown is set apart at -2.
		/// </summary>
		public enum EComponentGuiViewMode
		{
			Widget = -1,
			Classic,
			Modal,
			TextOnly,
			Hidden,
			KeepOpened,
			ClassicWithText,
			Unknown = -2
		}

		public enum EChartViewType
		{
			Day,
			Week,
			Month,
			Year,
			Unknown
		}

		public enum EIPCameraFormat
		{
			Mpeg4,
			Mjpeg,
			Jpeg,
			Auto,
			Unknown
		}

		public enum ESwitchMode
		{
			Normal,
			SendOnlyOn,
			SendOnlyOff
		}

		/// <summary>
		/// Tells a value-change callback where a change came from: Eve when the value arrived in a
		/// frame, Model when it was set locally through a setter.
		/// </summary>
		public enum EChanger
		{
			Eve,
			Model
		}

		public partial class TimerEditor : SceneGraph.Base
		{
			/// <summary>
			/// An ordinal string compare guards the update, so setting the same value again neither
			/// marks the node as waiting nor fires the callback.
			/// </summary>
			public void SetValue(string value)
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[TimerEditor] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}
		}

		/// <summary>
		/// Holds a string value that arrives in CharString frames, plus a URL list and reload
		/// settings that other code assigns.
		/// </summary>
		public class DynamicWebPage : SceneGraph.Base
		{
			public DynamicWebPage(SceneGraph.Scene scene) : base(scene)
			{
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.DynamicWebPage;
				}
			}

			public string value
			{
				get
				{
					return this.m_value;
				}
			}

			public List<string> urls
			{
				get
				{
					return this._urls;
				}
				set
				{
					this._urls = value;
				}
			}

			public bool forceReload
			{
				get
				{
					return this._forceReload;
				}
				set
				{
					this._forceReload = value;
				}
			}

			public int reloadTime
			{
				get
				{
					return this._reloadTime;
				}
				set
				{
					this._reloadTime = value;
				}
			}

			/// <summary>
			/// The _urls field has no initializer, so urls stays null until Init runs or the setter
			/// assigns a list; reloadTime goes back to -1.
			/// </summary>
			public override void Init()
			{
				base.Init();
				this._urls = new List<string>();
				this._forceReload = false;
				this._reloadTime = -1;
			}

			/// <summary>
			/// Frames of other scopes leave the waiting flag as it was. Only CharString frames
			/// replace the value, and they fire the callback even when the text is unchanged,
			/// unlike the string overload.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
				if (frame.typeValue == EValue.CharString)
				{
					this.m_value = frame.GetAsString();
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
				}
			}

			public void SetValue(string value)
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[DynamicWebPage] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			private string m_value = string.Empty;

			private List<string> _urls;

			private bool _forceReload;

			/// <summary>
			/// Starts at -1, the same value Init restores.
			/// </summary>
			private int _reloadTime = -1;
		}

		public class IBeacon : SceneGraph.Base
		{
			public IBeacon(SceneGraph.Scene scene) : base(scene)
			{
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.IBeacon;
				}
			}

			public string value
			{
				get
				{
					return this.m_value;
				}
			}

			public string UUID
			{
				get
				{
					return this._uuid;
				}
				set
				{
					this._uuid = value;
				}
			}

			public string Major
			{
				get
				{
					return this._major;
				}
				set
				{
					this._major = value;
				}
			}

			public string Minor
			{
				get
				{
					return this._minor;
				}
				set
				{
					this._minor = value;
				}
			}

			public float StatusLevel
			{
				get
				{
					return this._statusLevel;
				}
				set
				{
					this._statusLevel = value;
				}
			}

			public List<string> Users
			{
				get
				{
					return this._users;
				}
				set
				{
					this._users = value;
				}
			}

			public SceneGraph.Switch Status
			{
				get
				{
					return this._status;
				}
				set
				{
					this._status = value;
				}
			}

			/// <summary>
			/// Puts every field back to its initializer value; Status stays null until a Switch is
			/// assigned.
			/// </summary>
			public override void Init()
			{
				base.Init();
				this._uuid = string.Empty;
				this._major = string.Empty;
				this._minor = string.Empty;
				this._statusLevel = float.MinValue;
				this._users = new List<string>();
				this._status = null;
			}

			/// <summary>
			/// Same flow as the other string-valued nodes: only CharString frames change the value,
			/// and the callback fires on every such frame.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
				if (frame.typeValue == EValue.CharString)
				{
					this.m_value = frame.GetAsString();
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
				}
			}

			public void SetValue(string value)
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[IBeacon] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			private string m_value = string.Empty;

			private string _uuid = string.Empty;

			private string _major = string.Empty;

			private string _minor = string.Empty;

			private float _statusLevel = float.MinValue;

			private List<string> _users = new List<string>();

			private SceneGraph.Switch _status;
		}

		public class Dimmer : SceneGraph.Base
		{
			/// <summary>
			/// Both children start null. SetPowerValue and SetIntensityValue read power.reference
			/// and intensity without a null check, so both must be assigned before either setter is
			/// called.
			/// </summary>
			public Dimmer(SceneGraph.Scene scene) : base(scene)
			{
				this.power = null;
				this.intensity = null;
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.Dimmer;
				}
			}

			public override void Init()
			{
				base.Init();
			}

			/// <summary>
			/// The children are cloned, so the copy gets its own Switch and Slider. The source's
			/// values are read through its getters, which fall back to the child values when the
			/// cache is unset. They are applied through the setters, which mark the copy as waiting
			/// and fire its callback with Model. Intensity is applied before power. The source's
			/// children must be non-null.
			/// </summary>
			public override void CopyFrom(SceneGraph.Base node)
			{
				base.CopyFrom(node);
				SceneGraph.Dimmer dimmer = node as SceneGraph.Dimmer;
				if (dimmer != null)
				{
					this.power = (dimmer.power.Clone() as SceneGraph.Switch);
					this.intensity = (dimmer.intensity.Clone() as SceneGraph.Slider);
					this.SetIntensityValue(dimmer.GetIntensityValue());
					this.SetPowerValue(dimmer.GetPowerValue());
				}
			}

			/// <summary>
			/// Init runs before CopyFrom, so the new node starts from reset base state and then
			/// takes the source's data.
			/// </summary>
			public override SceneGraph.Base Clone()
			{
				SceneGraph.Dimmer dimmer = new SceneGraph.Dimmer(this.scene);
				dimmer.Init();
				dimmer.CopyFrom(this);
				return dimmer;
			}

			public override string ToString()
			{
				return string.Format("[Dimmer] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			/// <summary>
			/// The frame's parameterID, turned into a string, is matched first against
			/// power.reference and then against intensity.reference. For example, with
			/// power.reference "12", a frame with parameterID 12 sets the power byte. If neither
			/// matches, only the waiting flag can change.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
				if (this.power != null && this.power.reference == frame.parameterID.ToString())
				{
					this.m_power_value = frame.GetAsUChar();
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
				}
				else if (this.intensity != null && this.intensity.reference == frame.parameterID.ToString())
				{
					this.m_intensity_value = frame.GetAsFloat();
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
				}
			}

			/// <summary>
			/// Besides the usual Model update, it records power as lastChanger. If the scene
			/// recorder is recording, it adds the power reference with the byte as a decimal
			/// string; duration -1 makes the recorder use the time elapsed since its previous
			/// entry.
			/// </summary>
			public void SetPowerValue(byte value)
			{
				if (this.m_power_value != value)
				{
					this.m_power_value = value;
					this.lastChanger = this.power;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
					if (this.scene.sceneRecorder != null && this.scene.sceneRecorder.isRecording)
					{
						this.scene.sceneRecorder.Add(this.power.reference, ((int)this.m_power_value).ToString(), false, -1);
					}
				}
			}

			/// <summary>
			/// Besides updating the cache, it pushes the value into the intensity slider. The guard
			/// is an exact float compare, so any difference counts as a change.
			/// </summary>
			public void SetIntensityValue(float value)
			{
				if (this.m_intensity_value != value)
				{
					this.m_intensity_value = value;
					this.intensity.SetValue(value);
					this.lastChanger = this.intensity;
					this.intensity.SetValue(this.m_intensity_value);
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
					if (this.scene.sceneRecorder != null && this.scene.sceneRecorder.isRecording)
					{
						this.scene.sceneRecorder.Add(this.intensity.reference, this.m_intensity_value.ToString(), false, -1);
					}
				}
			}

			/// <summary>
			/// 255 is the "not yet set" marker from the field initializer. While the cache holds
			/// it, the switch's value is read and cached, so a stored 255 is read again from the
			/// switch on each call.
			/// </summary>
			public byte GetPowerValue()
			{
				if (this.m_power_value == 255 && this.power != null)
				{
					this.m_power_value = this.power.value;
				}
				return this.m_power_value;
			}

			/// <summary>
			/// float.MinValue is the "not yet set" marker; while the cache holds it, the slider's
			/// value is read and cached.
			/// </summary>
			public float GetIntensityValue()
			{
				if (this.m_intensity_value == float.MinValue && this.intensity != null)
				{
					this.m_intensity_value = this.intensity.value;
				}
				return this.m_intensity_value;
			}

			public SceneGraph.Switch power;

			public SceneGraph.Slider intensity;

			/// <summary>
			/// The child last changed through a local setter; frames never update it.
			/// </summary>
			public SceneGraph.Base lastChanger;

			private byte m_power_value = byte.MaxValue;

			private float m_intensity_value = float.MinValue;
		}

		public class PowerMeter : SceneGraph.Base
		{
			/// <summary>
			/// The four children start null and are assigned from outside. SetValue only clears the
			/// waiting flag and stores nothing on this node.
			/// </summary>
			public PowerMeter(SceneGraph.Scene scene) : base(scene)
			{
				this.activePower = null;
				this.activeEnergy = null;
				this.powerChart = null;
				this.energyChart = null;
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.PowerMeter;
				}
			}

			public override void Init()
			{
				base.Init();
			}

			public override string ToString()
			{
				return string.Format("[PowerMeter] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
			}

			public SceneGraph.Base activePower;

			public SceneGraph.Base activeEnergy;

			public SceneGraph.Chart powerChart;

			public SceneGraph.Chart energyChart;

			/// <summary>
			/// Has no initializer, so it is 0 until assigned.
			/// </summary>
			public float maxPower;
		}

		public class Favorites : SceneGraph.Base
		{
			public Favorites(SceneGraph.Scene scene) : base(scene)
			{
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.Favorites;
				}
			}

			public override void Init()
			{
				base.Init();
				this.m_value = string.Empty;
				this.favoriteList = new List<SceneGraph.Base>();
			}

			public override string ToString()
			{
				return string.Format("[Favorites] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			/// <summary>
			/// Only the argument is lower-cased, so a match needs the stored value to be lower case
			/// already; a null argument throws at ToLower.
			/// </summary>
			public override bool HasValueEqualTo(string strCompare)
			{
				return this.m_value == strCompare.ToLower();
			}

			public string value
			{
				get
				{
					return this.m_value;
				}
			}

			/// <summary>
			/// After the callback fires, the list is rebuilt from the new value. The string
			/// overload does not rebuild it, so favoriteList shows a locally set value only after
			/// UpdateFavoritesList is called.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
				if (frame.typeValue == EValue.CharString)
				{
					this.m_value = frame.GetAsString();
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
					this.UpdateFavoritesList();
				}
			}

			public void SetValue(string value)
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
				}
			}

			public override string ValueToString()
			{
				return this.m_value.ToString();
			}

			/// <summary>
			/// Parses the value as a JSON array whose elements are objects with an "id" key, and
			/// resolves each id through the scene. Ids with no matching component are skipped. For
			/// example, [{"id":"5"},{"id":"9"}] where only component 5 exists gives a one-item
			/// list. An empty value gives an empty list. A new list instance replaces the old one
			/// after it is cleared, so holders of the old reference see it emptied.
			/// </summary>
			public void UpdateFavoritesList()
			{
				this.favoriteList.Clear();
				this.favoriteList = new List<SceneGraph.Base>();
				try
				{
					if (!string.IsNullOrEmpty(this.m_value))
					{
						List<object> list = syvelinJson.ParseAsArray(this.m_value);
						if (list != null)
						{
							foreach (Dictionary<string, object> dictionary in list)
							{
								if (dictionary != null && dictionary.ContainsKey("id"))
								{
									string reference = dictionary["id"].ToString();
									SceneGraph.Base componentByReference = this.scene.GetComponentByReference(reference);
									if (componentByReference != null)
									{
										this.favoriteList.Add(componentByReference);
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("error on parsing favorites json: " + ex.Message);
				}
			}

			public List<SceneGraph.Base> favoriteList = new List<SceneGraph.Base>();

			private string m_value = string.Empty;
		}

		public class Irrigation : SceneGraph.Base
		{
			public Irrigation(SceneGraph.Scene scene) : base(scene)
			{
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.Irrigation;
				}
			}

			public SceneGraph.EIrrigationTimingType timingType
			{
				get
				{
					return this._timingType;
				}
				set
				{
					this._timingType = value;
				}
			}

			/// <summary>
			/// Replaces zonesList with a new empty list; timingType is left alone, so a fresh node
			/// keeps Minutes, the enum's zero value.
			/// </summary>
			public override void Init()
			{
				base.Init();
				this.m_value = string.Empty;
				this.zonesList = new List<SceneGraph.Switch>();
			}

			public override string ToString()
			{
				return string.Format("[Irrigation] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			public override bool HasValueEqualTo(string strCompare)
			{
				return this.m_value == strCompare.ToLower();
			}

			public string value
			{
				get
				{
					return this.m_value;
				}
			}

			/// <summary>
			/// Same frame flow as the other string-valued nodes, but each CharString value is also
			/// written to the console.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
				if (frame.typeValue == EValue.CharString)
				{
					this.m_value = frame.GetAsString();
					Console.WriteLine("IRRIGATION VALUE: " + this.m_value);
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Eve);
					}
				}
			}

			public void SetValue(string value)
			{
				if (this.m_value != value)
				{
					this.m_value = value;
					this.m_isWaitingResponse = true;
					if (this.m_onValueChangeCallback != null)
					{
						this.m_onValueChangeCallback(this, SceneGraph.EChanger.Model);
					}
				}
			}

			public override string ValueToString()
			{
				return this.m_value.ToString();
			}

			public List<SceneGraph.Switch> zonesList = new List<SceneGraph.Switch>();

			private string m_value = string.Empty;

			private SceneGraph.EIrrigationTimingType _timingType;
		}

		public enum EIrrigationTimingType
		{
			Minutes,
			Seconds
		}

		/// <summary>
		/// Groups a virtual power switch, an intensity slider and an RGB color node under one
		/// light; it stores no value of its own, so ValueToString returns an empty string.
		/// </summary>
		public class HUELight : SceneGraph.Base
		{
			public HUELight(SceneGraph.Scene scene) : base(scene)
			{
			}

			public override SceneGraph.EType eType
			{
				get
				{
					return SceneGraph.EType.HUELight;
				}
			}

			public override void Init()
			{
				base.Init();
				this.virtualPower = null;
				this.intensity = null;
				this.color = null;
				this.lightType = SceneGraph.HUELightType.Unknown;
			}

			/// <summary>
			/// Unlike Dimmer, the child references are shared, not cloned, so the copy and the
			/// source point to the same Switch, Slider and RGBLight.
			/// </summary>
			public override void CopyFrom(SceneGraph.Base node)
			{
				base.CopyFrom(node);
				SceneGraph.HUELight hueLight = node as SceneGraph.HUELight;
				if (hueLight != null)
				{
					this.virtualPower = hueLight.virtualPower;
					this.intensity = hueLight.intensity;
					this.color = hueLight.color;
					this.lightType = hueLight.lightType;
				}
			}

			public override SceneGraph.Base Clone()
			{
				SceneGraph.HUELight hueLight = new SceneGraph.HUELight(this.scene);
				hueLight.Init();
				hueLight.CopyFrom(this);
				return hueLight;
			}

			public override string ToString()
			{
				return string.Format("[HUELight] type={0},reference={1},name={2}", new object[]
				{
					this.eType,
					this.reference,
					this.name
				});
			}

			/// <summary>
			/// Only the waiting flag is updated; the frame's value is not stored on this node.
			/// </summary>
			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if (frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response)
				{
					this.m_isWaitingResponse = false;
				}
			}

			public override string ValueToString()
			{
				return string.Empty;
			}

			public SceneGraph.Switch virtualPower;

			public SceneGraph.Slider intensity;

			public SceneGraph.RGBLight color;

			public SceneGraph.HUELightType lightType = SceneGraph.HUELightType.Unknown;
		}

		public enum HUELightType
		{
			RGB,
			White,
			Unknown
		}
	}
}
