/*
 * Turns one scene-graph node into its on-screen controller. CreateGfxComponent switches on the
 * node's EType, asks msFactory for the matching row, icon or widget, styles it from the node's
 * icons and scene style, and pairs it with a per-type MV controller that it appends to
 * mvcListRowList or mvcListMainBar. Class state threads through every call: rowBkgColorA flips
 * after each list-style row so rows alternate between the skin's two background colours, rowList
 * and tabList supply widths, and iconIDMainList and iconIDTabList hand out running icon ids. A
 * failure inside most cases destroys the partly built object, logs it and returns an error row
 * instead.
 */
using static syvelin.Eden.SceneGraph;
using syvelin.Unity;
using syvelin.Unity.Gui;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class msSceneController
{ 
#region components creator

    /// <summary>
    /// Builds and returns the controller for one node. It can return null: for map-style nodes of
    /// an unhandled type, for Scenario nodes outside the handled view-mode and uiLevel
    /// combinations, and when an exception escapes to the outer handler before a controller is
    /// assigned. m_resources resolves icon textures by srcId, while a few cases hand the
    /// class-level resourceManager to their MV controller instead. Each call may flip rowBkgColorA,
    /// append to mvcListRowList or mvcListMainBar, and advance iconIDMainList or iconIDTabList, so
    /// the order in which nodes are passed in decides row colours and icon ids.
    /// </summary>
    private syvelinIGui3dBaseController CreateGfxComponent(syvelin.Eden.SceneGraph.Base node, syvelin.Unity.ResourcesManager m_resources)
    {
        // Starts null and is set by exactly one branch of the switch below. Cases that have their
        // own catch block overwrite it with an error row on failure, so for those cases a null
        // result comes only from paths that never build anything. TabBar and MainBar have no inner
        // catch, so an exception there leaves this null unless it was already assigned.
        syvelinIGui3dBaseController baseController = null;
        try
        {
            // Dispatches on the node's declared eType. Each case then converts node with the 'as'
            // operator to the matching scene-graph class. If a node's runtime class does not match
            // its eType, that conversion yields null, and the first read of a member on the typed
            // item throws NullReferenceException, which the case's own catch turns into an error
            // row.
            switch (node.eType)
            {
                // Combo nodes become drop-down rows. The case reads no icons, only the node's
                // name, its scene's map-style flag, disableCircle and child count. The typed item
                // is used only when the MV controller is built.
                case EType.Combo:
                    syvelinIGui3dEveRowDropDownProController comboRow = null;
                    try
                    {
                        // The factory call comes first inside the try so that comboRow is non-null
                        // for every later step. If anything after it throws, the catch can destroy
                        // the row's GameObject instead of leaving a half-configured row in the
                        // scene.
                        comboRow = msFactory.CreateDropDown(node.name);
                        syvelin.Eden.SceneGraph.Combo item = node as syvelin.Eden.SceneGraph.Combo;
                        // In list style the row takes background A when rowBkgColorA is true and B
                        // otherwise, then flips the flag. Starting from true, three list rows in a
                        // row come out A, B, A and leave the flag false. In map style the row
                        // always takes B and forces the flag back to true, so the first list row
                        // after any map-style row starts again at A.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                comboRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                comboRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            // In this case disableCircle is copied into withoutBackground only in
                            // the map-style branch below. The list-style branch sets isMapStyle
                            // alone.
                            comboRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            comboRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            comboRow.baseItemRow.isMapStyle = true;
                            comboRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // When rowList exists the row adopts its width and keeps its own height
                        // and depth. For example, with a rowList 600 wide and a factory row of
                        // (400, 60, 1), the row becomes (600, 60, 1). Without a rowList the
                        // factory size is kept unchanged.
                        if (rowList != null)
                        {
                            comboRow.item.size = new Vector3(rowList.item.size.x, comboRow.item.size.y, comboRow.item.size.z);
                        }
                        // The caption is the node name. text.Update is called immediately after
                        // the assignment, the same text-then-Update order used by the row cases
                        // throughout this method.
                        comboRow.text.text = node.name;
                        comboRow.text.Update();
                        // Only nodes that have children get the submenu arrow and a click handler.
                        // Leaf nodes get a row with no navigation callback attached here, so
                        // tapping them does not move to another scene node through this path.
                        if (node.children.Count > 0)
                        {
                            comboRow.isArrowSubMenuVisible = true;
                            // The lambda captures node, so each row navigates to its own node even
                            // though every row is built by this one method. On click it calls
                            // Reset on the CYMEBEXScreenDelayTimer singleton, clears the last
                            // popup through popupHandler, and only then calls
                            // GoToSceneNodeInternal. The popup is therefore cleared before
                            // navigation starts.
                            comboRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // baseController is set before the MV controller is constructed. If the
                        // comboMVController constructor or the list append throws, the catch
                        // destroys comboRow and still overwrites baseController with an error row.
                        baseController = comboRow;
                        // This case passes the typed item, m_eve, the row, m_resources, this
                        // controller and a literal false. Adding it to mvcListRowList keeps it in
                        // the list that holds the controllers for row-list, tab and map content
                        // built in this method.
                        comboMVController mvc = new comboMVController(item, m_eve, comboRow, m_resources, this, false);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // comboRow is non-null only after CreateDropDown has returned. A failure
                        // inside the factory itself therefore skips the destroy. Otherwise Unity's
                        // Object.Destroy removes the row's GameObject at the end of the frame, and
                        // the local is cleared.
                        if (comboRow != null)
                        {
                            UnityEngine.Object.Destroy(comboRow.item.gameObject);
                            comboRow = null;
                        }
                        // Only the exception message is logged, prefixed with the case name. The
                        // stack trace is dropped here, unlike the outer handler at the end of the
                        // method, which logs the whole exception.
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Combo]: " + e.Message);
                        // The error row takes the place of the failed one in the caller's layout.
                        // It does not get a caption, a width from rowList, a click handler or an
                        // MV controller.
                        baseController = msFactory.CreateErrorRow();
                        // The error row takes part in the colour alternation too. If the failed
                        // row had already flipped the flag, it flips twice. For example, with the
                        // flag true the try sets colour A and flips it to false, then throws. The
                        // error row then gets B and sets the flag back to true.
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // InfoColor rows show a two-state icon built from icons[0] and icons[1]. Because
                // icons is indexed directly, a node with fewer than two icons throws
                // ArgumentOutOfRangeException here, and the catch below replaces the row with an
                // error row.
                case EType.InfoColor:
                    syvelinIGui3dEveRowInfoColorProController infoColorRow = null;
                    try
                    {
                        infoColorRow = msFactory.CreateInfoColor(node.name);
                        syvelin.Eden.SceneGraph.InfoColor item = node as syvelin.Eden.SceneGraph.InfoColor;
                        // The first slot uses the icons[0] texture, size and offset with a white
                        // tint. The second slot uses icons[1] with the skin's selectionColor as
                        // the default tint. Each default is replaced by the icon's own RGBA only
                        // when that icon's enableColors flag is true.
                        IconModel iconModel = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        // textureTransform.offset and textureTransform.size are read as
                        // two-element arrays: index 0 becomes x and index 1 becomes y of the
                        // Vector2. An array shorter than two elements throws and is caught below.
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        // Color.white converts implicitly to Color32 (255, 255, 255, 255), the
                        // untinted default for the first slot.
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        // The final Init argument is an empty string for every icon model in this
                        // method except PowerMeter's, which passes EEditMode.Normal.
                        iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);
                        infoColorRow.SetIcon(iconModel);
                        // In this case disableCircle is copied into withoutBackground in the
                        // list-style branch, and the map-style branch leaves withoutBackground as
                        // the factory set it. Apart from that, colour and flag handling match the
                        // Combo case.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                infoColorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                infoColorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            infoColorRow.baseItemRow.isMapStyle = false;
                            infoColorRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        else
                        {
                            infoColorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            infoColorRow.baseItemRow.isMapStyle = true;
                        }
                        // The width is taken from rowList after the icon has been set, so the icon
                        // is in place before the row is resized. The y and z sizes are the row's
                        // own.
                        if (rowList != null)
                        {
                            infoColorRow.item.size = new Vector3(rowList.item.size.x, infoColorRow.item.size.y, infoColorRow.item.size.z);
                        }
                        infoColorRow.text.text = node.name;
                        infoColorRow.text.Update();
                        // Any child at all enables the arrow and the handler. Zero children leaves
                        // both off.
                        if (node.children.Count > 0)
                        {
                            infoColorRow.isArrowSubMenuVisible = true;
                            // The handler is added with +=, so it adds to whatever
                            // onClickedCallback the factory may already have set on baseItemRow
                            // rather than replacing it.
                            infoColorRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The info-colour MV controller gets the typed item, m_eve, the row and
                        // this controller. It is registered before baseController is set, so a
                        // failure in either step still ends in the catch.
                        infoColorMVController mvcInfo = new infoColorMVController(item, m_eve, infoColorRow, this);
                        mvcListRowList.Add(mvcInfo);
                        baseController = infoColorRow;
                    }
                    catch (Exception e)
                    {
                        // Only the row built by CreateInfoColor can be destroyed here. The
                        // IconModel and the textures fetched above are left as they are.
                        if (infoColorRow != null)
                        {
                            UnityEngine.Object.Destroy(infoColorRow.item.gameObject);
                            infoColorRow = null;
                        }
                        // The tag in brackets names the failing case so log lines can be traced
                        // back to the node type.
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [InfoColor]: " + e.Message);
                        // CreateErrorRow runs inside the catch without its own guard. If it
                        // throws, the outer handler at the end of the method logs the exception
                        // and the method returns the controller held at that point.
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // InfoText rows carry no icon model. Only background, style flags, width, caption,
                // navigation and the MV controller are set up.
                case EType.InfoText:
                    syvelinIGui3dEveRowInfoColorTextProController infoTextRow = null;
                    try
                    {
                        infoTextRow = msFactory.CreateInfoColorText(node.name);
                        // The typed item is read only by the MV controller below. Everything
                        // visible on the row comes from the base node.
                        syvelin.Eden.SceneGraph.InfoText item = node as syvelin.Eden.SceneGraph.InfoText;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                infoTextRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                infoTextRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            // In list style only isMapStyle is cleared. In map style disableCircle
                            // also decides withoutBackground.
                            infoTextRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            infoTextRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            infoTextRow.baseItemRow.isMapStyle = true;
                            infoTextRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            infoTextRow.item.size = new Vector3(rowList.item.size.x, infoTextRow.item.size.y, infoTextRow.item.size.z);
                        }
                        infoTextRow.text.text = node.name;
                        infoTextRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            infoTextRow.isArrowSubMenuVisible = true;
                            infoTextRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller is built after the click handler, so the handler
                        // exists before the controller is registered.
                        infoTextMVController mvcInfoText = new infoTextMVController(item, m_eve, infoTextRow, this);
                        mvcListRowList.Add(mvcInfoText);
                        baseController = infoTextRow;
                    }
                    catch (Exception e)
                    {
                        // Destroying the GameObject of a row that has a click handler also
                        // discards that handler with the row.
                        if (infoTextRow != null)
                        {
                            UnityEngine.Object.Destroy(infoTextRow.item.gameObject);
                            infoTextRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [InfoText]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Info rows follow the same pattern as InfoText: no icon, alternating background
                // in list style, map-style flags, rowList width, caption, and navigation only for
                // nodes with children.
                case EType.Info:
                    syvelinIGui3dEveRowInfoProController infoRow = null;
                    try
                    {
                        // The factory is given the node name, and the same name is written to the
                        // caption again further down.
                        infoRow = msFactory.CreateInfo(node.name);
                        syvelin.Eden.SceneGraph.Info item = node as syvelin.Eden.SceneGraph.Info;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                infoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                infoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            infoRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            // In map style the row always gets background B, whatever the flag
                            // was, and the flag is set to true afterwards.
                            infoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            infoRow.baseItemRow.isMapStyle = true;
                            infoRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            infoRow.item.size = new Vector3(rowList.item.size.x, infoRow.item.size.y, infoRow.item.size.z);
                        }
                        infoRow.text.text = node.name;
                        infoRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            infoRow.isArrowSubMenuVisible = true;
                            infoRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // infoMVController is constructed with the same argument shape as the
                        // InfoColor and InfoText controllers: item, m_eve, row and this.
                        infoMVController mvcInfo = new infoMVController(item, m_eve, infoRow, this);
                        mvcListRowList.Add(mvcInfo);
                        baseController = infoRow;
                    }
                    catch (Exception e)
                    {
                        // If the failure came from the constructor on the previous lines, the row
                        // is destroyed even though its callbacks were already attached.
                        if (infoRow != null)
                        {
                            UnityEngine.Object.Destroy(infoRow.item.gameObject);
                            infoRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Info]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Lock rows use the same two-slot icon model as InfoColor: icons[0] first with a
                // white default tint, icons[1] second with selectionColor as the default tint,
                // each overridden by its own colour when enableColors is true.
                case EType.Lock:
                    syvelinIGui3dEveRowLockProController lockRow = null;
                    try
                    {
                        lockRow = msFactory.CreateLock(node.name);
                        syvelin.Eden.SceneGraph.Lock item = node as syvelin.Eden.SceneGraph.Lock;
                        // The IconModel is filled before the lock row is styled, so a missing icon
                        // or texture-transform entry throws while lockRow already exists, and the
                        // catch destroys it.
                        IconModel iconModel = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);
                        lockRow.SetIcon(iconModel);
                        // The background handling matches the other row cases, and
                        // withoutBackground is set only in map style.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                lockRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                lockRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            lockRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            lockRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            lockRow.baseItemRow.isMapStyle = true;
                            lockRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            lockRow.item.size = new Vector3(rowList.item.size.x, lockRow.item.size.y, lockRow.item.size.z);
                        }
                        // text.Update runs without a new text being assigned in this case.
                        lockRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            lockRow.isArrowSubMenuVisible = true;
                            lockRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The lock MV controller receives item, m_eve, the row and this. It is
                        // added to mvcListRowList before the row becomes the return value.
                        lockMVController mvc = new lockMVController(item, m_eve, lockRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = lockRow;
                    }
                    catch (Exception e)
                    {
                        // The destroy happens only when CreateLock succeeded. Otherwise there is
                        // nothing to remove.
                        if (lockRow != null)
                        {
                            UnityEngine.Object.Destroy(lockRow.item.gameObject);
                            lockRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Lock]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Pulse rows build the same icons[0]/icons[1] two-slot icon model as Lock and
                // InfoColor, then style the row and attach a pulse MV controller.
                case EType.Pulse:
                    syvelinIGui3dEveRowPulseProController pulseRow = null;
                    try
                    {
                        pulseRow = msFactory.CreatePulse(node.name);
                        syvelin.Eden.SceneGraph.Pulse item = node as syvelin.Eden.SceneGraph.Pulse;
                        IconModel iconModel = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // Each tint override is decided separately. For example, enableColors true
                        // on icons[0] and false on icons[1] gives the icon's own colour in slot
                        // one and selectionColor in slot two.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB,string.Empty);
                        pulseRow.SetIcon(iconModel);
                        // List-style rows alternate backgrounds, and map-style rows take B and
                        // reset the flag to true.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                pulseRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                pulseRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            pulseRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            pulseRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            pulseRow.baseItemRow.isMapStyle = true;
                            pulseRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            pulseRow.item.size = new Vector3(rowList.item.size.x, pulseRow.item.size.y, pulseRow.item.size.z);
                        }
                        pulseRow.text.text = node.name;
                        pulseRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            pulseRow.isArrowSubMenuVisible = true;
                            pulseRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The pulse MV controller receives the row, not the icon model. The model
                        // was already handed over through SetIcon.
                        pulseMVController mvcPulse = new pulseMVController(item, m_eve, pulseRow, this);
                        mvcListRowList.Add(mvcPulse);
                        baseController = pulseRow;
                    }
                    catch (Exception e)
                    {
                        // A failure anywhere from texture lookup to controller registration ends
                        // here.
                        if (pulseRow != null)
                        {
                            UnityEngine.Object.Destroy(pulseRow.item.gameObject);
                            pulseRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Pulse]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Scenario nodes can become a list row, a main-bar icon or a tab-sized icon,
                // depending on their view mode, graphic style and uiLevel.
                case EType.Scenario:
                    syvelinIGui3dEveRowScenarioProController scenarioRow = null;
                    try
                    {
                        // EComponentGuiViewModeToInt turns the view mode into an integer. A value
                        // below 1, combined with any graphic style other than Icon, produces a
                        // list row. Otherwise uiLevel decides: 0 builds an icon numbered from
                        // iconIDMainList, 1 builds a tab-sized icon with id -1, and any other
                        // level builds nothing and leaves baseController null.
                        if (msUtility.EComponentGuiViewModeToInt(node.viewMode) < 1 && node.eGfxStyle != EGfxStyle.Icon)
                        {
                            scenarioRow = msFactory.CreateScenario(node.name);
                            syvelin.Eden.SceneGraph.Scenario item = node as syvelin.Eden.SceneGraph.Scenario;
                            IconModel iconModel = new IconModel();
                            // Both icon slots use icons[0], so the normal and second states share
                            // one texture, size and offset. Only the tint can differ: white and
                            // selectionColor by default, or the icon's own colour in both slots
                            // when enableColors is true.
                            Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                            Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                            Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                            Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                            Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                            Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                            Color32 colorA = Color.white;
                            Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                            if (item.icons[0].enableColors)
                            {
                                colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                                colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            }
                            iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                                sizeB, offsetB, colorB, string.Empty);

                            scenarioRow.SetIcon(iconModel);
                            // The background alternation and map-style flags are applied only in
                            // the list-row branch. The icon branches below do not touch
                            // rowBkgColorA.
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    scenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    scenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                scenarioRow.baseItemRow.isMapStyle = false;
                            }
                            else
                            {
                                scenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                scenarioRow.baseItemRow.isMapStyle = true;
                                scenarioRow.baseItemRow.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                // The list row adopts rowList's width and keeps its own height and
                                // depth, like the other rows.
                                scenarioRow.item.size = new Vector3(rowList.item.size.x, scenarioRow.item.size.y, scenarioRow.item.size.z);
                            }
                            scenarioRow.text.text = node.name;
                            scenarioRow.text.Update();
                            if (node.children.Count > 0)
                            {
                                scenarioRow.isArrowSubMenuVisible = true;
                                scenarioRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // The third argument is the row and the fourth is null. The icon
                            // branches below pass null and the icon in those positions instead.
                            scenarioMVController mvcScenario = new scenarioMVController(item, m_eve, scenarioRow, null, this);
                            mvcListRowList.Add(mvcScenario);
                            baseController = scenarioRow;
                        }
                        else if (node.uiLevel == 0)
                        {
                            // Level-0 scenario icons look up a second texture under the srcId with
                            // '_selected' appended. Both states share the icon's size, offset and
                            // tint, and the tint is white unless enableColors is true.
                            syvelin.Eden.SceneGraph.Scenario iitem = node as syvelin.Eden.SceneGraph.Scenario;
                            syvelin.Eden.SceneGraph.Icon iicon = iitem.icons[0];
                            Texture2D icon = m_resources.GetTexture2D(iicon.srcId);
                            Texture2D icon_selected = m_resources.GetTexture2D(iicon.srcId + "_selected");
                            Color32 color_i;
                            if (iicon.enableColors)
                                color_i = new Color32(iicon.color.r, iicon.color.g, iicon.color.b, iicon.color.a);
                            else
                                color_i = Color.white;
                            // The current iconIDMainList value becomes the icon's id, and the
                            // counter is incremented right after. Level-0 scenario icons and
                            // MainBar icons therefore draw from one running sequence: starting at
                            // 0, a main-bar icon, then a scenario icon, then another main-bar icon
                            // get ids 0, 1 and 2.
                            syvelinIGui3dEveIconProController iiconrow = msFactory.CreateIcon(node.name, icon,
                               new Vector2(iicon.textureTransform.size[0], iicon.textureTransform.size[1]),
                               new Vector2(iicon.textureTransform.offset[0], iicon.textureTransform.offset[1]),
                               color_i,
                               icon_selected,
                               new Vector2(iicon.textureTransform.size[0], iicon.textureTransform.size[1]),
                               new Vector2(iicon.textureTransform.offset[0], iicon.textureTransform.offset[1]),
                               color_i, iconIDMainList);
                            // The property name withoutBackgroud is used exactly as the icon
                            // controller spells it.
                            iiconrow.withoutBackgroud = node.disableCircle;
                            iconIDMainList++;
                            iiconrow.isScenario = true;
                            iiconrow.text.text = iitem.name;
                            iiconrow.text.Update();
                            // A childless scenario icon is made unselectable, but the click
                            // handler below is attached either way.
                            if (node.children.Count <= 0)
                            {
                                iiconrow.isSelectable = false;
                            }
                            // The handler goes on item.selectionCallbacks rather than on a row,
                            // and unlike the row handlers it navigates straight away, without
                            // resetting the timer or clearing a popup.
                            iiconrow.item.selectionCallbacks.onClickedCallback += (eventData) =>
                            {
                                GoToSceneNodeInternal(node);
                            };
                            baseController = iiconrow;
                            scenarioMVController mvcScenarioi = new scenarioMVController(iitem, m_eve, null, iiconrow, this);
                            // A level-0 scenario icon's controller goes to mvcListRowList when its
                            // scene is map-styled and to mvcListMainBar otherwise, so it sits
                            // beside the MainBar icons in list style.
                            if (node.scene.isGuiMapStyle)
                            {
                                mvcListRowList.Add(mvcScenarioi);
                            }
                            else
                            {
                                mvcListMainBar.Add(mvcScenarioi);
                            }
                        }
                        else if (node.uiLevel == 1)
                        {
                            // Level-1 scenario icons pass -1 as their id and leave iconIDMainList
                            // unchanged.
                            syvelin.Eden.SceneGraph.Scenario scenarioItem = node as syvelin.Eden.SceneGraph.Scenario;
                            syvelin.Eden.SceneGraph.Icon iicon = scenarioItem.icons[0];
                            Texture2D icon = m_resources.GetTexture2D(iicon.srcId);
                            Texture2D icon_selected = m_resources.GetTexture2D(iicon.srcId + "_selected");
                            Color32 color_i;
                            if (iicon.enableColors)
                                color_i = new Color32(iicon.color.r, iicon.color.g, iicon.color.b, iicon.color.a);
                            else
                                color_i = Color.white;

                            syvelinIGui3dEveIconProController iiconrow = msFactory.CreateIcon(node.name, icon,
                                 new Vector2(iicon.textureTransform.size[0], iicon.textureTransform.size[1]),
                                 new Vector2(iicon.textureTransform.offset[0], iicon.textureTransform.offset[1]),
                                 color_i,
                                 icon_selected,
                                 new Vector2(iicon.textureTransform.size[0], iicon.textureTransform.size[1]),
                                 new Vector2(iicon.textureTransform.offset[0], iicon.textureTransform.offset[1]),
                                 color_i, -1);
                            iiconrow.isScenario = true;

                            iiconrow.text.text = scenarioItem.name;
                            iiconrow.text.Update();
                            // The icon is sized like a tab: tabList's width and depth, with a
                            // height of 1.9 times CalculateHeightRow(0f). For example, a base row
                            // height of 40 gives a height of 76.
                            iiconrow.item.size = new Vector3(tabList.item.size.x,
                            msUtility.CalculateHeightRow(0f) * 1.9f, tabList.item.size.z);
                            if (node.children.Count <= 0)
                            {
                                iiconrow.isSelectable = false;
                            }
                            // This handler navigates to whatever node eveFactorySystem reports as
                            // selected at the moment of the click. It does not use the captured
                            // node.
                            iiconrow.item.selectionCallbacks.onClickedCallback += (eventData) =>
                            {
                                GoToSceneNodeInternal(syvelin.Unity.Gui.System.eveFactorySystem.instance().getSelectedSceneGraphNode());
                            };
                            // Level-1 controllers are always added to mvcListRowList, whatever the
                            // scene style.
                            scenarioMVController mvcScenarioii = new scenarioMVController(scenarioItem, m_eve, null, iiconrow, this);
                            mvcListRowList.Add(mvcScenarioii);

                            baseController = iiconrow;
                        }
                        // This break leaves the switch from inside the try. The break after the
                        // catch is therefore reached only after an exception has been handled.
                        break;
                    }
                    catch (Exception e)
                    {
                        // scenarioRow is assigned only in the list-row branch, so only that
                        // branch's object is destroyed here before the error row is made.
                        if (scenarioRow != null)
                        {
                            UnityEngine.Object.Destroy(scenarioRow.item.gameObject);
                            scenarioRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Scenario]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Seeker rows get two icon models, one from icons[0] and one from icons[1]. Each
                // model uses its own icon for both slots, so the slots differ only in tint.
                case EType.Seeker:
                    syvelinIGui3dEveRowSeekerProController seekerRow = null;
                    try
                    {
                        seekerRow = msFactory.CreateSeeker(node.name);
                        syvelin.Eden.SceneGraph.Seeker item = node as syvelin.Eden.SceneGraph.Seeker;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // With enableColors true, both tints of the first model become the
                        // icons[0] colour. Otherwise they are white and selectionColor.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB,string.Empty);
                        IconModel iconModelB = new IconModel();
                        Texture2D textureC = m_resources.GetTexture2D(item.icons[1].srcId);
                        Texture2D textureD = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetC = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeC = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Vector2 offsetD = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeD = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        // colorA and colorB are reset before the second model is built. Without
                        // the reset, a colour taken from icons[0] would carry into the icons[1]
                        // model when icons[1] has enableColors false.
                        colorA = Color.white;
                        colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[1].enableColors)
                        {
                            colorA = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModelB.Init(textureC, sizeC, offsetC, colorA, textureD,
                            sizeD, offsetD, colorB, string.Empty);
                        // SetIcon is given the icons[0] model first and the icons[1] model second.
                        seekerRow.SetIcon(iconModelA, iconModelB);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                seekerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                seekerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            // List-style rows alternate backgrounds, and map style takes B and
                            // sets the flag to true.
                            seekerRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            seekerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            seekerRow.baseItemRow.isMapStyle = true;
                            seekerRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            seekerRow.item.size = new Vector3(rowList.item.size.x, seekerRow.item.size.y, seekerRow.item.size.z);
                        }
                        seekerRow.text.text = node.name;
                        seekerRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            seekerRow.isArrowSubMenuVisible = true;
                            seekerRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The seeker MV controller is built from item, m_eve, the row and this,
                        // then registered in mvcListRowList.
                        seekerMVController mvc = new seekerMVController(item, m_eve, seekerRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = seekerRow;
                    }
                    catch (Exception e)
                    {
                        // Destroying the row discards the two icon models assigned to it as well,
                        // as far as this method is concerned: they are referenced nowhere else
                        // here.
                        if (seekerRow != null)
                        {
                            UnityEngine.Object.Destroy(seekerRow.item.gameObject);
                            seekerRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Seeker]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Shutter rows take up to three icon models from the node's icons and pick a
                // starting state from the node's value.
                case EType.Shutter:
                    syvelinIGui3dEveRowShutterProController shutterRow = null;
                    try
                    {
                        shutterRow = msFactory.CreateShutter(node.name);
                        // All three models start null. An index missing from icons leaves its
                        // model null when SetIcons is called.
                        IconModel iconModelA = null;
                        IconModel iconModelB = null;
                        IconModel iconModelC = null;
                        syvelin.Eden.SceneGraph.Shutter item = node as syvelin.Eden.SceneGraph.Shutter;
                        List<syvelin.Eden.SceneGraph.Icon> icons = item.icons;
                        // The loop builds models only for indexes 0, 1 and 2 and ignores any
                        // further icons. Index 0 fills iconModelA, index 2 fills iconModelB and
                        // index 1 fills iconModelC.
                        for (int s_i = 0; s_i < icons.Count; s_i++)
                        {
                            if (s_i == 0)
                            {
                                iconModelA = new IconModel();
                                // The normal state of each model is always tinted white. The
                                // second state uses a texture looked up under srcId plus
                                // '_selected' and is tinted with the icon's colour when
                                // enableColors is true, or with skin.eveSelectionColor otherwise.
                                if (icons[s_i].enableColors)
                                {
                                    iconModelA.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                            new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                            new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                            Color.white,
                                            m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                            new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                            new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                            new Color32(icons[s_i].color.r, icons[s_i].color.g, icons[s_i].color.b, icons[s_i].color.a),
                                            string.Empty);
                                }
                                else
                                {
                                    iconModelA.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                            new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                            new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                            Color.white,
                                            m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                            new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                            new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                            syvelin.Unity.Gui.System.skin.eveSelectionColor,
                                            string.Empty);
                                }

                            }
                            else if (s_i == 2)
                            {
                                // Index 2 goes into iconModelB. Its construction is the same as
                                // for index 0, only the source icon differs.
                                iconModelB = new IconModel();
                                if (icons[s_i].enableColors)
                                {
                                    iconModelB.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                          new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                          new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                          Color.white,
                                          m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                          new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                          new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                          new Color32(icons[s_i].color.r, icons[s_i].color.g, icons[s_i].color.b, icons[s_i].color.a),
                                          string.Empty);
                                }
                                else
                                {
                                    iconModelB.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                          new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                          new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                          Color.white,
                                          m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                          new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                          new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                          syvelin.Unity.Gui.System.skin.eveSelectionColor,
                                          string.Empty);
                                }
                            }
                            else if (s_i == 1)
                            {
                                // Index 1 goes into iconModelC, which SetIcons receives as its
                                // second model.
                                iconModelC = new IconModel();
                                if (icons[s_i].enableColors)
                                {
                                    iconModelC.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                      new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                      new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                      Color.white,
                                      m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                      new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                      new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                      new Color32(icons[s_i].color.r, icons[s_i].color.g, icons[s_i].color.b, icons[s_i].color.a)
                                      , string.Empty);
                                }
                                else
                                {
                                    iconModelC.Init(m_resources.GetTexture2D(icons[s_i].srcId),
                                        new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                        new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                        Color.white,
                                        m_resources.GetTexture2D(icons[s_i].srcId + "_selected"),
                                        new Vector2(icons[s_i].textureTransform.size[0], icons[s_i].textureTransform.size[1]),
                                        new Vector2(icons[s_i].textureTransform.offset[0], icons[s_i].textureTransform.offset[1]),
                                        syvelin.Unity.Gui.System.skin.eveSelectionColor,
                                        string.Empty);
                                }
                            }
                        }
                        // SetIcons always receives the models in icon order 0, 1, 2 (A, C, B).
                        // Stop selects center, Close selects left and Open selects right. Any
                        // other value also falls back to center.
                        if (item.value == EShutterValue.Stop)
                        {
                            shutterRow.SetIcons(iconModelA, iconModelC, iconModelB, EShutterState.center);
                        }
                        else if (item.value == EShutterValue.Close)
                        {
                            shutterRow.SetIcons(iconModelA, iconModelC, iconModelB, EShutterState.left);
                        }
                        else if (item.value == EShutterValue.Open)
                        {
                            shutterRow.SetIcons(iconModelA, iconModelC, iconModelB, EShutterState.right);
                        }
                        else
                        {
                            shutterRow.SetIcons(iconModelA, iconModelC, iconModelB, EShutterState.center);
                        }

                        // Background colour and style are applied after the icons and state are
                        // set. They follow the usual alternation in list style.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                shutterRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                shutterRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            shutterRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            shutterRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            shutterRow.baseItemRow.isMapStyle = true;
                            shutterRow.baseItemRow.withoutBackground = node.disableCircle;
                        }

                        if (rowList != null)
                        {
                            // The width comes from rowList, and height and depth stay as the
                            // factory set them.
                            shutterRow.item.size = new Vector3(rowList.item.size.x, shutterRow.item.size.y, shutterRow.item.size.z);
                        }
                        shutterRow.text.text = node.name;
                        shutterRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            shutterRow.isArrowSubMenuVisible = true;
                            shutterRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The shutter MV controller is built from item, m_eve, the row and this.
                        shutterMVController mvc = new shutterMVController(item, m_eve, shutterRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = shutterRow;
                    }
                    catch (Exception e)
                    {
                        // A null or non-Shutter node throws at item.icons, after the row exists,
                        // so the row is destroyed here.
                        if (shutterRow != null)
                        {
                            UnityEngine.Object.Destroy(shutterRow.item.gameObject);
                            shutterRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Shutter]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Slider rows have no icon model in this method. Only background, style flags,
                // width, caption and navigation are set up before the slider MV controller is
                // attached.
                case EType.Slider:
                    syvelinIGui3dEveRowSliderProController sliderRow = null;
                    try
                    {
                        sliderRow = msFactory.CreateSlider(node.name);
                        // The typed slider item is used only by the MV controller on the later
                        // line.
                        syvelin.Eden.SceneGraph.Slider item = node as syvelin.Eden.SceneGraph.Slider;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                sliderRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                sliderRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            sliderRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            sliderRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            sliderRow.baseItemRow.isMapStyle = true;
                            sliderRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            sliderRow.item.size = new Vector3(rowList.item.size.x, sliderRow.item.size.y, sliderRow.item.size.z);
                        }
                        sliderRow.text.text = node.name;
                        sliderRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            sliderRow.isArrowSubMenuVisible = true;
                            sliderRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The slider MV controller is the only one in this case group that
                        // receives m_resources, which it gets as its fourth argument.
                        sliderMVController mvc = new sliderMVController(item, m_eve, sliderRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = sliderRow;
                    }
                    catch (Exception e)
                    {
                        // The slider row is destroyed only when CreateSlider itself succeeded.
                        if (sliderRow != null)
                        {
                            UnityEngine.Object.Destroy(sliderRow.item.gameObject);
                            sliderRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Slider]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Switch rows get two icon models. iconModelA shows icons[0] in the first slot and
                // icons[1] in the second. iconModelB shows icons[1] alone with an empty second
                // slot.
                case EType.Switch:
                    syvelinIGui3dEveRowSwitchProController switchRow = null;
                    try
                    {
                        switchRow = msFactory.CreateSwitch(node.name);
                        syvelin.Eden.SceneGraph.Switch item = node as syvelin.Eden.SceneGraph.Switch;
                        IconModel iconModelA = new IconModel();
                        IconModel iconModelB = new IconModel();
                        // textureA, offsetA and sizeA come from icons[1], and textureB, offsetB
                        // and sizeB come from icons[0]. The Init calls below put them into the
                        // slots in the order described above.
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[1].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        // colorA defaults to white and follows icons[0] when its enableColors is
                        // true. colorB defaults to selectionColor and follows icons[1].
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModelA.Init(textureB, sizeB, offsetB, colorA, textureA,
                            sizeA, offsetA, colorB,string.Empty);
                        // The empty slot gets a null texture and a clear tint. Vector3.one and
                        // Vector3.zero convert implicitly to the Vector2 values (1, 1) and (0, 0).
                        iconModelB.Init(textureA, sizeA, offsetA, colorB,
                            null, Vector3.one, Vector3.zero, Color.clear,string.Empty);
                        switchRow.SetIcon(iconModelA, iconModelB);
                        // After the icons come the usual background alternation and map-style
                        // flags.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                switchRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                switchRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            switchRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            switchRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            switchRow.baseItemRow.isMapStyle = true;
                            switchRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            switchRow.item.size = new Vector3(rowList.item.size.x, switchRow.item.size.y, switchRow.item.size.z);
                        }
                        switchRow.text.text = node.name;
                        switchRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            switchRow.isArrowSubMenuVisible = true;
                            switchRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The switch MV controller is given the row. The two icon models were
                        // already passed to the row through SetIcon.
                        switchMVController mvc = new switchMVController(item, m_eve, switchRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = switchRow;
                    }
                    catch (Exception e)
                    {
                        // Cleanup is the same as in the other row cases: destroy the row, log the
                        // message, then insert an alternating error row.
                        if (switchRow != null)
                        {
                            UnityEngine.Object.Destroy(switchRow.item.gameObject);
                            switchRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Switch]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // RemoteScenario rows show a single icon from icons[0]. The second slot gets a
                // null texture, zero size and offset, and a fully transparent colour.
                case EType.RemoteScenario:
                    syvelinIGui3dEveRowRemoteScenarioProController remoteScenarioRow = null;
                    try
                    {
                        remoteScenarioRow = msFactory.CreateRemoteScenario(node.name);
                        RemoteScenario item = node as RemoteScenario;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        // new Color(0, 0, 0, 0) is the same value as Color.clear.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                            Vector2.zero,new Color(0,0,0,0), string.Empty);
                        remoteScenarioRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                remoteScenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                remoteScenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            remoteScenarioRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            // In map style this case takes background B, sets the flag to true and
                            // copies disableCircle, while isMapStyle is set to false in both
                            // branches.
                            remoteScenarioRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            remoteScenarioRow.baseItemRow.isMapStyle = false;
                            remoteScenarioRow.baseItemRow.withoutBackground = node.disableCircle;
                        }

                        if (rowList != null)
                        {
                            remoteScenarioRow.item.size = new Vector3(rowList.item.size.x, remoteScenarioRow.item.size.y, remoteScenarioRow.item.size.z);
                        }
                        remoteScenarioRow.text.text = node.name;
                        remoteScenarioRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            remoteScenarioRow.isArrowSubMenuVisible = true;
                            remoteScenarioRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives the class-level resourceManager, not the
                        // m_resources argument used for the textures above.
                        remoteScenarioMVController mvc = new remoteScenarioMVController(item, m_eve, remoteScenarioRow, resourceManager, this);
                        mvcListRowList.Add(mvc);
                        baseController = remoteScenarioRow;
                    }
                    catch (Exception e)
                    {
                        // Failures from a missing icon or a wrong node class land here after the
                        // row exists, so it is destroyed.
                        if (remoteScenarioRow != null)
                        {
                            UnityEngine.Object.Destroy(remoteScenarioRow.item.gameObject);
                            remoteScenarioRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [RemoteScenario]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Browser rows show one icon from icons[0] and size themselves by uiLevel rather
                // than always using rowList's width.
                case EType.Browser:
                    syvelinIGui3dEveRowBrowserProController browserRow = null;
                    try
                    {
                        browserRow = msFactory.CreateBrowser(node.name);
                        syvelin.Eden.SceneGraph.Browser item = node as syvelin.Eden.SceneGraph.Browser;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        // Only the first slot is filled. The second slot gets a null texture, zero
                        // vectors and a clear tint.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                            Vector2.zero, Color.clear, string.Empty);
                        browserRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                browserRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                browserRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            browserRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            browserRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            browserRow.baseItemRow.isMapStyle = true;
                            browserRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            // Sizing happens only when rowList exists. uiLevel above 1 takes
                            // rowList's width. uiLevel exactly 1 takes tab sizing (tabList width
                            // and depth, 1.9 times CalculateHeightRow(0f)) and removes the
                            // background. Levels 0 and below keep the factory size.
                            if (node.uiLevel > 1)
                            {
                                browserRow.item.size = new Vector3(rowList.item.size.x, browserRow.item.size.y, browserRow.item.size.z);
                            }
                            else if (node.uiLevel == 1)
                            {
                                browserRow.item.size = new Vector3(tabList.item.size.x,
                                msUtility.CalculateHeightRow(0f) * 1.9f, tabList.item.size.z);
                                // At level 1, withoutBackground is forced to true after the style
                                // branch, overriding the disableCircle value it may have copied.
                                browserRow.baseItemRow.withoutBackground = true;
                            }
                        }
                        browserRow.text.text = node.name;
                        browserRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            browserRow.isArrowSubMenuVisible = true;
                            browserRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The browser MV controller is built from item, m_eve, the row and this.
                        browserMVController mvc = new browserMVController(item, m_eve, browserRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = browserRow;
                    }
                    catch (Exception e)
                    {
                        // A level-1 browser that throws while reading tabList is cleaned up here
                        // like any other failure.
                        if (browserRow != null)
                        {
                            UnityEngine.Object.Destroy(browserRow.item.gameObject);
                            browserRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Browser]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Web nodes reuse the browser row from CreateBrowser. They differ from Browser
                // only in their scene-graph class and in the MV controller they attach.
                case EType.Web:
                    syvelinIGui3dEveRowBrowserProController webRow = null;
                    try
                    {
                        // The factory result has the browser row type, so a Web row has the same
                        // set of members and layout options as a Browser row.
                        webRow = msFactory.CreateBrowser(node.name);
                        syvelin.Eden.SceneGraph.Web item = node as syvelin.Eden.SceneGraph.Web;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        // The single-icon model matches the Browser case: the icons[0] texture,
                        // size, offset and tint, with an empty second slot.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                            Vector2.zero, Color.clear, string.Empty);
                        webRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                webRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                webRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            webRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            webRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            webRow.baseItemRow.isMapStyle = true;
                            webRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            // The uiLevel rule is the same as for Browser: above 1 uses rowList's
                            // width, exactly 1 uses tab sizing without a background, and lower
                            // levels keep the factory size.
                            if (node.uiLevel > 1)
                            {
                                webRow.item.size = new Vector3(rowList.item.size.x, webRow.item.size.y, webRow.item.size.z);
                            }
                            else if (node.uiLevel == 1)
                            {
                                webRow.item.size = new Vector3(tabList.item.size.x,
                                msUtility.CalculateHeightRow(0f) * 1.9f, tabList.item.size.z);
                                webRow.baseItemRow.withoutBackground = true;
                            }
                        }
                        webRow.text.text = node.name;
                        webRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            webRow.isArrowSubMenuVisible = true;
                            webRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // webMVController gets a literal false as its last argument, after this.
                        webMVController mvc = new webMVController(item, m_eve, webRow, this, false);
                        mvcListRowList.Add(mvc);
                        baseController = webRow;
                    }
                    catch (Exception e)
                    {
                        // The web row is destroyed on any failure that occurs after the factory
                        // returned.
                        if (webRow != null)
                        {
                            UnityEngine.Object.Destroy(webRow.item.gameObject);
                            webRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Web]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Thermostat nodes build three icon models from icons 0, 1 and 3 before any row
                // exists, then create a tuner row with the node's range.
                case EType.Thermostat:
                    syvelinIGui3dEveRowTunerProController thermostatRow = null;
                    try
                    {
                        // The node is converted to Thermostat here, but the icon reads below go
                        // through the base node's icons, so they succeed even when the conversion
                        // yields null, and the failure first appears at item.min.
                        Thermostat item = node as Thermostat;
                        IconModel iconModelA = new IconModel();
                        // icons[3] is read further down, so a node needs at least four icons. With
                        // fewer, the exception is thrown before the tuner row exists, and the
                        // catch has nothing to destroy.
                        Texture2D textureA = m_resources.GetTexture2D(node.icons[0].srcId);
                        Vector2 offsetA = new Vector2(node.icons[0].textureTransform.offset[0], node.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(node.icons[0].textureTransform.size[0], node.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // The tints of the first model are taken from icons[0]'s colour, but they
                        // are applied only when icons[1] has enableColors set. When they are
                        // applied, both tints become that colour.
                        if (node.icons[1].enableColors)
                        {
                            colorA = new Color32(node.icons[0].color.r, node.icons[0].color.g, node.icons[0].color.b, node.icons[0].color.a);
                            colorB = new Color32(node.icons[0].color.r, node.icons[0].color.g, node.icons[0].color.b, node.icons[0].color.a);
                        }
                        // Each of the three models fills only its first slot. The second slot gets
                        // a null texture and zero vectors but keeps colorB as its tint.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector3.zero,
                            Vector3.zero, colorB,string.Empty);

                        IconModel iconModelB = new IconModel();
                        Texture2D textureB = m_resources.GetTexture2D(node.icons[1].srcId);
                        Vector2 offsetB = new Vector2(node.icons[1].textureTransform.offset[0], node.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(node.icons[1].textureTransform.size[0], node.icons[1].textureTransform.size[1]);
                        colorA = Color.white;
                        colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (node.icons[1].enableColors)
                        {
                            colorA = new Color32(node.icons[1].color.r, node.icons[1].color.g, node.icons[1].color.b, node.icons[1].color.a);
                        }
                        iconModelB.Init(textureB, sizeB, offsetB, colorA, null, Vector3.zero,
                            Vector3.zero, colorB, string.Empty);

                        // The third model comes from icons[3], and icons[2] is never read by this
                        // case.
                        IconModel iconModelC = new IconModel();
                        Texture2D textureC = m_resources.GetTexture2D(node.icons[3].srcId);
                        Vector2 offsetC = new Vector2(node.icons[3].textureTransform.offset[0], node.icons[3].textureTransform.offset[1]);
                        Vector2 sizeC = new Vector2(node.icons[3].textureTransform.size[0], node.icons[3].textureTransform.size[1]);
                        colorA = Color.white;
                        colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (node.icons[3].enableColors)
                        {
                            colorA = new Color32(node.icons[3].color.r, node.icons[3].color.g, node.icons[3].color.b, node.icons[3].color.a);
                        }
                        iconModelC.Init(textureC, sizeC, offsetC, colorA, null, Vector3.zero,
                            Vector3.zero, colorB, string.Empty);
                        // The tuner is created only after all three models exist. It receives the
                        // node's min, max and step values, followed by a literal 1 and the unit
                        // string '°C'.
                        thermostatRow = msFactory.CreateTuner(node.name, item.min, item.max, item.step, 1, "°C");
                        // Background alternation and map-style flags are applied to the tuner row
                        // as for the other rows.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                thermostatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                thermostatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            thermostatRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            thermostatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            thermostatRow.baseItemRow.isMapStyle = true;
                            thermostatRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            thermostatRow.item.size = new Vector3(rowList.item.size.x, thermostatRow.item.size.y, thermostatRow.item.size.z);
                        }
                        thermostatRow.text.text = node.name;
                        thermostatRow.text.Update();

                        // setIcons gets the models from icons 0, 3 and 1, in that order.
                        thermostatRow.setIcons(iconModelA, iconModelC, iconModelB);

                        if (node.children.Count > 0)
                        {
                            thermostatRow.isArrowSubMenuVisible = true;
                            thermostatRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives the Thermostat-typed item, m_eve, the tuner
                        // row and this.
                        thermostatMVController mvc = new thermostatMVController(item, m_eve, thermostatRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = thermostatRow;
                    }
                    catch (Exception e)
                    {
                        // thermostatRow stays null if the icon reads fail, because the row is
                        // created after them. Only failures after CreateTuner lead to a destroy
                        // here.
                        if (thermostatRow != null)
                        {
                            UnityEngine.Object.Destroy(thermostatRow.item.gameObject);
                            thermostatRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Thermostat]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Tuner nodes build the same three models from icons 0, 1 and 3 as Thermostat, but
                // the row is created first and without any range arguments.
                case EType.Tuner:
                    syvelinIGui3dEveRowTunerProController tunerRow = null;
                    try
                    {
                        Tuner item = node as Tuner;
                        // Because the row is created before the icons are read, a missing icon
                        // still leaves a row for the catch to destroy.
                        tunerRow = msFactory.CreateTuner(node.name);
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(node.icons[0].srcId);
                        Vector2 offsetA = new Vector2(node.icons[0].textureTransform.offset[0], node.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(node.icons[0].textureTransform.size[0], node.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // The first model's tints come from icons[0] and are gated by icons[1]'s
                        // enableColors flag. When set, both tints take icons[0]'s colour.
                        if (node.icons[1].enableColors)
                        {
                            colorA = new Color32(node.icons[0].color.r, node.icons[0].color.g, node.icons[0].color.b, node.icons[0].color.a);
                            colorB = new Color32(node.icons[0].color.r, node.icons[0].color.g, node.icons[0].color.b, node.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector3.zero,
                            Vector3.zero, colorB,string.Empty);
                        IconModel iconModelB = new IconModel();
                        Texture2D textureB = m_resources.GetTexture2D(node.icons[1].srcId);
                        Vector2 offsetB = new Vector2(node.icons[1].textureTransform.offset[0], node.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(node.icons[1].textureTransform.size[0], node.icons[1].textureTransform.size[1]);
                        colorA = Color.white;
                        colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // The second model's tint comes from icons[1]'s colour but is gated by
                        // icons[0]'s enableColors flag. colorB stays selectionColor.
                        if (node.icons[0].enableColors)
                        {
                            colorA = new Color32(node.icons[1].color.r, node.icons[1].color.g, node.icons[1].color.b, node.icons[1].color.a);
                        }
                        iconModelB.Init(textureB, sizeB, offsetB, colorA, null, Vector3.zero,
                            Vector3.zero, colorB,string.Empty);
                        IconModel iconModelC = new IconModel();
                        Texture2D textureC = m_resources.GetTexture2D(node.icons[3].srcId);
                        Vector2 offsetC = new Vector2(node.icons[3].textureTransform.offset[0], node.icons[3].textureTransform.offset[1]);
                        Vector2 sizeC = new Vector2(node.icons[3].textureTransform.size[0], node.icons[3].textureTransform.size[1]);
                        colorA = Color.white;
                        colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (node.icons[3].enableColors)
                        {
                            colorA = new Color32(node.icons[3].color.r, node.icons[3].color.g, node.icons[3].color.b, node.icons[3].color.a);
                        }
                        iconModelC.Init(textureC, sizeC, offsetC, colorA, null, Vector3.zero,
                            Vector3.zero, colorB, string.Empty);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                tunerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                tunerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            tunerRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            tunerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            tunerRow.baseItemRow.isMapStyle = true;
                            tunerRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            tunerRow.item.size = new Vector3(rowList.item.size.x, tunerRow.item.size.y, tunerRow.item.size.z);
                        }
                        tunerRow.text.text = node.name;
                        tunerRow.text.Update();

                        // setIcons is called after the caption has been updated. The order of
                        // models is again icons 0, 3, 1.
                        tunerRow.setIcons(iconModelA, iconModelC, iconModelB);

                        if (node.children.Count > 0)
                        {
                            tunerRow.isArrowSubMenuVisible = true;
                            tunerRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The tuner MV controller is built from the Tuner-typed item, m_eve, the
                        // row and this.
                        tunerMVController mvc = new tunerMVController(item, m_eve, tunerRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = tunerRow;
                    }
                    catch (Exception e)
                    {
                        // The tuner row exists from the first line of the try, so any later
                        // failure destroys it.
                        if (tunerRow != null)
                        {
                            UnityEngine.Object.Destroy(tunerRow.item.gameObject);
                            tunerRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Tuner]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // TimedThermostat rows get a two-slot icon from icons[0] and icons[1]. The same
                // model is then handed to the row and to the MV controller.
                case EType.TimedThermostat:
                    syvelinIGui3dEveRowChronothermostatProController chronoRow = null;
                    try
                    {
                        chronoRow = msFactory.CreateChronotermostatRow(node.name);
                        TimedThermostat item = node as TimedThermostat;
                        // The caption is set from item.name right after the row is created. A null
                        // typed item therefore throws here, before any icon is read.
                        chronoRow.text.text = item.name;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        // The model pairs icons[0] (white unless enableColors) with icons[1]
                        // (selectionColor unless enableColors).
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);
                        chronoRow.SetIcon(iconModelA);
                        // This case applies no rowList width, so the row keeps the factory size.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                chronoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                chronoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            chronoRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            chronoRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            chronoRow.baseItemRow.isMapStyle = true;
                            chronoRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (node.children.Count > 0)
                        {
                            chronoRow.isArrowSubMenuVisible = true;
                            chronoRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives m_resources, the class-level tmpIcon, the
                        // same iconModelA set on the row, a literal false and this controller, in
                        // that order.
                        chronothermostatMVController mvc = new chronothermostatMVController(item, m_eve, chronoRow, m_resources, tmpIcon, iconModelA, false, this);
                        mvcListRowList.Add(mvc);
                        baseController = chronoRow;
                    }
                    catch (Exception e)
                    {
                        // Destroying the row leaves tmpIcon and the icon model as they are.
                        if (chronoRow != null)
                        {
                            UnityEngine.Object.Destroy(chronoRow.item.gameObject);
                            chronoRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [TimedThermostat]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // RGBLight rows get the two-slot icon from icons[0] and icons[1] with the usual
                // default tints, then an rgbLight MV controller.
                case EType.RGBLight:
                    syvelinIGui3dEveRowRGBProController rgbRow = null;
                    try
                    {
                        // The row is created before the icon reads, so a missing second icon still
                        // leaves a row for the catch to destroy.
                        rgbRow = msFactory.CreateRGBRow(node.name);
                        RGBLight item = node as RGBLight;

                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);
                        // The single model is passed to SetIcon. The MV controller below does not
                        // receive it.
                        rgbRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                rgbRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                rgbRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            rgbRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            rgbRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            rgbRow.baseItemRow.isMapStyle = true;
                            rgbRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // The width follows rowList when present.
                        if (rowList != null)
                        {
                            rgbRow.item.size = new Vector3(rowList.item.size.x, rgbRow.item.size.y, rgbRow.item.size.z);
                        }
                        if (node.children.Count > 0)
                        {
                            rgbRow.isArrowSubMenuVisible = true;
                            rgbRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller gets m_resources, tmpIcon, a literal false and this,
                        // alongside the item, m_eve and the row.
                        rgbLightMVController mvc = new rgbLightMVController(item, m_eve, rgbRow, m_resources, tmpIcon, false, this);
                        mvcListRowList.Add(mvc);
                        baseController = rgbRow;
                    }
                    catch (Exception e)
                    {
                        // Cleanup is as in the other row cases: destroy, log, alternating error
                        // row.
                        if (rgbRow != null)
                        {
                            UnityEngine.Object.Destroy(rgbRow.item.gameObject);
                            rgbRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [RGBLight]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // RemoteControl rows apply background and style first, then a one-texture icon
                // model whose two slots both come from icons[0].
                case EType.RemoteControl:
                    syvelinIGui3dEveRowRemoteControlProController remoteControlRow = null;
                    try
                    {
                        // The typed item is taken before the row is built. A failing factory call
                        // therefore leaves remoteControlRow null, and nothing is destroyed.
                        RemoteControl item = node as RemoteControl;
                        remoteControlRow = msFactory.CreateRemoteControlRow(node.name);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                remoteControlRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                remoteControlRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            remoteControlRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            remoteControlRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            remoteControlRow.baseItemRow.isMapStyle = true;
                            remoteControlRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // With enableColors true, both slot tints become the icon colour.
                        // Otherwise they are white and selectionColor.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        remoteControlRow.SetIcon(iconModelA);
                        if (node.children.Count > 0)
                        {
                            remoteControlRow.isArrowSubMenuVisible = true;
                            remoteControlRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        baseController = remoteControlRow;
                        // Creating a RemoteControl row clears the class-level popup field. The
                        // ListView, Clima, CheckIn and BarGraph cases do the same, so the last of
                        // those built leaves popup null.
                        popup = null;
                        // The caption is assigned after navigation is set up, without a following
                        // text.Update call. This case applies no rowList width.
                        remoteControlRow.text.text = item.name;
                        // The MV controller receives m_resources and tmpIcon in addition to item,
                        // m_eve, the row and this.
                        remoteControlMVController mvc = new remoteControlMVController(item, m_eve, remoteControlRow, m_resources, tmpIcon, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        if (remoteControlRow != null)
                        {
                            UnityEngine.Object.Destroy(remoteControlRow.item.gameObject);
                            remoteControlRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [RemoteControl]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Charts in the Classic view mode become a row with an icon. Any other view mode
                // builds a chart widget that has only an optional date-picker button.
                case EType.Chart:
                    if (node.viewMode == EComponentGuiViewMode.Classic)
                    {
                        syvelinIGui3dEveRowChartProController chartRow = null;
                        try
                        {
                            chartRow = msFactory.CreateChartRow(node.name);
                            syvelin.Eden.SceneGraph.Chart item = node as syvelin.Eden.SceneGraph.Chart;
                            IconModel iconModelA = new IconModel();
                            Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                            Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                            Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                            Color32 colorA = Color.white;
                            if (item.icons[0].enableColors)
                            {
                                colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            }
                            // The classic chart row uses only the first icon slot. The second slot
                            // gets a null texture, zero size and offset, and a clear tint.
                            iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                                Vector2.zero, Color.clear, string.Empty);

                            chartRow.SetIcon(iconModelA);
                            // Background alternation and map-style flags are applied only in the
                            // classic branch. The chart widget branch below does not touch
                            // rowBkgColorA.
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    chartRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    chartRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                chartRow.baseItemRow.isMapStyle = false;
                            }
                            else
                            {
                                chartRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                chartRow.baseItemRow.isMapStyle = true;
                                chartRow.baseItemRow.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                chartRow.item.size = new Vector3(rowList.item.size.x, chartRow.item.size.y, chartRow.item.size.z);
                            }
                            chartRow.text.text = node.name;
                            chartRow.text.Update();
                            if (node.children.Count > 0)
                            {
                                // In this case the arrow is switched on through baseItemRow rather
                                // than through the row's own isArrowSubMenuVisible.
                                chartRow.baseItemRow.isArrowSubMenuVisible = true;
                                chartRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // In the classic branch the row fills the MV controller's third
                            // argument and the chart widget slot is null. The widget branch below
                            // passes the reverse.
                            chartMVController mvc = new chartMVController(item, m_eve, chartRow, m_resources, null, this);
                            mvcListRowList.Add(mvc);
                            baseController = chartRow;

                        }
                        catch (Exception e)
                        {
                            // A classic chart row is destroyed only if CreateChartRow succeeded.
                            if (chartRow != null)
                            {
                                UnityEngine.Object.Destroy(chartRow.item.gameObject);
                                chartRow = null;
                            }
                            syvelin.Console.WriteLine("exception on CreateGfxComponent [Chart]: " + e.Message);
                            baseController = msFactory.CreateErrorRow();
                            if (rowBkgColorA)
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                        }
                    }
                    else
                    {
                        syvelinIGui3dEveChartProController chartMap = null;
                        try
                        {
                            // The chart widget is created without the node name, and no caption,
                            // width or click handler is set on it.
                            chartMap = msFactory.CreateChart();
                            syvelin.Eden.SceneGraph.Chart item = node as syvelin.Eden.SceneGraph.Chart;
                            // The date-picker button is configured only when the chart has a
                            // dateSelector. It uses that selector's first icon: its texture, RGBA
                            // colour, size and offset, each built as a Vector3 with z = 0, and its
                            // pixelSize as a Vector2.
                            if (item.dateSelector != null)
                            {
                                // This colour is applied whether or not the icon's enableColors
                                // flag is set.
                                chartMap.SetDatePickerButton(m_resources.GetTexture2D(item.dateSelector.icons[0].srcId),
                                    new Color32(item.dateSelector.icons[0].color.r, item.dateSelector.icons[0].color.g, item.dateSelector.icons[0].color.b, item.dateSelector.icons[0].color.a),
                                    new Vector3(item.dateSelector.icons[0].textureTransform.size[0], item.dateSelector.icons[0].textureTransform.size[1]),
                                    new Vector3(item.dateSelector.icons[0].textureTransform.offset[0], item.dateSelector.icons[0].textureTransform.offset[1]),
                                    new Vector2(item.dateSelector.icons[0].textureTransform.pixelSize.x, item.dateSelector.icons[0].textureTransform.pixelSize.y)
                                    );
                            }
                            // chartMap is both the MV controller's view argument and the
                            // controller returned to the caller.
                            chartMVController mvc = new chartMVController(item, m_eve, null, m_resources, chartMap, this);
                            mvcListRowList.Add(mvc);
                            baseController = chartMap;
                        }
                        catch (Exception e)
                        {
                            // Both chart branches log under the same 'Chart' tag, so the log line
                            // alone does not tell which branch failed.
                            if (chartMap != null)
                            {
                                UnityEngine.Object.Destroy(chartMap.item.gameObject);
                                chartMap = null;
                            }
                            syvelin.Console.WriteLine("exception on CreateGfxComponent [Chart]: " + e.Message);
                            baseController = msFactory.CreateErrorRow();
                            if (rowBkgColorA)
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                        }
                    }
                    break;
                // WeekTimerCalendar rows show a single icon from icons[0] and set their width and
                // caption only in list style.
                case EType.WeekTimerCalendar:
                    syvelinIGui3dEveRowWeekTimerCalendarProController weekCalendarRow = null;
                    try
                    {
                        weekCalendarRow = msFactory.CreateWeekTimerCalendarRow(node.name);
                        WeekTimerCalendar item = node as WeekTimerCalendar;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        // Only the first slot is filled, and the second slot is left empty with a
                        // clear tint.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                            Vector2.zero, Color.clear, string.Empty);
                        weekCalendarRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                weekCalendarRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                weekCalendarRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            weekCalendarRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            weekCalendarRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            weekCalendarRow.baseItemRow.isMapStyle = true;
                            weekCalendarRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // In list style the row adopts rowList's width and shows the node name. In
                        // map style the row keeps its factory size and gets no caption here.
                        // rowList is read without a null check in this case, so a missing rowList
                        // throws into the catch.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            weekCalendarRow.item.size = new Vector3(rowList.item.size.x, weekCalendarRow.item.size.y, weekCalendarRow.item.size.z);
                            weekCalendarRow.text.text = node.name;
                            weekCalendarRow.text.Update();
                        }
                        // For nodes with children the click handler is added, but this case does
                        // not switch on the submenu arrow.
                        if (node.children.Count > 0)
                        {
                            weekCalendarRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives m_resources besides the item, m_eve, the row
                        // and this.
                        weekTimerCalendarMVController mvc = new weekTimerCalendarMVController(item, m_eve, weekCalendarRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = weekCalendarRow;
                    }
                    catch (Exception e)
                    {
                        // Cleanup runs as for the other row cases.
                        if (weekCalendarRow != null)
                        {
                            UnityEngine.Object.Destroy(weekCalendarRow.item.gameObject);
                            weekCalendarRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [WeekTimerCalendar]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // IPCamera nodes get a camera view with no background alternation, icon, width,
                // caption or click handler. Everything past creation is left to
                // ipCameraMVController.
                case EType.IPCamera:
                    syvelinIGui3dEveIPCameraProController ipCameraRow = null;
                    try
                    {
                        IPCamera item = node as IPCamera;
                        // The camera view is created after the item conversion, and the MV
                        // controller gets m_resources.
                        ipCameraRow = msFactory.CreateIPCamera(node.name);
                        ipCameraMVController mvc = new ipCameraMVController(item, m_eve, ipCameraRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = ipCameraRow;
                    }
                    catch (Exception e)
                    {
                        // A failure in the MV controller constructor destroys the camera view
                        // created on the line before it.
                        if (ipCameraRow != null)
                        {
                            UnityEngine.Object.Destroy(ipCameraRow.item.gameObject);
                            ipCameraRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [IPCamera]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // TabBar nodes become icons. This case has no try of its own, so an exception here
                // skips the error row and reaches the outer handler with baseController still
                // null.
                case EType.TabBar:
                    {
                        syvelinIGui3dEveIconProController tabBarIcon = null;

                        var tabBar = node as syvelin.Eden.SceneGraph.TabBar;
                        // Only icons[0] is used. Its texture is the normal state, srcId with
                        // '_selected' appended is the selected state, and both share size, offset
                        // and tint.
                        syvelin.Eden.SceneGraph.Icon item1 = tabBar.icons[0];
                        Texture2D icon1 = m_resources.GetTexture2D(item1.srcId);
                        Texture2D icon_selected1 = m_resources.GetTexture2D(item1.srcId + "_selected");
                        Color32 color_i1;
                        if (item1.enableColors)
                            color_i1 = new Color32(item1.color.r, item1.color.g, item1.color.b, item1.color.a);
                        else
                            color_i1 = Color.white;

                        // In map style the icon gets the current iconIDTabList value as its id and
                        // the counter is advanced. In list style the id is -1 and the counter
                        // stays unchanged. For example, two map-style tabs built from a counter of
                        // 0 get ids 0 and 1 and leave it at 2.
                        tabBarIcon = msFactory.CreateIcon(node.name, icon1,
                           new Vector2(item1.textureTransform.size[0],
                               item1.textureTransform.size[1]),
                           new Vector2(item1.textureTransform.offset[0],
                               item1.textureTransform.offset[1]),
                           color_i1,
                           icon_selected1,
                           new Vector2(item1.textureTransform.size[0],
                               item1.textureTransform.size[1]),
                           new Vector2(item1.textureTransform.offset[0],
                               item1.textureTransform.offset[1]),
                               color_i1,
                               node.scene.isGuiMapStyle ? iconIDTabList : -1);
                        if (node.scene.isGuiMapStyle == true)
                        {
                            iconIDTabList++;
                            tabBarIcon.isTabBarMapIcon = true;
                        }
                        tabBarIcon.text.text = tabBar.name;
                        // The caption colour matches the icon tint: white unless the icon's
                        // enableColors is set.
                        tabBarIcon.text.color = color_i1;
                        tabBarIcon.text.Update();
                        // When tabList exists, the tab takes its width and depth and a height of
                        // 1.9 times CalculateHeightRow(0f).
                        if (tabList != null)
                        {
                            tabBarIcon.item.size = new Vector3(tabList.item.size.x,
                                    msUtility.CalculateHeightRow(0f) * 1.9f, tabList.item.size.z);
                        }

                        // A list-style tab with no children is made unselectable. Map-style tabs
                        // stay selectable even when they have no children.
                        if (node.children.Count <= 0 && node.scene.isGuiMapStyle == false)
                        {
                            tabBarIcon.isSelectable = false;
                        }
                        // Clicking navigates directly to the captured node, without resetting the
                        // timer or clearing a popup.
                        tabBarIcon.item.selectionCallbacks.onClickedCallback += (eventData) =>
                        {
                            GoToSceneNodeInternal(node);
                        };
                        // Tab controllers go to mvcListRowList, and baseController is set only
                        // after that, so any failure before this point returns null through the
                        // outer handler.
                        tabBarMVController mvc2 = new tabBarMVController(tabBar, m_eve, tabBarIcon, this);
                        mvcListRowList.Add(mvc2);
                        baseController = tabBarIcon;
                    }
                    break;
                // MainBar nodes become icons numbered from iconIDMainList. Like TabBar, this case
                // has no inner catch.
                case EType.MainBar:
                    {
                        syvelinIGui3dEveIconProController mainBarIcon = null;

                        var mainBar = node as syvelin.Eden.SceneGraph.MainBar;
                        // The icon uses icons[0], with a '_selected' variant of its srcId for the
                        // selected texture and one shared size, offset and tint.
                        syvelin.Eden.SceneGraph.Icon item = mainBar.icons[0];
                        Texture2D icon = m_resources.GetTexture2D(item.srcId);
                        Texture2D icon_selected = m_resources.GetTexture2D(item.srcId + "_selected");

                        Color32 color_i;
                        if (item.enableColors)
                            color_i = new Color32(item.color.r, item.color.g, item.color.b, item.color.a);
                        else
                            color_i = Color.white;

                        // Every main-bar icon takes the current iconIDMainList value and then
                        // increments it. Level-0 Scenario icons draw from the same counter.
                        mainBarIcon = msFactory.CreateIcon(node.name, icon,
                           new Vector2(item.textureTransform.size[0],
                               item.textureTransform.size[1]),
                           new Vector2(item.textureTransform.offset[0],
                               item.textureTransform.offset[1]),
                           color_i,
                           icon_selected,
                           new Vector2(item.textureTransform.size[0],
                               item.textureTransform.size[1]),
                           new Vector2(item.textureTransform.offset[0],
                               item.textureTransform.offset[1]),
                               color_i, iconIDMainList);
                        iconIDMainList++;
                        mainBarIcon.text.text = mainBar.name;
                        // The caption colour follows the icon tint, as for tabs.
                        mainBarIcon.text.color = color_i;
                        mainBarIcon.text.Update();
                        // This is the one case that checks node.scene for null. Without a scene,
                        // the icon keeps its default selectability and map-icon flag.
                        if (node.scene != null)
                        {
                            // A childless icon in a list-style scene is made unselectable. In a
                            // map-style scene it is marked as a main-bar map icon instead.
                            if (node.children.Count <= 0 && node.scene.isGuiMapStyle == false)
                            {
                                mainBarIcon.isSelectable = false;
                            }
                            if (node.scene.isGuiMapStyle == true)
                            {
                                mainBarIcon.isMainBarMapIcon = true;
                            }
                        }
                        // The click handler calls Reset on the CYMEBEXScreenDelayTimer singleton
                        // before navigating, but unlike the row handlers it does not clear the
                        // last popup.
                        mainBarIcon.item.selectionCallbacks.onClickedCallback += (eventData) =>
                        {
                            CYMEBEXScreenDelayTimer.Instance().Reset();
                            GoToSceneNodeInternal(node);
                        };
                        // baseController is set before the MV controller is built. A failure in
                        // the mainBarMVController constructor therefore returns the icon, logged
                        // by the outer handler, without a controller registered in mvcListMainBar.
                        baseController = mainBarIcon;
                        mainBarMVController mvc2 = new mainBarMVController(mainBar, m_eve, mainBarIcon, this);
                        mvcListMainBar.Add(mvc2);
                    }
                    break;
                // Image nodes become an image view with a transparent item mesh and a white image
                // tint. The MV controller does the rest.
                case EType.Image:
                    syvelinIGui3dEveImageProController imageItemRow = null;
                    try
                    {
                        imageItemRow = msFactory.CreateImage();
                        // The mesh colour is set to clear, so the item's background draws fully
                        // transparent, while imageColor white leaves the image itself untinted.
                        imageItemRow.item.mesh.color = Color.clear;
                        imageItemRow.imageColor = Color.white;
                        syvelin.Eden.SceneGraph.Image item = node as syvelin.Eden.SceneGraph.Image;
                        // The view object is named after the node. A null typed item throws here
                        // and is caught below.
                        imageItemRow.item.name = item.name;
                        // The image MV controller receives the class-level resourceManager.
                        imageMVController mvc = new imageMVController(item, m_eve, imageItemRow, resourceManager, this);
                        mvcListRowList.Add(mvc);
                        baseController = imageItemRow;
                    }
                    catch (Exception e)
                    {
                        // The image view is destroyed on any failure after CreateImage has
                        // returned.
                        if (imageItemRow != null)
                        {
                            UnityEngine.Object.Destroy(imageItemRow.item.gameObject);
                            imageItemRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Image]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Labels are plain text. They take no part in the background alternation, get no
                // width or click handler, and register no MV controller.
                case EType.Label:
                    syvelinIGui3dEveLabelProController labelProController = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.Label item = node as syvelin.Eden.SceneGraph.Label;
                        labelProController = msFactory.CreateLabel(item.name);
                        labelProController.text.text = item.name;
                        // textScaleFactor comes from the node's scaleFactor, and the colour from
                        // its GetColor result, copied byte for byte into a Color32.
                        labelProController.textScaleFactor = item.scaleFactor;
                        ColorByte color32 = item.GetColor();
                        labelProController.text.color = new Color32(color32.r, color32.g, color32.b, color32.a);
                        labelProController.text.Update();
                        // boldText chooses between the Bold and Normal font styles, so the style
                        // is set explicitly in both cases.
                        if (item.boldText == true)
                        {
                            labelProController.text.fontStyle = UnityEngine.FontStyle.Bold;
                        }
                        else
                        {
                            labelProController.text.fontStyle = UnityEngine.FontStyle.Normal;
                        }
                        // The label is returned after a final Update on the label controller
                        // itself, which follows the text Update above.
                        baseController = labelProController;
                        labelProController.Update();
                    }
                    catch (Exception e)
                    {
                        // A failing label is replaced by an alternating error row. That error row
                        // flips rowBkgColorA, even though a successful label never would.
                        if (labelProController != null)
                        {
                            UnityEngine.Object.Destroy(labelProController.item.gameObject);
                            labelProController = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Label]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // GoTo nodes become icons flagged as scenario icons, with id -1, so no icon
                // counter moves.
                case EType.GoTo:
                    syvelinIGui3dEveIconProController goToIcon = null;
                    try
                    {
                        GoTo goToItem = node as syvelin.Eden.SceneGraph.GoTo;
                        // icons[0] supplies the normal texture, the '_selected' texture, the
                        // shared size and offset, and the tint: white unless enableColors is set.
                        syvelin.Eden.SceneGraph.Icon item1 = goToItem.icons[0];
                        Texture2D icon1 = m_resources.GetTexture2D(item1.srcId);
                        Texture2D icon_selected1 = m_resources.GetTexture2D(item1.srcId + "_selected");
                        Color32 color_i1;
                        if (item1.enableColors)
                            color_i1 = new Color32(item1.color.r, item1.color.g, item1.color.b, item1.color.a);
                        else
                            color_i1 = Color.white;
                        goToIcon = msFactory.CreateIcon(node.name, icon1,
                           new Vector2(item1.textureTransform.size[0],
                               item1.textureTransform.size[1]),
                           new Vector2(item1.textureTransform.offset[0],
                               item1.textureTransform.offset[1]),
                           color_i1,
                           icon_selected1,
                           new Vector2(item1.textureTransform.size[0],
                               item1.textureTransform.size[1]),
                           new Vector2(item1.textureTransform.offset[0],
                               item1.textureTransform.offset[1]),
                           color_i1, -1);
                        // disableCircle decides whether the icon draws without its background,
                        // using the controller's own spelling of the property.
                        goToIcon.withoutBackgroud = node.disableCircle;
                        goToIcon.isScenario = true;
                        goToIcon.text.text = goToItem.name;
                        goToIcon.text.Update();
                        // A GoTo with no children becomes unselectable, while the click handler is
                        // still attached.
                        if (node.children.Count <= 0)
                        {
                            goToIcon.isSelectable = false;
                        }
                        // The handler navigates to the captured GoTo node, without timer reset or
                        // popup clearing.
                        goToIcon.item.selectionCallbacks.onClickedCallback += (eventData) =>
                        {
                            GoToSceneNodeInternal(node);
                        };
                        // baseController is set before the goTo MV controller is built, and the
                        // catch replaces it on any failure.
                        baseController = goToIcon;
                        goToMVController mvc = new goToMVController(goToItem, m_eve, goToIcon, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // The icon is destroyed through its item's GameObject, like the rows.
                        if (goToIcon != null)
                        {
                            UnityEngine.Object.Destroy(goToIcon.item.gameObject);
                            goToIcon = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [GoTo]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // ListView nodes become a list-view row with a one-texture icon, style flags and
                // navigation. The caption is set at the end, without a text.Update call.
                case EType.ListView:
                    syvelinIGui3dEveListViewProController dynamicListRow = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.ListView item = node as syvelin.Eden.SceneGraph.ListView;
                        dynamicListRow = msFactory.CreateRowListView(node.name);
                        // isMapStyle is first copied from the scene and then set again to the same
                        // value in the style branch below.
                        dynamicListRow.baseItemRow.isMapStyle = item.scene.isGuiMapStyle;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        // Both slots use icons[0]. With enableColors true both tints are the icon
                        // colour, otherwise white and selectionColor.
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        dynamicListRow.SetIcon(iconModelA);
                        // Background alternation and map-style flags are applied as in the other
                        // row cases. This case applies no rowList width.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                dynamicListRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                dynamicListRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            dynamicListRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            dynamicListRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            dynamicListRow.baseItemRow.isMapStyle = true;
                            dynamicListRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (node.children.Count > 0)
                        {
                            dynamicListRow.isArrowSubMenuVisible = true;
                            dynamicListRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        baseController = dynamicListRow;
                        // Like RemoteControl, building a ListView row clears the class-level popup
                        // field.
                        popup = null;
                        dynamicListRow.text.text = item.name;
                        // The MV controller receives m_resources and tmpIcon.
                        listViewMVController mvc = new listViewMVController(item, m_eve, dynamicListRow, m_resources, tmpIcon, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after it was created.
                        if (dynamicListRow != null)
                        {
                            UnityEngine.Object.Destroy(dynamicListRow.item.gameObject);
                            dynamicListRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [ListView]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // DatePicker rows mirror WeekTimerCalendar: a single icon from icons[0], and width
                // and caption only in list style.
                case EType.DatePicker:
                    syvelinIGui3dEveRowDatePickerProController datePickerRow = null;
                    try
                    {
                        datePickerRow = msFactory.CreateDatePickerRow(node.name);
                        DatePicker item = node as DatePicker;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        // The second slot is left empty with a clear tint.
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector2.zero,
                            Vector2.zero, Color.clear, string.Empty);

                        datePickerRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                datePickerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                datePickerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            datePickerRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            datePickerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            datePickerRow.baseItemRow.isMapStyle = true;
                            datePickerRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // In list style the row adopts rowList's width and shows the node name. In
                        // map style neither is set here. rowList is dereferenced without a null
                        // check.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            datePickerRow.item.size = new Vector3(rowList.item.size.x, datePickerRow.item.size.y, datePickerRow.item.size.z);
                            datePickerRow.text.text = node.name;
                            datePickerRow.text.Update();
                        }
                        // Navigation is attached for nodes with children, but this case does not
                        // switch on the arrow.
                        if (node.children.Count > 0)
                        {
                            datePickerRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The date-picker MV controller receives item, m_eve, the row and this.
                        datePickerMVController mvc = new datePickerMVController(item, m_eve, datePickerRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = datePickerRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed after any failure that follows its creation.
                        if (datePickerRow != null)
                        {
                            UnityEngine.Object.Destroy(datePickerRow.item.gameObject);
                            datePickerRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [DatePicker]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Clima rows show a one-texture icon from icons[0] and hand that same Icon object
                // to their MV controller.
                case EType.Clima:
                    syvelinIGui3dEveRowClimaProController climaRow = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.Clima item = node as syvelin.Eden.SceneGraph.Clima;
                        climaRow = msFactory.CreateRowClima(node.name);
                        // isMapStyle is copied from the scene here and set again, to the same
                        // value, in the style branch.
                        climaRow.baseItemRow.isMapStyle = item.scene.isGuiMapStyle;
                        IconModel iconModel = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // With enableColors true both tints become the icon colour. Otherwise they
                        // are white and selectionColor.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        climaRow.SetIcon(iconModel);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                climaRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                climaRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            climaRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            climaRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            climaRow.baseItemRow.isMapStyle = true;
                            climaRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (node.children.Count > 0)
                        {
                            climaRow.isArrowSubMenuVisible = true;
                            climaRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        baseController = climaRow;
                        // Building a Clima row clears the class-level popup field.
                        popup = null;
                        climaRow.text.text = item.name;

                        // The MV controller receives m_resources, the raw icons[0] scene-graph
                        // icon and a literal true.
                        climaMVController mvc = new climaMVController(item, m_eve, climaRow, m_resources, item.icons[0], true, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (climaRow != null)
                        {
                            UnityEngine.Object.Destroy(climaRow.item.gameObject);
                            climaRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Clima]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // CheckIn rows follow the Clima pattern exactly, with a different factory method
                // and MV controller.
                case EType.CheckIn:
                    syvelinIGui3dEveRowCheckInProController checkInRow = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.CheckIn item = node as syvelin.Eden.SceneGraph.CheckIn;
                        checkInRow = msFactory.CreateRowCheckIn(node.name);
                        // isMapStyle is set from the scene here and again in the style branch.
                        checkInRow.baseItemRow.isMapStyle = item.scene.isGuiMapStyle;
                        IconModel iconModel = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // Both slots share icons[0]. enableColors decides whether both tints are
                        // the icon colour.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModel.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        checkInRow.SetIcon(iconModel);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                checkInRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                checkInRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            checkInRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            checkInRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            checkInRow.baseItemRow.isMapStyle = true;
                            checkInRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (node.children.Count > 0)
                        {
                            checkInRow.isArrowSubMenuVisible = true;
                            checkInRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        baseController = checkInRow;
                        // Building a CheckIn row clears the class-level popup field.
                        popup = null;
                        checkInRow.text.text = item.name;

                        // The MV controller receives m_resources, icons[0] itself and a literal
                        // true, as in the Clima case.
                        checkInMVController mvc = new checkInMVController(item, m_eve, checkInRow, m_resources, item.icons[0], true, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (checkInRow != null)
                        {
                            UnityEngine.Object.Destroy(checkInRow.item.gameObject);
                            checkInRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [CheckIn]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // BarGraph rows have no icon. They get style flags, navigation for nodes with
                // children, a caption without a text.Update call, and a bar-graph MV controller.
                case EType.BarGraph:
                    syvelinIGui3dEveRowBarGraphProController eveBarGraphRow = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.BarGraph item = node as syvelin.Eden.SceneGraph.BarGraph;
                        eveBarGraphRow = msFactory.CreateBarGraphRow(node.name);
                        // isMapStyle is copied from the scene first, then set again in the branch
                        // below.
                        eveBarGraphRow.baseItemRow.isMapStyle = item.scene.isGuiMapStyle;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                eveBarGraphRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                eveBarGraphRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            eveBarGraphRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            eveBarGraphRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            eveBarGraphRow.baseItemRow.isMapStyle = true;
                            eveBarGraphRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (node.children.Count > 0)
                        {
                            eveBarGraphRow.isArrowSubMenuVisible = true;
                            eveBarGraphRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        baseController = eveBarGraphRow;
                        // Building a BarGraph row clears the class-level popup field.
                        popup = null;
                        eveBarGraphRow.text.text = item.name;

                        // The MV controller receives item, m_eve, the row and this.
                        barGraphMVController mvc = new barGraphMVController(item, m_eve, eveBarGraphRow, this);
                        mvcListRowList.Add(mvc);
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (eveBarGraphRow != null)
                        {
                            UnityEngine.Object.Destroy(eveBarGraphRow.item.gameObject);
                            eveBarGraphRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [BarGraph]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // TextEntry nodes become input rows. They get an icon only in map style.
                case EType.TextEntry:
                    syvelinIGui3dEveInputTextProController inputRow = null;
                    try
                    {
                        inputRow = msFactory.CreateInputText(node.name);
                        syvelin.Eden.SceneGraph.TextEntry item = node as syvelin.Eden.SceneGraph.TextEntry;
                        // In map style a one-slot icon from icons[0] is set. The second slot has a
                        // null texture, zero vectors and selectionColor as its tint.
                        if (node.scene.isGuiMapStyle == true)
                        {
                            IconModel iconModelA = new IconModel();
                            Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                            Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                            Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                            Color32 colorA = Color.white;
                            Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                            if (item.icons[0].enableColors)
                            {
                                colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            }
                            iconModelA.Init(textureA, sizeA, offsetA, colorA, null, Vector3.zero,
                                Vector3.zero, colorB, string.Empty);

                            inputRow.SetIcon(iconModelA);
                        }
                        // Background alternation then runs as in other rows. List-style input rows
                        // have no icon.
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                inputRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                inputRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            inputRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            inputRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            inputRow.baseItemRow.isMapStyle = true;
                            inputRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // The width follows rowList when present.
                        if (rowList != null)
                        {
                            inputRow.item.size = new Vector3(rowList.item.size.x, inputRow.item.size.y, inputRow.item.size.z);
                        }
                        inputRow.text.text = node.name;
                        inputRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            inputRow.isArrowSubMenuVisible = true;
                            inputRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The input MV controller receives item, m_eve, the row and this.
                        inputMVController mvc = new inputMVController(item, m_eve, inputRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = inputRow;
                    }
                    catch (Exception e)
                    {
                        if (inputRow != null)
                        {
                            UnityEngine.Object.Destroy(inputRow.item.gameObject);
                            inputRow = null;
                        }
                        // This case logs under the tag 'Input', not the EType name TextEntry.
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Input]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // Dynamic rows have no icon. They get the usual background, flags, width, caption
                // and navigation, and an MV controller that receives m_resources.
                case EType.Dynamic:
                    syvelinIGui3dEveDynamicProController eveDynamicRow = null;
                    try
                    {
                        eveDynamicRow = msFactory.CreateDynamic(node.name);
                        // The typed item is read only by the MV controller.
                        Dynamic item = node as Dynamic;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                eveDynamicRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                eveDynamicRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            eveDynamicRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            eveDynamicRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            eveDynamicRow.baseItemRow.isMapStyle = true;
                            eveDynamicRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            eveDynamicRow.item.size = new Vector3(rowList.item.size.x, eveDynamicRow.item.size.y, eveDynamicRow.item.size.z);
                        }
                        eveDynamicRow.text.text = node.name;
                        eveDynamicRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            eveDynamicRow.isArrowSubMenuVisible = true;
                            eveDynamicRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The dynamic MV controller is constructed with m_resources.
                        dynamicMVController mvc = new dynamicMVController(item, m_eve, eveDynamicRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = eveDynamicRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (eveDynamicRow != null)
                        {
                            UnityEngine.Object.Destroy(eveDynamicRow.item.gameObject);
                            eveDynamicRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Dynamic]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // Seat rows follow the same no-icon pattern as Dynamic, with a seat MV controller.
                case EType.Seat:
                    syvelinIGui3dEveSeatProController eveSeatRow = null;
                    try
                    {
                        eveSeatRow = msFactory.CreateSeat(node.name);
                        // The typed item is used only by the MV controller.
                        Seat item = node as Seat;
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                eveSeatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                eveSeatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            eveSeatRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            eveSeatRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            eveSeatRow.baseItemRow.isMapStyle = true;
                            eveSeatRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            eveSeatRow.item.size = new Vector3(rowList.item.size.x, eveSeatRow.item.size.y, eveSeatRow.item.size.z);
                        }
                        eveSeatRow.text.text = node.name;
                        eveSeatRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            eveSeatRow.isArrowSubMenuVisible = true;
                            eveSeatRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The seat MV controller receives m_resources.
                        seatMVController mvc = new seatMVController(item, m_eve, eveSeatRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = eveSeatRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (eveSeatRow != null)
                        {
                            UnityEngine.Object.Destroy(eveSeatRow.item.gameObject);
                            eveSeatRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Seat]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // MediaController nodes reuse the remote-control row from CreateRemoteControlRow,
                // with a one-texture icon from icons[0].
                case EType.MediaController:
                    syvelinIGui3dEveRowRemoteControlProController mediaControllerRow = null;
                    try
                    {
                        mediaControllerRow = msFactory.CreateRemoteControlRow(node.name);
                        syvelin.Eden.SceneGraph.MediaController item = node as syvelin.Eden.SceneGraph.MediaController;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // With enableColors true both slot tints become the icon colour. Otherwise
                        // they are white and selectionColor.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        mediaControllerRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                mediaControllerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                mediaControllerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            mediaControllerRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            mediaControllerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            mediaControllerRow.baseItemRow.isMapStyle = true;
                            mediaControllerRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        // Unlike the RemoteControl case, this case sets the width, caption and
                        // text.Update, and leaves the popup field alone.
                        if (rowList != null)
                        {
                            mediaControllerRow.item.size = new Vector3(rowList.item.size.x, mediaControllerRow.item.size.y, mediaControllerRow.item.size.z);
                        }
                        mediaControllerRow.text.text = node.name;
                        mediaControllerRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            mediaControllerRow.isArrowSubMenuVisible = true;
                            mediaControllerRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives m_resources and tmpIcon.
                        mediaControllerMVController mvc = new mediaControllerMVController(item, m_eve, mediaControllerRow, m_resources, tmpIcon, this);
                        mvcListRowList.Add(mvc);
                        baseController = mediaControllerRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (mediaControllerRow != null)
                        {
                            UnityEngine.Object.Destroy(mediaControllerRow.item.gameObject);
                            mediaControllerRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [MediaController]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // Form rows show a one-texture icon from icons[0] and attach a form MV controller.
                case EType.Form:
                    syvelinIGui3dEveRowFormProController formRow = null;
                    try
                    {
                        formRow = msFactory.CreateFormRow(node.name);
                        Form item = node as Form;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // Both slots share icons[0], and enableColors decides whether both tints
                        // are the icon colour.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                           sizeB, offsetB, colorB, string.Empty);

                        formRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                formRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                formRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            formRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            formRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            formRow.baseItemRow.isMapStyle = true;
                            formRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            formRow.item.size = new Vector3(rowList.item.size.x, formRow.item.size.y, formRow.item.size.z);
                        }
                        formRow.text.text = node.name;
                        formRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            // The arrow is enabled through baseItemRow, as in the classic Chart
                            // case.
                            formRow.baseItemRow.isArrowSubMenuVisible = true;
                            formRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The form MV controller receives m_resources.
                        formMVController mvc = new formMVController(item, m_eve, formRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = formRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (formRow != null)
                        {
                            UnityEngine.Object.Destroy(formRow.item.gameObject);
                            formRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Form]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // TimerEditor rows repeat the Form pattern: one texture from icons[0] in both
                // slots, and the arrow set through baseItemRow.
                case EType.TimerEditor:
                    syvelinIGui3dEveRowTimerEditorProController timerEditorRow = null;
                    try
                    {
                        timerEditorRow = msFactory.CreateTimerEditorRow(node.name);
                        syvelin.Eden.SceneGraph.TimerEditor item = node as syvelin.Eden.SceneGraph.TimerEditor;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // enableColors decides whether both tints take the icon colour.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                            colorB = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);

                        timerEditorRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                timerEditorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                timerEditorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            timerEditorRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            timerEditorRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            timerEditorRow.baseItemRow.isMapStyle = true;
                            timerEditorRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            timerEditorRow.item.size = new Vector3(rowList.item.size.x, timerEditorRow.item.size.y, timerEditorRow.item.size.z);
                        }
                        timerEditorRow.text.text = node.name;
                        timerEditorRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            // The arrow and handler are attached only for nodes with children.
                            timerEditorRow.baseItemRow.isArrowSubMenuVisible = true;
                            timerEditorRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives m_resources.
                        timerEditorMVController mvc = new timerEditorMVController(item, m_eve, timerEditorRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = timerEditorRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (timerEditorRow != null)
                        {
                            UnityEngine.Object.Destroy(timerEditorRow.item.gameObject);
                            timerEditorRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [TimerEditor]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // IPCameraImage nodes reuse the camera view from CreateIPCamera and pair it with a
                // separate MV controller that receives m_resources.
                case EType.IPCameraImage:
                    syvelinIGui3dEveIPCameraProController ipCameraImageRow = null;
                    try
                    {
                        IPCameraImage item = node as IPCameraImage;
                        ipCameraImageRow = msFactory.CreateIPCamera(node.name);
                        // As with IPCamera, nothing besides creation is configured here.
                        ipCameraImageMVController mvc = new ipCameraImageMVController(item, m_eve, ipCameraImageRow, m_resources, this);
                        mvcListRowList.Add(mvc);
                        baseController = ipCameraImageRow;
                    }
                    catch (Exception e)
                    {
                        // The view is destroyed only if the constructor or the list append failed
                        // after creation.
                        if (ipCameraImageRow != null)
                        {
                            UnityEngine.Object.Destroy(ipCameraImageRow.item.gameObject);
                            ipCameraImageRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [IPCameraImage]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // DynamicWebPage nodes get a plain row, so the style flags, the arrow and the
                // click handler are set on the row itself rather than on a baseItemRow.
                case EType.DynamicWebPage:
                    syvelinIGui3dEveRowProController dynamicWebPageRow = null;
                    try
                    {
                        DynamicWebPage item = node as DynamicWebPage;
                        // The typed item is taken before the row is created, and the row is the
                        // generic one from CreateRow.
                        dynamicWebPageRow = msFactory.CreateRow(node.name);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                dynamicWebPageRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                dynamicWebPageRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            dynamicWebPageRow.isMapStyle = false;
                        }
                        else
                        {
                            dynamicWebPageRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            dynamicWebPageRow.isMapStyle = true;
                            dynamicWebPageRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            dynamicWebPageRow.item.size = new Vector3(rowList.item.size.x, dynamicWebPageRow.item.size.y, dynamicWebPageRow.item.size.z);
                        }
                        dynamicWebPageRow.text.text = node.name;
                        dynamicWebPageRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            dynamicWebPageRow.isArrowSubMenuVisible = true;
                            dynamicWebPageRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives the typed item, m_eve, the row and this.
                        dynamicWebPageMVController mvc = new dynamicWebPageMVController(item, m_eve, dynamicWebPageRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = dynamicWebPageRow;
                    }
                    catch (Exception e)
                    {
                        // The plain row is destroyed on any failure after creation.
                        if (dynamicWebPageRow != null)
                        {
                            UnityEngine.Object.Destroy(dynamicWebPageRow.item.gameObject);
                            dynamicWebPageRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [DynamicWebPage]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Dimmer nodes that have both a power and an intensity part become dimmer widget
                // rows. Any other Dimmer node, including a null typed item, falls back to a plain
                // row with unknownMVController.
                case EType.Dimmer:
                    syvelinIGui3dEveRowWidgetDimmerProController widgetDimmerRow = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.Dimmer item = node as syvelin.Eden.SceneGraph.Dimmer;
                        if (item != null && item.power != null && item.intensity != null)
                        {
                            widgetDimmerRow = msFactory.CreateRowWidgetDimmer(node.name);
                            IconModel iconModelA = new IconModel();
                            IconModel iconModelB = new IconModel();
                            // The icons are read from the power part: icons[0] for the first
                            // texture and icons[1] for the second, each with its own size, offset
                            // and optional tint.
                            Texture2D textureA = m_resources.GetTexture2D(item.power.icons[0].srcId);
                            Texture2D textureB = m_resources.GetTexture2D(item.power.icons[1].srcId);
                            Vector2 offsetA = new Vector2(item.power.icons[0].textureTransform.offset[0], item.power.icons[0].textureTransform.offset[1]);
                            Vector2 sizeA = new Vector2(item.power.icons[0].textureTransform.size[0], item.power.icons[0].textureTransform.size[1]);
                            Vector2 offsetB = new Vector2(item.power.icons[1].textureTransform.offset[0], item.power.icons[1].textureTransform.offset[1]);
                            Vector2 sizeB = new Vector2(item.power.icons[1].textureTransform.size[0], item.power.icons[1].textureTransform.size[1]);
                            Color32 colorA = Color.white;
                            Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                            if (item.power.icons[0].enableColors)
                            {
                                colorA = new Color32(item.power.icons[0].color.r, item.power.icons[0].color.g, item.power.icons[0].color.b, item.power.icons[0].color.a);
                            }
                            if (item.power.icons[1].enableColors)
                            {
                                colorB = new Color32(item.power.icons[1].color.r, item.power.icons[1].color.g, item.power.icons[1].color.b, item.power.icons[1].color.a);
                            }
                            // iconModelA pairs power icon 0 (white unless enableColors) with power
                            // icon 1 (selectionColor unless enableColors). iconModelB shows power
                            // icon 1 alone, with an empty second slot.
                            iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                                sizeB, offsetB, colorB, string.Empty);
                            // Vector3.one and Vector3.zero convert implicitly to the Vector2
                            // values (1, 1) and (0, 0) for the unused slot.
                            iconModelB.Init(textureB, sizeB, offsetB, colorB,
                                null, Vector3.one, Vector3.zero, Color.clear,string.Empty);
                            widgetDimmerRow.SetIcon(iconModelA, iconModelB);
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    widgetDimmerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    widgetDimmerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                widgetDimmerRow.baseItemRow.isMapStyle = false;
                            }
                            else
                            {
                                widgetDimmerRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                widgetDimmerRow.baseItemRow.isMapStyle = true;
                                widgetDimmerRow.baseItemRow.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                widgetDimmerRow.item.size = new Vector3(rowList.item.size.x, widgetDimmerRow.item.size.y, widgetDimmerRow.item.size.z);
                            }
                            widgetDimmerRow.text.text = node.name;
                            widgetDimmerRow.text.Update();
                            if (node.children.Count > 0)
                            {
                                widgetDimmerRow.isArrowSubMenuVisible = true;
                                widgetDimmerRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // The dimmer MV controller receives item, m_eve, the widget row and
                            // this.
                            widgetDimmerMVController mvc = new widgetDimmerMVController(item, m_eve, widgetDimmerRow, this);
                            mvcListRowList.Add(mvc);
                            baseController = widgetDimmerRow;
                        }
                        else
                        {
                            // The fallback plain row is styled exactly like the default case:
                            // alternating background, flags on the row itself, rowList width,
                            // caption and navigation.
                            syvelinIGui3dEveRowProController rowItem = msFactory.CreateRow(node.name);
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                rowItem.isMapStyle = false;
                            }
                            else
                            {
                                rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                rowItem.isMapStyle = true;
                                rowItem.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                rowItem.item.size = new Vector3(rowList.item.size.x, rowItem.item.size.y, rowItem.item.size.z);
                            }
                            rowItem.text.text = node.name;
                            rowItem.text.Update();
                            if (node.children.Count > 0)
                            {
                                rowItem.isArrowSubMenuVisible = true;
                                rowItem.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // unknownMVController receives the untyped node, because the fallback
                            // runs exactly when the dimmer-specific parts are missing.
                            unknownMVController mvc = new unknownMVController(node, m_eve, rowItem, this);
                            mvcListRowList.Add(mvc);
                            baseController = rowItem;
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the widget row is tracked for destruction. The fallback plain row
                        // has no local outside its branch.
                        if (widgetDimmerRow != null)
                        {
                            UnityEngine.Object.Destroy(widgetDimmerRow.item.gameObject);
                            widgetDimmerRow = null;
                        }
                        // This case logs under the tag 'WidgetDimmer'.
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [WidgetDimmer]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // PowerMeter nodes become a power-meter widget with up to two chart icon models. A
                // null typed item falls back to a plain row.
                case EType.PowerMeter:
                    syvelinIGui3dEvePowerMeterProController powerMeter = null;
                    try
                    {
                        syvelin.Eden.SceneGraph.PowerMeter item = node as syvelin.Eden.SceneGraph.PowerMeter;
                        if (item != null)
                        {
                            powerMeter = msFactory.CreatePowerMeter(node.name);
                            // powerModel is created empty and is initialised only when the node
                            // has a powerChart. Otherwise it reaches setIcons still uninitialised.
                            IconModel powerModel = new IconModel();
                            if (item.powerChart != null)
                            {
                                // The power chart uses its icons[0]: texture, size, offset, and a
                                // tint that is white unless enableColors is set.
                                Texture2D powerBasic = m_resources.GetTexture2D(item.powerChart.icons[0].srcId);
                                Vector2 powerBasicSize = new Vector2(item.powerChart.icons[0].textureTransform.size[0], item.powerChart.icons[0].textureTransform.size[1]);
                                Vector2 powerBasicOffset = new Vector2(item.powerChart.icons[0].textureTransform.offset[0], item.powerChart.icons[0].textureTransform.offset[1]);
                                Color32 powerBasicColor = Color.white;
                                if (item.powerChart.icons[0].enableColors)
                                {
                                    powerBasicColor = new Color32(item.powerChart.icons[0].color.r, item.powerChart.icons[0].color.g, item.powerChart.icons[0].color.b, item.powerChart.icons[0].color.a);
                                }

                                // These Init calls pass EEditMode.Normal as the last argument
                                // instead of an empty string, and leave the second slot empty.
                                powerModel.Init(powerBasic, powerBasicSize, powerBasicOffset, powerBasicColor, null, Vector2.zero,
                                     Vector2.zero, Color.clear, EEditMode.Normal);
                            }

                            // energyModel follows the same rule with energyChart, initialised only
                            // when that chart is present.
                            IconModel energyModel = new IconModel();
                            if (item.energyChart != null)
                            {
                                Texture2D energyBasic = m_resources.GetTexture2D(item.energyChart.icons[0].srcId);
                                Vector2 energyBasicSize = new Vector2(item.energyChart.icons[0].textureTransform.size[0], item.energyChart.icons[0].textureTransform.size[1]);
                                Vector2 energyBasicOffset = new Vector2(item.energyChart.icons[0].textureTransform.offset[0], item.energyChart.icons[0].textureTransform.offset[1]);
                                Color32 energyBasicColor = Color.white;
                                if (item.energyChart.icons[0].enableColors)
                                {
                                    energyBasicColor = new Color32(item.energyChart.icons[0].color.r, item.energyChart.icons[0].color.g, item.energyChart.icons[0].color.b, item.energyChart.icons[0].color.a);
                                }

                                energyModel.Init(energyBasic, energyBasicSize, energyBasicOffset, energyBasicColor, null, Vector2.zero,
                                     Vector2.zero, Color.clear, EEditMode.Normal);
                            }
                            // setIcons takes the energy model first and the power model second.
                            powerMeter.setIcons(energyModel, powerModel);
                            // Background alternation and flags follow the usual pattern for the
                            // widget row.
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    powerMeter.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    powerMeter.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                powerMeter.baseItemRow.isMapStyle = false;
                            }
                            else
                            {
                                powerMeter.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                powerMeter.baseItemRow.isMapStyle = true;
                                powerMeter.baseItemRow.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                powerMeter.item.size = new Vector3(rowList.item.size.x, powerMeter.item.size.y, powerMeter.item.size.z);
                            }
                            powerMeter.text.text = node.name;
                            powerMeter.text.Update();
                            if (node.children.Count > 0)
                            {
                                powerMeter.isArrowSubMenuVisible = true;
                                powerMeter.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // The power-meter MV controller receives m_resources.
                            powerMeterMVController mvc = new powerMeterMVController(item, m_eve, powerMeter, m_resources, this);
                            mvcListRowList.Add(mvc);
                            baseController = powerMeter;
                        }
                        else
                        {
                            // The fallback plain row is styled as in the default case and paired
                            // with unknownMVController.
                            syvelinIGui3dEveRowProController rowItem = msFactory.CreateRow(node.name);
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                rowItem.isMapStyle = false;
                            }
                            else
                            {
                                rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                rowItem.isMapStyle = true;
                                rowItem.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                rowItem.item.size = new Vector3(rowList.item.size.x, rowItem.item.size.y, rowItem.item.size.z);
                            }
                            rowItem.text.text = node.name;
                            rowItem.text.Update();
                            if (node.children.Count > 0)
                            {
                                rowItem.isArrowSubMenuVisible = true;
                                rowItem.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            unknownMVController mvc = new unknownMVController(node, m_eve, rowItem, this);
                            mvcListRowList.Add(mvc);
                            baseController = rowItem;
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the widget row can be destroyed here. The fallback row is not
                        // tracked.
                        if (powerMeter != null)
                        {
                            UnityEngine.Object.Destroy(powerMeter.item.gameObject);
                            powerMeter = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [PowerMeter]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Favorites rows show a single icon from icons[0] with an empty second slot.
                case EType.Favorites:
                    syvelinIGui3dEveFavoritesRowProController eveFavoritesRow = null;
                    try
                    {
                        eveFavoritesRow = msFactory.CreateFavoritesRow(node.name);
                        syvelin.Eden.SceneGraph.Favorites item = node as syvelin.Eden.SceneGraph.Favorites;
                        IconModel iconModel = new IconModel();
                        Texture2D texture = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offset = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 size = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        // The tint is white unless enableColors is set.
                        Color32 color = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            color = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModel.Init(texture, size, offset, color, null, Vector2.zero,
                                Vector2.zero,Color.clear, string.Empty);
                        eveFavoritesRow.SetIcon(iconModel);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                eveFavoritesRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                eveFavoritesRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            eveFavoritesRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            eveFavoritesRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            eveFavoritesRow.baseItemRow.isMapStyle = true;
                            eveFavoritesRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            eveFavoritesRow.item.size = new Vector3(rowList.item.size.x, eveFavoritesRow.item.size.y, eveFavoritesRow.item.size.z);
                        }
                        eveFavoritesRow.text.text = node.name;
                        eveFavoritesRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            eveFavoritesRow.isArrowSubMenuVisible = true;
                            eveFavoritesRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The favorites MV controller receives the class-level resourceManager and
                        // tmpIcon, not m_resources.
                        favoritesMVController mvc = new favoritesMVController(item, m_eve, eveFavoritesRow, resourceManager, tmpIcon, this);
                        mvcListRowList.Add(mvc);
                        baseController = eveFavoritesRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (eveFavoritesRow != null)
                        {
                            UnityEngine.Object.Destroy(eveFavoritesRow.item.gameObject);
                            eveFavoritesRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Favorites]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;

                // Irrigation rows use the same single-icon setup as Favorites.
                case EType.Irrigation:
                    syvelinIGui3dEveIrrigationRowProController eveIrrigationRow = null;
                    try
                    {
                        eveIrrigationRow = msFactory.CreateIrrigationRow(node.name);
                        syvelin.Eden.SceneGraph.Irrigation item = node as syvelin.Eden.SceneGraph.Irrigation;
                        IconModel iconModel = new IconModel();
                        Texture2D texture = m_resources.GetTexture2D(item.icons[0].srcId);
                        Vector2 offset = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 size = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        // The tint is white unless enableColors is set.
                        Color32 color = Color.white;
                        if (item.icons[0].enableColors)
                        {
                            color = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        iconModel.Init(texture, size, offset, color, null, Vector2.zero,
                                Vector2.zero,Color.clear, string.Empty);
                        eveIrrigationRow.SetIcon(iconModel);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                eveIrrigationRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                eveIrrigationRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            eveIrrigationRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            eveIrrigationRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            eveIrrigationRow.baseItemRow.isMapStyle = true;
                            eveIrrigationRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            eveIrrigationRow.item.size = new Vector3(rowList.item.size.x, eveIrrigationRow.item.size.y, eveIrrigationRow.item.size.z);
                        }
                        eveIrrigationRow.text.text = node.name;
                        eveIrrigationRow.text.Update();
                        if (node.children.Count > 0)
                        {
                            eveIrrigationRow.isArrowSubMenuVisible = true;
                            eveIrrigationRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The irrigation MV controller receives item, m_eve, the row and this.
                        irrigationMVController mvc = new irrigationMVController(item, m_eve, eveIrrigationRow, this);
                        mvcListRowList.Add(mvc);
                        baseController = eveIrrigationRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (eveIrrigationRow != null)
                        {
                            UnityEngine.Object.Destroy(eveIrrigationRow.item.gameObject);
                            eveIrrigationRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [Irrigation]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // HUELight rows follow the RGBLight case: a two-slot icon from icons[0] and
                // icons[1], no caption set here, and a width from rowList.
                case EType.HUELight:
                    syvelinIGui3dEveRowHUEProController hueRow = null;
                    try
                    {
                        hueRow = msFactory.CreateHUERow(node.name);
                        syvelin.Eden.SceneGraph.HUELight item = node as syvelin.Eden.SceneGraph.HUELight;
                        IconModel iconModelA = new IconModel();
                        Texture2D textureA = m_resources.GetTexture2D(item.icons[0].srcId);
                        Texture2D textureB = m_resources.GetTexture2D(item.icons[1].srcId);
                        Vector2 offsetA = new Vector2(item.icons[0].textureTransform.offset[0], item.icons[0].textureTransform.offset[1]);
                        Vector2 sizeA = new Vector2(item.icons[0].textureTransform.size[0], item.icons[0].textureTransform.size[1]);
                        Vector2 offsetB = new Vector2(item.icons[1].textureTransform.offset[0], item.icons[1].textureTransform.offset[1]);
                        Vector2 sizeB = new Vector2(item.icons[1].textureTransform.size[0], item.icons[1].textureTransform.size[1]);
                        Color32 colorA = Color.white;
                        Color32 colorB = syvelin.Unity.Gui.System.skin.selectionColor;
                        // Each slot's default tint, white for icons[0] and selectionColor for
                        // icons[1], is replaced only when that icon's enableColors is true.
                        if (item.icons[0].enableColors)
                        {
                            colorA = new Color32(item.icons[0].color.r, item.icons[0].color.g, item.icons[0].color.b, item.icons[0].color.a);
                        }
                        if (item.icons[1].enableColors)
                        {
                            colorB = new Color32(item.icons[1].color.r, item.icons[1].color.g, item.icons[1].color.b, item.icons[1].color.a);
                        }
                        iconModelA.Init(textureA, sizeA, offsetA, colorA, textureB,
                            sizeB, offsetB, colorB, string.Empty);
                        hueRow.SetIcon(iconModelA);
                        if (node.scene.isGuiMapStyle == false)
                        {
                            if (rowBkgColorA)
                            {
                                hueRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                hueRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                            hueRow.baseItemRow.isMapStyle = false;
                        }
                        else
                        {
                            hueRow.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                            hueRow.baseItemRow.isMapStyle = true;
                            hueRow.baseItemRow.withoutBackground = node.disableCircle;
                        }
                        if (rowList != null)
                        {
                            hueRow.item.size = new Vector3(rowList.item.size.x, hueRow.item.size.y, hueRow.item.size.z);
                        }
                        if (node.children.Count > 0)
                        {
                            hueRow.isArrowSubMenuVisible = true;
                            hueRow.baseItemRow.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                            {
                                CYMEBEXScreenDelayTimer.Instance().Reset();
                                popupHandler.ClearLastPopUp();

                                GoToSceneNodeInternal(node);
                            };
                        }
                        // The MV controller receives m_resources, tmpIcon, a literal false and
                        // this, as the RGB light controller does.
                        hueLightMVController mvc = new hueLightMVController(item, m_eve, hueRow, m_resources, tmpIcon, false, this);
                        mvcListRowList.Add(mvc);
                        baseController = hueRow;
                    }
                    catch (Exception e)
                    {
                        // The row is destroyed on any failure after creation.
                        if (hueRow != null)
                        {
                            UnityEngine.Object.Destroy(hueRow.item.gameObject);
                            hueRow = null;
                        }
                        syvelin.Console.WriteLine("exception on CreateGfxComponent [HUELight]: " + e.Message);
                        baseController = msFactory.CreateErrorRow();
                        if (rowBkgColorA)
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                            rowBkgColorA = false;
                        }
                        else
                        {
                            baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                            rowBkgColorA = true;
                        }
                    }
                    break;
                // Types without a case of their own get a plain row, but only in list-style
                // scenes. In a map-style scene this branch builds nothing and the method returns
                // null.
                default:
                    if (node.scene.isGuiMapStyle == false)
                    {
                        syvelinIGui3dEveRowProController rowItem = null;
                        try
                        {
                            rowItem = msFactory.CreateRow(node.name);
                            // Because the enclosing test already requires list style, this check
                            // always takes the first branch. The background therefore alternates,
                            // and isMapStyle is set to false.
                            if (node.scene.isGuiMapStyle == false)
                            {
                                if (rowBkgColorA)
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                    rowBkgColorA = false;
                                }
                                else
                                {
                                    rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                    rowBkgColorA = true;
                                }
                                rowItem.isMapStyle = false;
                            }
                            else
                            {
                                rowItem.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                                rowItem.isMapStyle = true;
                                rowItem.withoutBackground = node.disableCircle;
                            }
                            if (rowList != null)
                            {
                                rowItem.item.size = new Vector3(rowList.item.size.x, rowItem.item.size.y, rowItem.item.size.z);
                            }
                            rowItem.text.text = node.name;
                            rowItem.text.Update();
                            // Navigation is attached only for nodes with children, as in the typed
                            // rows.
                            if (node.children.Count > 0)
                            {
                                rowItem.isArrowSubMenuVisible = true;
                                rowItem.onClickedCallback += (syvelinIGui3dEveRowProController eventData) =>
                                {
                                    CYMEBEXScreenDelayTimer.Instance().Reset();
                                    popupHandler.ClearLastPopUp();

                                    GoToSceneNodeInternal(node);
                                };
                            }
                            // unknownMVController pairs the untyped node with the plain row.
                            unknownMVController mvc = new unknownMVController(node, m_eve, rowItem, this);
                            mvcListRowList.Add(mvc);
                            baseController = rowItem;
                        }
                        catch (Exception e)
                        {
                            // The plain row is destroyed on any failure after creation, and the
                            // error row is logged under 'Unknown'.
                            if (rowItem != null)
                            {
                                UnityEngine.Object.Destroy(rowItem.item.gameObject);
                                rowItem = null;
                            }
                            syvelin.Console.WriteLine("exception on CreateGfxComponent [Unknown]: " + e.Message);
                            baseController = msFactory.CreateErrorRow();
                            if (rowBkgColorA)
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorA;
                                rowBkgColorA = false;
                            }
                            else
                            {
                                baseController.item.mesh.color = syvelin.Unity.Gui.System.skin.eveBackgroundColorB;
                                rowBkgColorA = true;
                            }
                        }
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            // This catches whatever the per-case handlers do not: failures in TabBar and MainBar,
            // and failures inside a catch block such as CreateErrorRow itself. It logs the whole
            // exception through Debug.Log and lets the method return whatever baseController held
            // at that point.
            Debug.Log(ex);
        }
        // The caller receives the built controller, an error row, or null. The MV controller, if
        // any, is already registered in one of the class lists.
        return baseController;
    }
#endregion
}
