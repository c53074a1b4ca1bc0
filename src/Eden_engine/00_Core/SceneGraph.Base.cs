/*
 * Defines the scene model that the engine's parsing and GUI code build on: small mutable holders
 * for pixel sizes, positions, colors and texture windows, source images, icons cut from a shared
 * canvas, and a Base node type from which Scene, Group and MainBar derive. Base nodes carry
 * display attributes, weekly-timer state and callbacks. Linking one node to another makes a value
 * change on the source recompute the target's hide and disable flags and then fire its
 * GUI-behaviour callback. Scene is both the tree root and the registry: it indexes nodes by
 * reference, tag and dotted full name, and it fans incoming value frames out to every component
 * under the frame's parameter ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using syvelin.Logic.Parser.Eden;

namespace syvelin.Eden
{
    public partial class SceneGraph
    {
        /// <summary>
        /// Releases the parsed source data: the lookup collections are emptied, and each JSON
        /// object is cleared before its field is set to null. Any exception stops the remaining
        /// steps and is written to the console without being rethrown, so a failure partway leaves
        /// the later collections as they were.
        /// </summary>
        private void destroy_parse_source_data()
        {
            try
            {
                m_mapIconsPans.Clear();
                m_jsonComponents.Clear();
                // Only the JSON fields are null-checked here; the other collections are expected
                // to exist whenever this runs.
                if (m_jsonCurrentUser != null)
                {
                    m_jsonCurrentUser.Clear();
                    m_jsonCurrentUser = null;
                }
                if (m_jsonIconsPans != null)
                {
                    m_jsonIconsPans.Clear();
                    m_jsonIconsPans = null;
                }
                if (m_jsonRoot != null)
                {
                    m_jsonRoot.Clear();
                    m_jsonRoot = null;
                }

                {
                    m_linkedComponents.Clear();
                    m_gui_linked_components.Clear();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Integer width and height in pixels. A fresh instance and Init both give 0x0, and Clone
        /// returns a separate instance, so changing the copy never touches the original.
        /// </summary>
        public class SizePx
        {
            public int w;
            public int h;

            public SizePx()
            {
            }

            public void Init()
            {
                w = h = 0;
            }

            public SizePx Clone()
            {
                SizePx out_size = new SizePx();
                // Init is run before the fields are copied, so the clone starts from the zeroed
                // state in the same way every other holder here does.
                out_size.Init();

                out_size.w = w;
                out_size.h = h;

                return out_size;
            }

            public override string ToString()
            {
                // Formats as e.g. [SizePx][64x32]; SourceImage.ToString embeds this text.
                return string.Format("[SizePx][{0}x{1}]", w, h);
            }
        }

        /// <summary>
        /// Integer pixel coordinates. Icon positions hold negated offsets into their canvas (see
        /// ComputeTextureTransform), and TextureTransform reuses this type for a pixel size, with x
        /// as width and y as height.
        /// </summary>
        public class PositionPx
        {
            public int x;
            public int y;

            public PositionPx()
            {
            }

            public void Init()
            {
                x = y = 0;
            }

            public PositionPx Clone()
            {
                PositionPx out_value = new PositionPx();
                out_value.Init();

                out_value.x = x;
                out_value.y = y;

                return out_value;
            }

            public override string ToString()
            {
                return string.Format("[PositionPx][{0},{1}]", x, y);
            }
        }

        /// <summary>
        /// One byte per channel, so each value is 0-255; Init sets every channel to 0.
        /// </summary>
        public class ColorByte
        {
            public byte r, g, b, a;

            public ColorByte()
            {
            }

            public void Init()
            {
                r = g = b = a = 0;
            }

            public ColorByte Clone()
            {
                var c = new ColorByte();
                c.Init();

                c.r = r;
                c.g = g;
                c.b = b;
                c.a = a;
                return c;
            }
        }

        /// <summary>
        /// Float counterpart of SizePx; Base uses it for scaleSize, which CopyFrom clones.
        /// </summary>
        public class SizeUnit
        {
            public float w;
            public float h;

            public SizeUnit()
            {
            }

            public void Init()
            {
                w = h = 0;
            }

            public SizeUnit Clone()
            {
                var out_value = new SizeUnit();
                out_value.Init();
                out_value.w = w;
                out_value.h = h;
                return out_value;
            }
        }

        /// <summary>
        /// The window an icon occupies inside its canvas, filled by Icon.ComputeTextureTransform.
        /// size and offset are two-element [x, y] arrays given as fractions of the canvas, while
        /// pixelPosition and pixelSize give the same window in whole pixels.
        /// </summary>
        public class TextureTransform
        {
            public float[] size = new float[] { 0, 0 };    // normalized
            public float[] offset = new float[] { 0, 0 };  // normalized
            public PositionPx pixelPosition = new PositionPx();
            public PositionPx pixelSize = new PositionPx();

            public TextureTransform()
            {
            }

            public void Init()
            {
                // Zeroes the existing arrays and holders in place instead of replacing them, so
                // code holding references to them sees the reset.
                size[0] = size[1] = offset[0] = offset[1] = 0;
                pixelPosition.Init();
                pixelSize.Init();
            }

            public TextureTransform Clone()
            {
                TextureTransform out_value = new TextureTransform();
                out_value.Init();

                // Array.Clone copies the two floats into new arrays, so the clone's arrays can
                // change independently of this instance's.
                out_value.size = (float[])size.Clone();
                out_value.offset = (float[])offset.Clone();
                out_value.pixelPosition = pixelPosition.Clone();
                out_value.pixelSize = pixelSize.Clone();

                return out_value;
            }
        }

        // ==============================================================================
        public class SourceImage
        {
            public string id = string.Empty;
            public string path = string.Empty;
            public string pathSelected = string.Empty;
            public byte[] data = null;
            public byte[] dataSelected = null;
            public SizePx imageSize = new SizePx();
            public SizePx iconsSize = new SizePx();
            public bool isIcons = false;

            public SourceImage()
            {
            }

            /// <summary>
            /// Drops both byte arrays and resets the two size holders field by field, which keeps
            /// the same SizePx instances.
            /// </summary>
            public void Init()
            {
                id = string.Empty;
                path = string.Empty;
                pathSelected = string.Empty;
                data = null;
                dataSelected = null;

                imageSize.w = imageSize.h = iconsSize.w = iconsSize.h = 0;
                isIcons = false;
            }

            public override string ToString()
            {
                return string.Format("[SourceImage][id={0},path={1},pathSelected={2},isIcons={3},imageSize={4},iconsSize={5}]",
                    id, path, pathSelected, isIcons, imageSize, iconsSize);
            }
        }

        // ==============================================================================
        public class Icon
        {
            /// <summary>
            /// One cell of an icon canvas with its placement and tint. The static Compute helpers
            /// read size, canvasSize and position and write textureTransform and index, so those
            /// three inputs must be set before either helper is called.
            /// </summary>
            public string name = string.Empty;
            public TextureTransform textureTransform = new TextureTransform();
            public PositionPx position = new PositionPx();
            public ColorByte color = new ColorByte();
            public SizePx size = new SizePx();       // size of current icon
            public SizePx canvasSize = new SizePx(); // canvas size of icons panoramic
            /// <summary>
            /// Copied by Clone and reset to 1 by Init; nothing in this class reads it.
            /// </summary>
            public float scaleFactor = 1;
            public bool enableColors = false;
            public int status = 0;
            public int index = 0;
            public string srcId = string.Empty;

            public Icon()
            {
            }

            public void Init()
            {
                name = string.Empty;
                textureTransform.Init();
                position.Init();
                color.Init();
                size.Init();
                canvasSize.Init();

                scaleFactor = 1;
                enableColors = false;
                status = 0;
                index = 0;
                srcId = string.Empty;
            }

            /// <summary>
            /// Deep copy: every nested holder is cloned, so the copy can be moved, resized or
            /// recolored without affecting the original.
            /// </summary>
            public Icon Clone()
            {
                Icon cloned_icon = new Icon();
                cloned_icon.Init();

                cloned_icon.name = name;
                cloned_icon.textureTransform = textureTransform.Clone();
                cloned_icon.position = position.Clone();
                cloned_icon.color = color.Clone();
                cloned_icon.size = size.Clone();
                cloned_icon.canvasSize = canvasSize.Clone();
                cloned_icon.scaleFactor = scaleFactor;
                cloned_icon.enableColors = enableColors;
                cloned_icon.status = status;
                cloned_icon.index = index;
                cloned_icon.srcId = srcId;

                return cloned_icon;

            }

            /// <summary>
            /// Derives the icon's cell number in row-major order from its position. Positions are
            /// non-positive offsets, so dividing by the negated cell size gives the column and row,
            /// and canvasSize.w / size.w gives the cells per row. Example: size 64x64, canvas 256
            /// wide, position (-64,-64) gives column 1, row 1 and 4 per row, so index = 1 + 1*4 =
            /// 5. Integer division truncates toward zero, and a zero width or height throws
            /// DivideByZeroException.
            /// </summary>
            public static void ComputerIndex(Icon icon)
            {
                int horizontalIndex = icon.position.x / -(icon.size.w);
                int verticalIndex = icon.position.y / -(icon.size.h);
                // With a canvas narrower than one icon this is 0, and the row then adds nothing to
                // the index.
                int max_icons_per_line = icon.canvasSize.w / icon.size.w;
                icon.index = horizontalIndex + (verticalIndex * max_icons_per_line);
            }

            public static void ComputeTextureTransform(Icon icon)
            {
                // The canvas sizes are taken as float, so every division below is floating point;
                // a zero canvas dimension yields infinity or NaN rather than an exception.
                float w_canvas = icon.canvasSize.w;
                float h_canvas = icon.canvasSize.h;
                // Normalized window size: a 64x64 icon on a 256x128 canvas gives [0.25, 0.5].
                icon.textureTransform.size[0] = icon.size.w / w_canvas;
                icon.textureTransform.size[1] = icon.size.h / h_canvas;

                // Calculating the "visible" part of the image
                float sourceImageOffsetX = ((w_canvas - (w_canvas - icon.position.x)) % w_canvas) * -1;
                // w - (w - x) reduces to x, so each offset is the position modulo the canvas,
                // negated; C# float % keeps the dividend's sign. For position (-64,-64) on
                // 256x128, both offsets become 64, and the Max values (the window's far edges)
                // become 128 and 128.
                float sourceImageOffsetY = ((h_canvas - (h_canvas - icon.position.y)) % h_canvas) * -1;
                float sourceImageOffsetMaxX = sourceImageOffsetX + icon.size.w;
                float sourceImageOffsetMaxY = sourceImageOffsetY + icon.size.h;
                // Unity counts the (y) axis from "bottom to top"
                // Eden counts the (y) axis from "top to bottom"

                sourceImageOffsetY = h_canvas - sourceImageOffsetY; // from top to bottom ~ y vertical
                // The window's lower edge in bottom-up space is the far Y edge flipped against the
                // canvas height: 128 - 128 = 0 in the example, so that window starts at the canvas
                // bottom.
                sourceImageOffsetMaxY = h_canvas - sourceImageOffsetMaxY; // from bottom to top ~ y' = h - y vertical
                // The compound assignment both normalizes the local and stores it, giving offset
                // [64/256, 0/128] = [0.25, 0] in the example.
                icon.textureTransform.offset[0] = sourceImageOffsetX /= w_canvas;
                icon.textureTransform.offset[1] = sourceImageOffsetMaxY /= h_canvas;
                // Multiplying the normalized offsets back by the canvas gives whole-pixel
                // coordinates, (64, 0) in the example. The int casts below truncate any fraction.
                float offSetInPixel_x = sourceImageOffsetX * icon.canvasSize.w;
                float offSetInPixel_y = sourceImageOffsetMaxY * icon.canvasSize.h; // canvas height, not icon height

                // these values are used to set a shader uniform value
                icon.textureTransform.pixelPosition.x = (int)offSetInPixel_x;
                icon.textureTransform.pixelPosition.y = (int)offSetInPixel_y;
                // pixelSize reuses PositionPx, so x holds the icon width and y its height.
                icon.textureTransform.pixelSize.x = icon.size.w;
                icon.textureTransform.pixelSize.y = icon.size.h;
                // The index is recomputed on every transform update, so index and textureTransform
                // always come from the same inputs.
                ComputerIndex(icon);
            }
        }

        // ==============================================================================
        public class LogicCommand
        {
            /// <summary>
            /// Plain holder of a command name, its arguments as one string and a boolean flag; Init
            /// restores the empty state and nothing here parses args.
            /// </summary>
            public bool wantsReturn = false;
            public string command = string.Empty;
            public string args = string.Empty;

            public LogicCommand()
            {
            }

            public void Init()
            {
                wantsReturn = false;
                command = string.Empty;
                args = string.Empty;
            }

            public override string ToString()
            {
                return string.Format("[LogicCommand] wantsReturn={0},command={1},args={2}", wantsReturn, command, args);
            }
        }

        // ==============================================================================
        public class Base : Tree
        {
            /// <summary>
            /// Base is a node of the scene tree. onValueChangeCallback is the hook SetLinkWith
            /// subscribes to on other nodes. compute_gui_behaviour derives hide and disable state
            /// and announces it through onGuiBehaviourChangeCallback, and weekly timers are kept
            /// per node in m_timers with one pending flag per timer ID.
            /// </summary>
            public delegate void PtrOnValueChangeCallback(Base sender, EChanger eChanger);
            /// <summary>
            /// Only reset here in Init; it is exposed read-only through isWaitingResponse.
            /// </summary>
            protected bool m_isWaitingResponse = false;
            protected PtrOnValueChangeCallback m_onValueChangeCallback = null;

            public delegate void PtrOnTimerChangeCallback(Base sender, SceneWeekTimer oTimer, EChanger eChanger);
            /// <summary>
            /// Maps each timer ID to a pending flag: SetTimer sets it to true, and a timer_get or
            /// timer_set reply through SetValue sets it back to false. Entries are added with
            /// Dictionary.Add when m_timers is built, and Add throws if an ID is already present.
            /// </summary>
            Dictionary<uint, bool> m_watingTimerResponse = new Dictionary<uint, bool>();
            /// <summary>
            /// Built on demand from the scene's collection (or explicitly by SetTimers) and bound
            /// to this node's reference parsed as a uint; it is null before that and again after
            /// Init.
            /// </summary>
            SceneWeekTimerCollection m_timers = null;
            PtrOnTimerChangeCallback m_onTimerChangeCallback = null;

            protected PtrOnValueChangeCallback m_onLinkValueChangeCallback = null;

            public delegate void PtrOnGuiBehaviourChangeCallback(Base sender);
            protected PtrOnGuiBehaviourChangeCallback m_onGuiBehaviourChangeCallback = null;

            protected bool m_isLogicComponent = false;
            public string name = string.Empty;
            public string usertitle = string.Empty;
            public string reference = string.Empty;
            /// <summary>
            /// CopyFrom shares this array by reference rather than copying it.
            /// </summary>
            public string[] tags = null;
            public int uiLevel = 0;

            public EGfxStyle eGfxStyle = EGfxStyle.Icon;
            public bool withoutCache = false;
            public bool boldText = false;

            public List<Icon> icons = new List<Icon>();

            public PositionPx position = new PositionPx();
            public float scaleFactor = 1;
            public SizeUnit scaleSize = new SizeUnit();

            public EComponentGuiViewMode viewMode = EComponentGuiViewMode.Classic;

            /// <summary>
            /// hideIcon holds "always", "never" (any case) or the reference of a node whose value
            /// decides visibility; hideIconValue is the value that hides this node. The keywords
            /// take effect only when this node evaluates itself. disableIcon and disableIconValue
            /// work the same way for isDisable.
            /// </summary>
            public string hideIcon = string.Empty;
            public string hideIconValue = string.Empty;

            public string disableIcon = string.Empty;
            public string disableIconValue = string.Empty;

            public string accessPassword = string.Empty;

            public bool readOnly = false;
            public bool disableCircle = false;

            /// <summary>
            /// These flags are derived values: compute_gui_behaviour writes isDisable and isHide,
            /// and the timer path of SetValue sets isTimed when any timer has events.
            /// </summary>
            public bool isDisable = false;
            public bool isHide = false;
            public bool isTimed = false;

            protected Scene m_scene = null;

            /// <summary>
            /// Scene passes null here and then assigns itself to m_scene in its own constructor.
            /// </summary>
            public Base(Scene scene)
            {
                m_scene = scene;
            }

            public bool isWaitingResponse
            {
                get
                {
                    return m_isWaitingResponse;
                }
            }

            public PtrOnValueChangeCallback onValueChangeCallback
            {
                get
                {
                    return m_onValueChangeCallback;
                }

                set
                {
                    m_onValueChangeCallback = value;
                }
            }

            /// <summary>
            /// Binds this node to a timer collection built from the given one when reference parses
            /// as an unsigned integer, and registers a false pending flag for each timer ID. A
            /// non-numeric reference leaves everything unchanged. It does not check m_timers first,
            /// so running it while flags for the same IDs exist throws from Dictionary.Add.
            /// </summary>
            public void SetTimers(SceneWeekTimerCollection timers)
            {
                uint _parentParamId = 0;
                if (uint.TryParse(this.reference, out _parentParamId) == true)
                {
                    m_timers = new SceneWeekTimerCollection(timers);
                    m_timers.SetParameterID(_parentParamId);
                    uint[] ids = m_timers.GetAllTimersWeekIDs();
                    for (int i = 0; i < ids.Length; i++)
                    {
                        m_watingTimerResponse.Add(ids[i], false);
                    }
                }
            }

            /// <summary>
            /// On first use, builds the collection from scene.timers in the same way as SetTimers.
            /// It returns null while reference is not an unsigned integer, and later calls return
            /// the cached instance until Init drops it.
            /// </summary>
            public SceneWeekTimerCollection GetTimers()
            {
                if (m_timers == null)
                {
                    uint _parentParamId = 0;
                    if (uint.TryParse(this.reference, out _parentParamId) == true)
                    {
                        m_timers = new SceneWeekTimerCollection(this.scene.timers);
                        m_timers.SetParameterID(_parentParamId);
                        uint[] ids = m_timers.GetAllTimersWeekIDs();
                        for (int i = 0; i < ids.Length; i++)
                        {
                            m_watingTimerResponse.Add(ids[i], false);
                        }
                    }
                }
                return m_timers;
            }

            /// <summary>
            /// Given a timer, returns its pending flag, or false for an unregistered ID. With no
            /// timer, returns true only when at least one ID is registered and every flag is true:
            /// flags {3: true, 5: false} give false, and an empty map gives false.
            /// </summary>
            public bool IsWaitingTimerResponse(SceneWeekTimer timer = null)
            {
                if (timer != null)
                {
                    if (m_watingTimerResponse.ContainsKey(timer.tid))
                        return m_watingTimerResponse[timer.tid];
                }
                else
                {
                    int count = 0;
                    if (m_watingTimerResponse.Count > 0)
                    {
                        foreach (var v in m_watingTimerResponse)
                            if (v.Value)
                                count++;
                        return count == m_watingTimerResponse.Count;
                    }
                }
                return false;
            }

            public PtrOnTimerChangeCallback onTimerChangeCallback
            {
                get
                {
                    return m_onTimerChangeCallback;
                }

                set
                {
                    m_onTimerChangeCallback = value;
                }
            }

            public PtrOnValueChangeCallback onLinkValueChangeCallback
            {
                get
                {
                    return m_onLinkValueChangeCallback;
                }

                set
                {
                    m_onLinkValueChangeCallback = value;
                }
            }

            /// <summary>
            /// Subscribes this node to linkedParameter's value changes. Each change re-evaluates
            /// this node's hide and disable state with the linked node as sender, then forwards the
            /// change to onLinkValueChangeCallback. += on the property reads, combines and writes
            /// back the delegate, so each call adds another handler, and nothing here removes one.
            /// </summary>
            public void SetLinkWith(Base linkedParameter)
            {
                linkedParameter.onValueChangeCallback += (Base sender, EChanger eChanger) =>
                {
                    compute_gui_behaviour(sender);

                    if (m_onLinkValueChangeCallback != null)
                        m_onLinkValueChangeCallback(sender, eChanger);
                };
            }

            /// <summary>
            /// Evaluates with this node as its own sender, which is the only path where "always"
            /// and "never" take effect.
            /// </summary>
            public void ComputeGuiBehaviour()
            {
                compute_gui_behaviour(this);
            }

            public PtrOnGuiBehaviourChangeCallback onGuiBehaviourChangeCallback
            {
                get
                {
                    return m_onGuiBehaviourChangeCallback;
                }

                set
                {
                    m_onGuiBehaviourChangeCallback = value;
                }
            }

            public bool isLogicComponent
            {
                get
                {
                    return m_isLogicComponent;
                }
            }

            /// <summary>
            /// Scene, Group and MainBar override this to report their own kind.
            /// </summary>
            public virtual EType eType
            {
                get
                {
                    return EType.Base;
                }
            }

            public Scene scene
            {
                get
                {
                    return m_scene;
                }
            }

            public override string ToString()
            {
                return string.Format("[Base] type={0},reference={1},name={2},gfxStyle{3}", eType, reference, name, eGfxStyle);
            }

            /// <summary>
            /// Returns the node to its defaults so it can be reused. Timer state is dropped only
            /// when a collection exists: the pending flags are cleared and the collection's timers
            /// deleted before the field is released. Because reference is also emptied, timers come
            /// back only after a numeric reference is set again and GetTimers, SetTimers or a timer
            /// command runs.
            /// </summary>
            public virtual void Init()
            {

                m_isWaitingResponse = false;
                m_isLogicComponent = false;

                if (m_timers != null)
                {
                    m_watingTimerResponse.Clear();

                    m_timers.DeleteAllTimersWeek();
                    m_timers = null;
                }

                name = string.Empty;
                reference = string.Empty;
                uiLevel = 0;
                eGfxStyle = EGfxStyle.Icon;
                tags = null;
                withoutCache = false;
                // The icons list is cleared in place, so any holder of the same list sees it
                // empty.
                icons.Clear();
                position.Init();
                scaleFactor = 1;
                viewMode = EComponentGuiViewMode.Classic;

                hideIcon = string.Empty;
                hideIconValue = string.Empty;

                disableIcon = string.Empty;
                disableIconValue = string.Empty;

                readOnly = false;
                disableCircle = false;

                isDisable = false;
                isHide = false;
                isTimed = false;
            }

            /// <summary>
            /// Builds a dotted path by walking up through parents while they are Base nodes and
            /// prepending each name. For ancestors A then B (outermost first) and this node C, the
            /// result is "A.B.C"; with no Base parent, it is just name.
            /// Scene.add_fullname_reference keys its lookup on this value, so the key reflects
            /// names and parents at the moment of registration.
            /// </summary>
            public string GetFullName()
            {
                string fullname = string.Empty;
                Base linkedParent = this.parent as Base;
                while (linkedParent != null)
                {
                    fullname = linkedParent.name + "." + fullname;

                    linkedParent = linkedParent.parent as Base;
                }

                if (string.IsNullOrEmpty(fullname))
                {
                    fullname = this.name;
                }
                else
                {
                    fullname += this.name;
                }

                return fullname;
            }

            /// <summary>
            /// Base has no value to compare, so it always answers false.
            /// </summary>
            public virtual bool HasValueEqualTo(string strCompare)
            {
                return false;
            }

            /// <summary>
            /// Base stores no value; it only re-evaluates its own hide and disable state as sender.
            /// When hideIcon or disableIcon is set, this also fires the GUI-behaviour callback.
            /// </summary>
            public virtual void SetValue(IFrame frame)
            {
                compute_gui_behaviour(this);
            }

            /// <summary>
            /// Handles timer replies and reports whether the command was consumed. It returns true
            /// for timer_get and timer_set after updating the matching timer, and false for any
            /// other command type, which it leaves untouched.
            /// </summary>
            public virtual bool SetValue(IEdenLogicParser sender, IEdenLogicFrame source,
                string senderCommand, uint parameterID, int mid, string strCommandType,
                Dictionary<string, object> jsonArgs
                )
            {
                bool skipDispatch = true;

                // for timer parameters
                if (strCommandType == "timer_get" || strCommandType == "timer_set")
                {


                    // Same on-demand build as GetTimers from the scene's collection; it stays null
                    // if reference is not an unsigned integer.
                    if (m_timers == null)
                    {
                        uint _parentParamId = 0;
                        if (uint.TryParse(this.reference, out _parentParamId) == true)
                        {
                            m_timers = new SceneWeekTimerCollection(this.scene.timers);
                            m_timers.SetParameterID(_parentParamId);
                            uint[] ids = m_timers.GetAllTimersWeekIDs();
                            for (int i = 0; i < ids.Length; i++)
                            {
                                m_watingTimerResponse.Add(ids[i], false);
                            }
                        }
                    }


                    // parameterID is used here as a timer ID. Fields change only when that timer
                    // exists and the arguments carry "enable", and events are rebuilt only inside
                    // that case, so a reply with events but no enable leaves both untouched.
                    SceneWeekTimer cur = m_timers.GetTimerWeekByID(parameterID);
                    if (cur != null && jsonArgs.ContainsKey("enable"))
                    {
                        int enable = 0;
                        // enable may be any JSON value; it is read as a string and parsed. A value
                        // above 0 enables, 0 or below disables, and an unparsable value leaves
                        // enable unchanged.
                        if (int.TryParse(syvelinJson.GetValueAsString(jsonArgs["enable"]), out enable) == true)
                        {
                            cur.enable = enable > 0 ? true : false;
                        }

                        if (jsonArgs.ContainsKey("events"))
                        {
                            cur.BuildEventsFromJson(syvelinJson.GetArray(jsonArgs["events"]));
                        }
                    }

                    // isTimed is recomputed across every timer of the node, not just cur, and
                    // becomes true as soon as any one of them has events.
                    isTimed = false;
                    for (int i = 0; i < m_timers.timerWeekCount; i++)
                    {
                        if (m_timers.GetTimerWeekByIndex(i).EventsCount > 0)
                        {
                            isTimed = true;
                            break;
                        }
                    }

                    // The reply clears the pending flag that SetTimer set and reports the change
                    // with EChanger.Eve; an unknown timer ID causes no callback.
                    if (cur != null)
                    {
                        if (m_watingTimerResponse.ContainsKey(cur.tid) == true)
                            m_watingTimerResponse[cur.tid] = false;

                        if (m_onTimerChangeCallback != null)
                            m_onTimerChangeCallback(this, cur, EChanger.Eve);
                    }
                }
                else
                {
                    skipDispatch = false;
                }

                return skipDispatch;
            }

            /// <summary>
            /// Marks the timer as waiting for a reply and reports the change with EChanger.Model.
            /// The flag is set only for IDs registered when the collection was built, and the timer
            /// path of SetValue clears it again.
            /// </summary>
            public void SetTimer(SceneWeekTimer timer)
            {
                if (m_watingTimerResponse.ContainsKey(timer.tid) == true)
                    m_watingTimerResponse[timer.tid] = true;

                if (m_onTimerChangeCallback != null)
                    m_onTimerChangeCallback(this, timer, EChanger.Model);
            }

            /// <summary>
            /// Base itself produces no clone and returns null.
            /// </summary>
            public virtual Base Clone()
            {
                return null;
            }

            /// <summary>
            /// Copies display and identity fields from node. icons, position and scaleSize are
            /// cloned, while tags shares the same array and m_scene the same scene. Callbacks,
            /// timers, pending flags, isTimed and tree links are not copied; they keep whatever
            /// this node already had.
            /// </summary>
            public virtual void CopyFrom(Base node)
            {
                accessPassword = node.accessPassword;
                boldText = node.boldText;
                disableCircle = node.disableCircle;
                disableIcon = node.disableIcon;
                disableIconValue = node.disableIconValue;
                eGfxStyle = node.eGfxStyle;
                hideIcon = node.hideIcon;
                hideIconValue = node.hideIconValue;
                List<Icon> clonedIcons = new List<Icon>();
                foreach (var icon in node.icons)
                {
                    clonedIcons.Add(icon.Clone());
                }
                icons = clonedIcons;
                isDisable = node.isDisable;
                isHide = node.isHide;
                m_isLogicComponent = node.m_isLogicComponent;
                m_scene = node.m_scene;
                name = node.name;
                position = node.position.Clone();
                readOnly = node.readOnly;
                reference = node.reference;
                scaleFactor = node.scaleFactor;
                scaleSize = node.scaleSize.Clone();
                tags = node.tags;
                uiLevel = node.uiLevel;
                usertitle = node.usertitle;
                viewMode = node.viewMode;
                withoutCache = node.withoutCache;
            }

            /// <summary>
            /// Base holds no value and returns an empty string.
            /// </summary>
            public virtual string ValueToString()
            {
                return string.Empty;
            }

            /// <summary>
            /// Recomputes isHide and isDisable from sender's value, returning at once, without a
            /// callback, when neither hideIcon nor disableIcon is set. When another node is the
            /// sender, only a Switch, InfoColor or InfoText whose reference equals hideIcon or
            /// disableIcon has any effect. Its value is compared with the matching expected value,
            /// and senders of any other type leave the flags as they were.
            /// </summary>
            private void compute_gui_behaviour(SceneGraph.Base sender, bool bDispatchEvent = true)
            {
                if (string.IsNullOrEmpty(hideIcon) && string.IsNullOrEmpty(disableIcon))
                    return;

                // check conditions on parents hide folder hide nested icon etc etc...

                if (sender.reference != this.reference)
                {
                    {
                        // hideIcon

                        if (sender.reference == hideIcon)
                        {
                            // The sender is the hideIcon target, so the flag becomes the result of
                            // an Equal comparison of its value with hideIconValue through
                            // SceneMath.SimpleLogic. For example, a Switch whose value matches
                            // hideIconValue hides this node, and any other value shows it.
                            Switch senderSwitch = sender as SceneGraph.Switch;
                            InfoColor senderInfocolor = sender as SceneGraph.InfoColor;
                            InfoText senderInfotext = sender as SceneGraph.InfoText;
                            if (senderSwitch != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderSwitch.value, hideIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isHide = true;
                                }
                                else
                                {
                                    this.isHide = false;
                                }
                            }
                            else if (senderInfocolor != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfocolor.value, hideIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isHide = true;
                                }
                                else
                                {
                                    this.isHide = false;
                                }
                            }
                            else if (senderInfotext != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfotext.value, hideIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isHide = true;
                                }
                                else
                                {
                                    this.isHide = false;
                                }
                            }
                        }
                    }

                    {
                        // disableIcon

                        if (sender.reference == disableIcon)
                        {
                            // Same comparison as for hideIcon, this time against disableIconValue,
                            // and it drives isDisable.
                            Switch senderSwitch = sender as SceneGraph.Switch;
                            InfoColor senderInfocolor = sender as SceneGraph.InfoColor;
                            InfoText senderInfotext = sender as SceneGraph.InfoText;
                            if (senderSwitch != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderSwitch.value, disableIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isDisable = true;
                                }
                                else
                                {
                                    this.isDisable = false;
                                }
                            }
                            else if (senderInfocolor != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfocolor.value, disableIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isDisable = true;
                                }
                                else
                                {
                                    this.isDisable = false;
                                }
                            }
                            else if (senderInfotext != null)
                            {
                                bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfotext.value, disableIconValue);
                                if (computeHideResult == true)
                                {
                                    this.isDisable = true;
                                }
                                else
                                {
                                    this.isDisable = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    {
                        // hideIcon

                        switch (hideIcon.ToLower())
                        {
                            // In the same-node branch, the keywords are matched case-insensitively
                            // through ToLower and fix the flag regardless of any value. Any other
                            // text falls back to the reference comparison, which here applies only
                            // when hideIcon names this node's own reference.
                            case "always":
                                this.isHide = true;
                                break;
                            case "never":
                                this.isHide = false;
                                break;
                            default:
                                {
                                    if (sender.reference == hideIcon)
                                    {
                                        Switch senderSwitch = sender as SceneGraph.Switch;
                                        InfoColor senderInfocolor = sender as SceneGraph.InfoColor;
                                        InfoText senderInfotext = sender as SceneGraph.InfoText;
                                        if (senderSwitch != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderSwitch.value, hideIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isHide = true;
                                            }
                                            else
                                            {
                                                this.isHide = false;
                                            }
                                        }
                                        else if (senderInfocolor != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfocolor.value, hideIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isHide = true;
                                            }
                                            else
                                            {
                                                this.isHide = false;
                                            }
                                        }
                                        else if (senderInfotext != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfotext.value, hideIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isHide = true;
                                            }
                                            else
                                            {
                                                this.isHide = false;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }

                    {
                        // disableIcon

                        switch (disableIcon.ToLower())
                        {
                            // The disable keywords fix isDisable in the same way.
                            case "always":
                                this.isDisable = true;
                                break;
                            case "never":
                                this.isDisable = false;
                                break;
                            default:
                                {
                                    if (sender.reference == disableIcon)
                                    {
                                        Switch senderSwitch = sender as SceneGraph.Switch;
                                        InfoColor senderInfocolor = sender as SceneGraph.InfoColor;
                                        InfoText senderInfotext = sender as SceneGraph.InfoText;
                                        if (senderSwitch != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderSwitch.value, disableIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isDisable = true;
                                            }
                                            else
                                            {
                                                this.isDisable = false;
                                            }
                                        }
                                        else if (senderInfocolor != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfocolor.value, disableIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isDisable = true;
                                            }
                                            else
                                            {
                                                this.isDisable = false;
                                            }
                                        }
                                        else if (senderInfotext != null)
                                        {
                                            bool computeHideResult = SceneMath.SimpleLogic(SceneMath.EOperands.Equal, senderInfotext.value, disableIconValue);
                                            if (computeHideResult == true)
                                            {
                                                this.isDisable = true;
                                            }
                                            else
                                            {
                                                this.isDisable = false;
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // Unless suppressed, the callback fires after every evaluation that gets past the
                // early return, whether or not either flag changed.
                if (bDispatchEvent == true)
                {
                    if (m_onGuiBehaviourChangeCallback != null && this != null)
                        m_onGuiBehaviourChangeCallback(this);
                }
            }
        }

        // ==============================================================================
        public class Scene : SceneGraph.Base
        {
            /// <summary>
            /// Scene is the root of the tree and the registry of its nodes; through inheritance,
            /// its scene property returns the root itself. Components are indexed by reference
            /// string in lists because several nodes can share one reference.
            /// </summary>
            public string locale = "en-US";
            public bool isGuiMapStyle = false;

            public bool isArabic = false;

            // shell
            public Shell shell;

            public string description = string.Empty;
            public SizePx canvas = new SizePx();
            public float aspectRatio = 1;
            public PositionPx defaultLocaltion = new PositionPx();
            public SourceImage sceneBackgroundImage = null;
            public bool sceneBackgroundImageLetterBox = false;
            public ColorByte sceneBackgroundColor = new ColorByte();

            private List<ColorPreset> _colorPresets = new List<ColorPreset>();

            public int mainBarWidth = 0;
            public bool isMainBarFlipped = false;
            public int mainBarFontSize = 18;

            public int tabBarHeight = 0;
            public bool isTabBarFlipped = false;

            public bool isBlurred = false;

            public MainBar logoutIcon;

            // broadcast message
            public BroadcastMessage systemBroadcastMessage;

            public List<IBeacon> iBeacons = new List<IBeacon>();

            // weektimers
            public Dictionary<string, Base> weekTimers = new Dictionary<string, Base>();

            // weektimers calendar
            public Dictionary<string, List<Base>> weekTimersCalendars = new Dictionary<string, List<Base>>();

            // ============
            public SceneWeekTimerCollection timers = new SceneWeekTimerCollection();

            // ============
            public bool isSunriseSunsetPresent = false;

            public LogicDataTunnel logicDataTunnel;

            // ============
            public Dictionary<string, SceneGraph.SourceImage> images = new Dictionary<string, SceneGraph.SourceImage>();
            /// <summary>
            /// Each of these maps a string key to a list of nodes; components is keyed by
            /// reference, and componentsTags by tag.
            /// </summary>
            public Dictionary<string, List<SceneGraph.Base>> logicComponents = new Dictionary<string, List<SceneGraph.Base>>();
            public Dictionary<string, List<SceneGraph.Base>> components = new Dictionary<string, List<SceneGraph.Base>>();
            public Dictionary<string, List<SceneGraph.Base>> componentsTags = new Dictionary<string, List<SceneGraph.Base>>();
            public SceneGraph.Base componentsFolder;
            public SceneGraph.ColorByte barsColors = new SceneGraph.ColorByte();

            // recorders
            private SceneRecorder m_sceneRecorder = new SceneRecorder();

            /// <summary>
            /// Maps each dotted full name to a node and is filled by add_fullname_reference; the
            /// last node registered under a name wins.
            /// </summary>
            private Dictionary<string, SceneGraph.Base> m_fullnameToNode = new Dictionary<string, SceneGraph.Base>();

            /// <summary>
            /// Creates the owned sub-objects that Init later resets in place. componentsFolder gets
            /// its name only here, and Init keeps that name.
            /// </summary>
            public Scene() : base(null)
            {
                m_scene = this;
                shell = new SceneGraph.Shell(this);

                logicDataTunnel = new LogicDataTunnel(this);
                iBeacons = new List<IBeacon>();
                isSunriseSunsetPresent = false;

                logoutIcon = new MainBar(this);
                systemBroadcastMessage = new BroadcastMessage(this);
                componentsFolder = new Base(this);
                componentsFolder.name = "My components";
            }

            public override EType eType
            {
                get
                {
                    return EType.Scene;
                }
            }

            public List<ColorPreset> colorPresets
            {
                get
                {
                    return _colorPresets;
                }

                set
                {
                    _colorPresets = value;
                }
            }

            /// <summary>
            /// Returns source unchanged.
            /// </summary>
            public string GetNameByDictionary(string source)
            {
                return source;
            }

            /// <summary>
            /// Picks one node for a reference from the nodes stored under that key whose own
            /// reference matches. The first one with icons wins; failing that, it returns the last
            /// match, and it returns null when the key is absent or nothing matches. For example,
            /// [A without icons, B with icons, C with icons] gives B, and [A, C] both without icons
            /// gives C.
            /// </summary>
            public Base GetComponentByReference(string reference)
            {
                Base toReturn = null;
                Base toIconsWithReference = null;
                if (components.ContainsKey(reference))
                {
                    var list = components[reference];
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].reference == reference)
                        {
                            toReturn = list[i];
                            if (toReturn.icons.Count > 0)
                            {
                                toIconsWithReference = list[i];
                                break;
                            }
                        }
                    }
                }

                return toIconsWithReference != null ? toIconsWithReference : toReturn;
            }

            /// <summary>
            /// Returns the stored list itself, not a copy, so changes made by the caller alter the
            /// registry; it returns null for an unknown reference.
            /// </summary>
            public IList<Base> GetComponentsByReference(string reference)
            {
                IList<Base> toReturn = null;

                if (components.ContainsKey(reference))
                {
                    toReturn = components[reference];
                }

                return toReturn;
            }

            /// <summary>
            /// Returns the union of the nodes under each tag, in tag order and without duplicates:
            /// tags [t1, t2] with t1 -&gt; [A, B] and t2 -&gt; [B, C] give [A, B, C]. Unknown tags
            /// are skipped, and an empty list rather than null comes back when nothing matches.
            /// Contains is a linear scan, so the cost grows with the square of the result size.
            /// </summary>
            public IList<Base> GetNodesByTags(IList<string> aTags)
            {
                IList<Base> toReturn = new List<Base>();
                for (int i = 0; i < aTags.Count; i++)
                {
                    if (componentsTags.ContainsKey(aTags[i]))
                    {
                        var list = componentsTags[aTags[i]];

                        // in caso di parametri multipli
                        for (int z = 0; z < list.Count; z++)
                        {
                            if (toReturn.Contains(list[z]) == false)
                                toReturn.Add(list[z]);
                        }
                    }
                }

                return toReturn;
            }

            /// <summary>
            /// Lists the component keys that parse as unsigned integers, skipping non-numeric keys
            /// and one fixed UID; the order follows the dictionary's enumeration.
            /// </summary>
            public IList<UInt32> GetComponentsUIDs()
            {
                IList<UInt32> toReturn = new List<uint>();

                foreach (var pair in components)
                {
                    UInt32 UID = 0;
                    if (UInt32.TryParse(pair.Key, out UID) && UID != 1010022u)
                    {
                        toReturn.Add(UID);
                    }
                }

                return toReturn;
            }

            /// <summary>
            /// Exposes the recorder only through its interface.
            /// </summary>
            public ISceneRecorder sceneRecorder
            {
                get
                {
                    return m_sceneRecorder;
                }
            }

            /// <summary>
            /// Registers node under its current full name, replacing any node already stored under
            /// that name.
            /// </summary>
            internal void add_fullname_reference(Base node)
            {
                string fullname_ = node.GetFullName();
                if (m_fullnameToNode.ContainsKey(fullname_) == false)
                {
                    m_fullnameToNode.Add(fullname_, node);
                }
                else
                {
                    m_fullnameToNode[fullname_] = node;
                }
            }

            /// <summary>
            /// Returns null for names that were never registered.
            /// </summary>
            public SceneGraph.Base GetNodeByFullName(string fullname)
            {
                SceneGraph.Base toReturn = null;

                if (m_fullnameToNode.ContainsKey(fullname))
                {
                    toReturn = m_fullnameToNode[fullname];
                }

                return toReturn;
            }

            public override string ToString()
            {
                return string.Format("[Scene] type={0},reference={1},name={2}", eType, reference, name);
            }

            /// <summary>
            /// Resets scene-wide settings and empties the registries and the timer collection so
            /// the scene can be reused. Owned objects are reset in place rather than recreated.
            /// base.Init is not called, so Base fields such as name and reference keep their
            /// values.
            /// </summary>
            public override void Init()
            {

                isGuiMapStyle = false;
                isArabic = false;
                locale = "en-US";
                shell.Init();
                logicDataTunnel.Init();
                description = string.Empty;
                canvas.Init();
                defaultLocaltion.Init();
                sceneBackgroundImage = null;
                sceneBackgroundImageLetterBox = false;
                sceneBackgroundColor.Init();
                mainBarWidth = tabBarHeight = 0;
                mainBarFontSize = 18;
                isMainBarFlipped = isTabBarFlipped = isBlurred = false;
                barsColors.Init();
                logoutIcon.Init();
                systemBroadcastMessage.Init();
                images.Clear();
                weekTimers.Clear();
                weekTimersCalendars.Clear();
                timers.DeleteAllTimersWeek();
                components.Clear();
                componentsTags.Clear();
                logicComponents.Clear();
                colorPresets.Clear();
                m_sceneRecorder.Clear();
                // Only the folder's children are removed; the folder node itself and its name
                // stay.
                componentsFolder.RemoveAllChildren();
            }

            /// <summary>
            /// Fans a value frame out to every node under its parameter ID, converted to the string
            /// key used by components; unknown IDs are ignored. Base.SetValue is not called here,
            /// so the root's own hide and disable state is not re-evaluated.
            /// </summary>
            public override void SetValue(IFrame frame)
            {
                string strID = frame.parameterID.ToString();

                if (components.ContainsKey(strID))
                {
                    var list = components[strID];
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].SetValue(frame);
                    }
                }
            }
        }

        // ==============================================================================
        public class Group : Base
        {
            /// <summary>
            /// Group node with no state beyond Base; its Init only runs the Base reset.
            /// </summary>
            public Group(Scene scene) : base(scene)
            {
            }

            public override EType eType
            {
                get
                {
                    return EType.Group;
                }
            }

            public override string ToString()
            {
                return string.Format("[Group] type={0},reference={1},name={2},gfxStyle{3}", eType, reference, name, eGfxStyle);
            }

            public override void Init()
            {
                base.Init();
            }
        }

        // ==============================================================================
        public class MainBar : Base
        {
            /// <summary>
            /// Bar node with plain Base behaviour; Scene keeps one instance as logoutIcon and
            /// resets it in Scene.Init.
            /// </summary>
            public MainBar(Scene scene) : base(scene)
            {
            }

            public override EType eType
            {
                get
                {
                    return EType.MainBar;
                }
            }

            public override string ToString()
            {
                return string.Format("[MainBar] type={0},reference={1},name={2},gfxStyle{3}", eType, reference, name, eGfxStyle);
            }

            public override void Init()
            {
                base.Init();
            }
        }
    }
}
