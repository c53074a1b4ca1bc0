/*
 * Builds the scene graph for the current user from parsed JSON dictionaries. parse_user_ui_style
 * picks between a map layout and a classic tree layout. parse_user_root reads scene-wide settings,
 * and parse_user_ui builds bars, tabs and components, handing each component to the component
 * parsers and each icon to parse_icon. Components are built from a definition looked up by
 * reference in m_jsonComponents. scene_update_component_reference then indexes them in
 * m_scene.components, componentsTags and logicComponents. Images are registered once per id in
 * m_scene.images, and later references reuse the registered instance, while most methods catch
 * their own exceptions and write them to the console instead of propagating them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

using syvelin.Storage;

namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		/// <summary>
		/// Builds a component for a classic-layout entry that carries a referenceUId. Type, cache
		/// flag, tags and icon list come from the shared definition in m_jsonComponents. When the
		/// reference is unknown, type stays empty, the definition is null and the entry's own
		/// single icon is used. Null is returned only when the failure happens before a component
		/// is assigned; later failures leave a partly built component that is still returned.
		/// </summary>
		private SceneGraph.Base parse_user_list_component(Dictionary<string, object> jsonUIComponent)
		{
			SceneGraph.Base component = null;
			
			try
			{
				Dictionary<string, object> jsonComponent = null;
				List<object> jsonIcons = null;
				// Read unconditionally, so an entry without an icon key throws here and the method
				// returns null, even when the definition has its own icons.
				Dictionary<string, object> jsonIcon = syvelinJson.GetNode(jsonUIComponent["icon"]);
				string reference = syvelinJson.GetValueAsString(jsonUIComponent["referenceUId"]);
				string type = string.Empty;
				string[] tags = null;
				bool cache = false;
				
				if (m_jsonComponents.ContainsKey(reference))
				{
					jsonComponent = m_jsonComponents[reference];
					
					type = syvelinJson.GetValueAsString(jsonComponent["type"]);				
					
					if (jsonComponent.ContainsKey("cache"))
					{
						// bool.Parse accepts true or false in any letter case and throws on
						// anything else, which ends the method through the outer handler.
						cache = bool.Parse(syvelinJson.GetValueAsString(jsonComponent["cache"]));
					}
					
					if (jsonComponent.ContainsKey("tags"))
					{
						string tagsString = syvelinJson.GetValueAsString(jsonComponent["tags"]);
						
						if (!string.IsNullOrEmpty(tagsString))
						{
							// Tags are lower-cased and split on the pipe character, so
							// "Light|Kitchen" becomes ["light", "kitchen"]; empty segments, as in
							// "a||b", are kept as empty strings.
							tags = tagsString.ToLower().Split('|');
						}
					}
					
					jsonIcons = syvelinJson.GetArray(jsonComponent["icons"]);
				}
				
				component = parse_component(type, jsonComponent);
				component.reference = reference;
				component.tags = tags;
				component.withoutCache = cache;
				
				// Any failure while adding icons is rethrown with the reference in its message.
				// The outer handler logs it, and because component is already assigned the caller
				// still receives it, without the registration below.
				try
				{
					if (jsonIcons != null)
					{
						for (int i = 0; i < jsonIcons.Count; i++)
						{
							component.icons.Add(parse_icon(syvelinJson.GetNodeAt(jsonIcons, i), component));
						}
					}
					else
					{
						// Fallback when the reference has no definition: the UI entry's single
						// icon node becomes the only icon.
						component.icons.Add(parse_icon(jsonIcon, component));
					}
				}
				catch (System.Exception e)
				{
					throw new syvelinException(EError.Failed, "Icon parse error for item " + reference + "\n" + e.ToString());
				}
				
				// Registration comes last, so the component is indexed by reference and tags only
				// after all its icons are attached.
				scene_update_component_reference(component.reference, component);
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (component);
		}
		
		/// <summary>
		/// Builds a component placed on a map tab. Type, cache and tags come from the definition in
		/// m_jsonComponents, while icons, name, position, scale, text weight, view mode and icon
		/// links come from the tab's own entry. One definition can therefore appear on several tabs
		/// with different placement. The keys icons, position, reference, name, scaleFactor,
		/// scaleFactorWidth and scaleFactorHeight are required.
		/// </summary>
		private SceneGraph.Base parse_user_map_component(Dictionary<string, object> jsonUIComponent)
		{
			SceneGraph.Base component = null;
			
			try
			{
				Dictionary<string, object> jsonComponent = null;
				List<object> jsonIcons = syvelinJson.GetArray(jsonUIComponent["icons"]);
				Dictionary<string, object> jsonPosition = syvelinJson.GetNode(jsonUIComponent["position"]);
				string reference = syvelinJson.GetValueAsString(jsonUIComponent["reference"]);
				string type = string.Empty;
				string[] tags = null;
				bool cache = false;
				
				if (m_jsonComponents.ContainsKey(reference))
				{
					jsonComponent = m_jsonComponents[reference];
					
					type = syvelinJson.GetValueAsString(jsonComponent["type"]);				
					
					if (jsonComponent.ContainsKey("cache"))
					{
						cache = bool.Parse(syvelinJson.GetValueAsString(jsonComponent["cache"]));
					}
					
					if (jsonComponent.ContainsKey("tags"))
					{
						string tagsString = syvelinJson.GetValueAsString(jsonComponent["tags"]);
						
						if (!string.IsNullOrEmpty(tagsString))
						{
							tags = tagsString.ToLower().Split('|');
						}
					}
				}
				
				// From here on component is assigned, so an exception still returns it to
				// parse_user_ui, but without ComputeGuiBehaviour or reference registration having
				// run.
				component = parse_component(type, jsonComponent);
				
				component.reference = reference;
				component.tags = tags;
				component.withoutCache = cache;
				
				for (int i = 0; i < jsonIcons.Count; i++)
				{
					component.icons.Add(parse_icon(syvelinJson.GetNodeAt(jsonIcons, i), component));
				}
				
				component.name = syvelinJson.GetValueAsString(jsonUIComponent["name"]);
				component.position.x = int.Parse(syvelinJson.GetValueAsString(jsonPosition["x"]));
				component.position.y = int.Parse(syvelinJson.GetValueAsString(jsonPosition["y"]));
				// Scale strings use the invariant culture, so "1.5" parses the same on a machine
				// whose locale writes "1,5".
				component.scaleFactor = float.Parse(syvelinJson.GetValueAsString(jsonUIComponent["scaleFactor"]), CultureInfo.InvariantCulture);
				component.scaleSize.w = float.Parse(syvelinJson.GetValueAsString(jsonUIComponent["scaleFactorWidth"]), CultureInfo.InvariantCulture);
				component.scaleSize.h = float.Parse(syvelinJson.GetValueAsString(jsonUIComponent["scaleFactorHeight"]), CultureInfo.InvariantCulture);
				
				if (jsonUIComponent.ContainsKey("bold"))
				{
					bool value = false;
					
					// TryParse leaves value false for anything other than true or false, so an
					// unreadable bold flag means plain text rather than an exception.
					bool.TryParse(jsonUIComponent["bold"].ToString(), out value);
					component.boldText = value;
				}
				
				if (jsonUIComponent.ContainsKey("viewmode"))
				{
					// The integer is matched against the enum's numeric values; a number matching
					// none of the listed cases yields Unknown, like a missing key, while a
					// non-numeric string throws in int.Parse.
					switch (int.Parse(syvelinJson.GetValueAsString(jsonUIComponent["viewmode"])))
					{
						case (int)SceneGraph.EComponentGuiViewMode.Widget:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.Widget;
						}
						break;
						
						case (int)SceneGraph.EComponentGuiViewMode.Classic:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.Classic;
						}
						break;
						
						case (int)SceneGraph.EComponentGuiViewMode.Modal:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.Modal;
						}//End of: case 1:
						break;
						
						case (int)SceneGraph.EComponentGuiViewMode.TextOnly:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.TextOnly;
						}
						break;
						
						case (int)SceneGraph.EComponentGuiViewMode.Hidden:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.Hidden;
						}
						break;
						
						case (int)SceneGraph.EComponentGuiViewMode.KeepOpened:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.KeepOpened;
						}
						break;

                        case (int)SceneGraph.EComponentGuiViewMode.ClassicWithText:
                        {
                                component.viewMode = SceneGraph.EComponentGuiViewMode.ClassicWithText;
                        }
                        break;
						
						default:
						{
							component.viewMode = SceneGraph.EComponentGuiViewMode.Unknown;
						}//End of: Default
						break;
					}//End of: switch (int.parse(syvelinJson.GetValueAsString(jsonUIComponent["viewmode"])))
				}
				else
				{
					component.viewMode = SceneGraph.EComponentGuiViewMode.Unknown;
				}//End of: if (jsonUIComponent.ContainsKey("viewmode"))
				
				if (jsonUIComponent.ContainsKey("disableIconComponent"))
				{
					// Collects the names this component's icon state depends on. The values never
					// and always, in any letter case, are fixed states and are not linked. Any
					// other non-empty value is recorded for this component in
					// m_gui_linked_components.
					List<string> link_events = new List<string>();
					
					// Once disableIconComponent exists, the disable value and both hide keys are
					// read unconditionally, so all four keys must be present together.
					component.disableIcon = syvelinJson.GetValueAsString(jsonUIComponent["disableIconComponent"]);
					component.disableIconValue = syvelinJson.GetValueAsString(jsonUIComponent["disableIconComponentValue"]);
					
					component.hideIcon = syvelinJson.GetValueAsString(jsonUIComponent["hideIconComponent"]);
					component.hideIconValue = syvelinJson.GetValueAsString(jsonUIComponent["hideIconComponentValue"]);
					
					if (!string.IsNullOrEmpty(component.disableIcon) && component.disableIcon.ToLower() != "never" && component.disableIcon.ToLower() != "always")
					{
						link_events.Add(component.disableIcon);
					}
					if (!string.IsNullOrEmpty(component.hideIcon) && component.hideIcon.ToLower() != "never" && component.hideIcon.ToLower() != "always")
					{
						link_events.Add(component.hideIcon);
					}
					
					if (link_events.Count > 0)
					{
						// Only components with at least one linked name get an entry.
						m_gui_linked_components.Add(component, link_events);
					}
				}
				
				if (jsonUIComponent.ContainsKey("uiReadOnly"))
				{
					component.readOnly = bool.Parse(syvelinJson.GetValueAsString(jsonUIComponent["uiReadOnly"]));
				}
				
				if (jsonUIComponent.ContainsKey("uiDisableCircle"))
				{
					component.disableCircle = bool.Parse(syvelinJson.GetValueAsString(jsonUIComponent["uiDisableCircle"]));
				}
				
				// Runs only after view mode, read-only, circle and icon-link fields are all set.
				component.ComputeGuiBehaviour();
				
				scene_update_component_reference(component.reference, component);
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (component);
		}
		
		/// <summary>
		/// Builds a component from a scene definition passed in directly, taking its reference and
		/// name from that definition. It is drawn as a row and is not registered in
		/// m_scene.components by this method.
		/// </summary>
		private SceneGraph.Base parse_scene_component(string reference, string type, Dictionary<string, object> jsonSceneComponent)
		{
			SceneGraph.Base component = null;
			
			try
			{
				component = parse_component(type, jsonSceneComponent);
				component.reference = syvelinJson.GetValueAsString(jsonSceneComponent["UId"]);
				component.name = syvelinJson.GetValueAsString(jsonSceneComponent["name"]);
				component.eGfxStyle = SceneGraph.EGfxStyle.Row;
				
				// Icons are optional here; without the key no icons are added.
				if (jsonSceneComponent.ContainsKey("icons"))
				{
					List<object> jsonIcons = syvelinJson.GetArray(jsonSceneComponent["icons"]);
				
					for (int i = 0; i < jsonIcons.Count; i++)
					{
						component.icons.Add(parse_icon(syvelinJson.GetNodeAt(jsonIcons, i), component));
					}
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (component);
		}
		
		/// <summary>
		/// Returns one shared instance per reference. If m_linkedComponents already holds a list
		/// for the reference, its first entry is returned. Otherwise a new component is built from
		/// the definition, registered and stored as the first entry of a new list. Tags and cache
		/// are read before the lookup but applied only to a newly built component.
		/// </summary>
		private SceneGraph.Base parse_global_component_wihtout_duplicates(string reference)
		{
			SceneGraph.Base component = null;
			
			try
			{
				Dictionary<string, object> jsonComponent = null;
				string type = string.Empty;
				string[] tags = null;
				bool cache = false;
				
				if (m_jsonComponents.ContainsKey(reference))
				{
					jsonComponent = m_jsonComponents[reference];
					
					type = syvelinJson.GetValueAsString(jsonComponent["type"]);				
					
					if (jsonComponent.ContainsKey("cache"))
					{
						cache = bool.Parse(syvelinJson.GetValueAsString(jsonComponent["cache"]));
					}
					
					if (jsonComponent.ContainsKey("tags"))
					{
						string tagsString = syvelinJson.GetValueAsString(jsonComponent["tags"]);
						
						if (!string.IsNullOrEmpty(tagsString))
						{
							tags = tagsString.ToLower().Split('|');
						}
					}
				}
				
				if (m_linkedComponents.ContainsKey(reference))
				{
					component = m_linkedComponents[reference][0];
				}
				else
				{
					component = parse_component(type, jsonComponent);
					component.reference = reference;
					component.tags = tags;
					component.withoutCache = cache;
					// For a reference missing from m_jsonComponents, jsonComponent is null and
					// indexing it throws. The handler logs this and returns the component from
					// parse_component without registering or storing it, so a later call with the
					// same reference builds again.
					List<object> jsonIcons = syvelinJson.GetArray(jsonComponent["icons"]);
				
					for (int index = 0; index < jsonIcons.Count; index++)
					{
						component.icons.Add(parse_icon(syvelinJson.GetNodeAt(jsonIcons, index), component));
					}
					
					component.name = syvelinJson.GetValueAsString(jsonComponent["name"]);
					
					scene_update_component_reference(component.reference, component);

					List<SceneGraph.Base> oList = new List<SceneGraph.Base>();

					oList.Add(component);

					m_linkedComponents.Add(reference, oList);
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (component);
		}
		
		/// <summary>
		/// Always builds a fresh component and appends it to that reference's list in
		/// m_linkedComponents, creating the list on first use. Repeated calls yield several
		/// instances in one list. With an unknown reference the component is still built and
		/// registered, but gets no icons and no name.
		/// </summary>
		private SceneGraph.Base parse_global_component(string reference)
		{
			SceneGraph.Base component = null;
			
			try
			{
				Dictionary<string, object> jsonComponent = null;
				string type = string.Empty;
				string[] tags = null;
				bool cache = false;
				
				if (m_jsonComponents.ContainsKey(reference))
				{
					jsonComponent = m_jsonComponents[reference];
					
					type = syvelinJson.GetValueAsString(jsonComponent["type"]);				
					
					if (jsonComponent.ContainsKey("cache"))
					{
						cache = bool.Parse(syvelinJson.GetValueAsString(jsonComponent["cache"]));
					}
					
					if (jsonComponent.ContainsKey("tags"))
					{
						string tagsString = syvelinJson.GetValueAsString(jsonComponent["tags"]);
						
						if (!string.IsNullOrEmpty(tagsString))
						{
							tags = tagsString.ToLower().Split('|');
						}
					}
				}
				
				component = parse_component(type, jsonComponent);
				
				component.reference = reference;
				component.tags = tags;
				component.withoutCache = cache;
				
				// Icons and name come only from a known definition; the null check keeps an
				// unknown reference from throwing here.
				if (jsonComponent != null)
				{
					List<object> jsonIcons = syvelinJson.GetArray(jsonComponent["icons"]);
				
					for (int index = 0; index < jsonIcons.Count; index++)
					{
						component.icons.Add(parse_icon(syvelinJson.GetNodeAt(jsonIcons, index), component));
					}
					
					component.name = syvelinJson.GetValueAsString(jsonComponent["name"]);
				}
				
				scene_update_component_reference(component.reference, component);
				// The list keeps instances in creation order, and
				// parse_global_component_wihtout_duplicates returns index 0 of the same list, so
				// it reuses the first instance made by either method.
				List<SceneGraph.Base> oList = null;
				if (m_linkedComponents.ContainsKey(reference))
				{
					oList = m_linkedComponents[reference];
				}
				else
				{
					oList = new List<SceneGraph.Base>();
					m_linkedComponents.Add(reference, oList);
				}
				oList.Add(component);
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (component);
		}
		
		/// <summary>
		/// Builds the bar hierarchy under m_scene from the user's UI array, choosing the layout by
		/// m_scene.isGuiMapStyle. parse_user_ui_style sets that flag, so it must run first. An
		/// exception reaching the outer handler ends the parse, leaving the bars and tabs already
		/// added in the scene.
		/// </summary>
		void parse_user_ui()
		{
			try
			{
				List<object> ui = syvelinJson.GetArray(m_jsonCurrentUser["UI"]);
				
				if (m_scene.isGuiMapStyle == true)
				{
					// Map layout: each UI entry becomes a MainBar, each entry of its maps array a
					// TabBar, and each tab's components are placed by parse_user_map_component.
					// Each bar is attached to its parent before its children are parsed.
					for (int bar = 0; bar < ui.Count; bar++)
					{
						Dictionary<string, object> jsonBar = syvelinJson.GetNodeAt(ui, bar);
						List<object> maps = syvelinJson.GetArray(jsonBar["maps"]);
						SceneGraph.MainBar mainBar = new SceneGraph.MainBar(m_scene);
						
						mainBar.icons.Add(parse_icon(syvelinJson.GetNode(jsonBar["icon"]), mainBar));
						mainBar.name = syvelinJson.GetValueAsString(jsonBar["name"]);
						
						if (jsonBar.ContainsKey("accesspassword"))
						{
							// A non-empty value is stored as the result of Utility.GetMD5String
							// and an empty one clears the password; without the key the field is
							// left untouched.
							string md5password = syvelinJson.GetValueAsString(jsonBar["accesspassword"]);

							if (!string.IsNullOrEmpty(md5password))
								mainBar.accessPassword = Utility.GetMD5String(syvelinJson.GetValueAsString(jsonBar["accesspassword"]));
							else
								mainBar.accessPassword = string.Empty;
						}
						
						m_scene.AddChild(mainBar);
						
						for (int map = 0; map < maps.Count; map++)
						{
							Dictionary<string, object> jsonMap = syvelinJson.GetNode(maps[map]);
							Dictionary<string, object> jsonColor = syvelinJson.GetNode(jsonMap["color"]);
							List<object> components = syvelinJson.GetArray(jsonMap["components"]);
							SceneGraph.TabBar tabBar = new SceneGraph.TabBar(m_scene);
							
							tabBar.icons.Add(parse_icon(syvelinJson.GetNode(jsonMap["icon"]), tabBar));
							tabBar.name = syvelinJson.GetValueAsString(jsonMap["name"]);
							
							if (jsonMap.ContainsKey("accesspassword"))
							{
								string md5password = syvelinJson.GetValueAsString(jsonMap["accesspassword"]);
	
								if (!string.IsNullOrEmpty(md5password))
									tabBar.accessPassword = Utility.GetMD5String(syvelinJson.GetValueAsString(jsonMap["accesspassword"]));
								else
									tabBar.accessPassword = string.Empty;
							}
							
							// Tab colours are opaque with alpha fixed at 255, and each channel
							// must parse as a byte from 0 to 255 or the whole UI parse ends.
							tabBar.color.r = byte.Parse(syvelinJson.GetValueAsString(jsonColor["R"]));
							tabBar.color.g = byte.Parse(syvelinJson.GetValueAsString(jsonColor["G"]));
							tabBar.color.b = byte.Parse(syvelinJson.GetValueAsString(jsonColor["B"]));
							tabBar.color.a = 255;
							
							// The background key is required, and an empty value skips the image.
							// An id already registered in m_scene.images replaces the tab's own
							// SourceImage with the registered instance, so tabs sharing an id
							// share one image object.
							string background = syvelinJson.GetValueAsString(jsonMap["background"]);
							
							if (!string.IsNullOrEmpty(background))
							{
								tabBar.background.id = background;
								tabBar.background.path = parse_resource_id(tabBar.background.id);
								
								if (!string.IsNullOrEmpty(tabBar.background.id))
								{
									if (!m_scene.images.ContainsKey(tabBar.background.id))
									{
										scene_add_reference_image(tabBar, tabBar.background.id, tabBar.background);
									}
									else
									{
										tabBar.background = m_scene.images[tabBar.background.id];
									}
								}
							}
							
							// The three flags are parsed in order inside their own handler, so a
							// missing or unreadable one skips the flags after it but not the rest
							// of the tab.
							try
							{
								tabBar.isTransparent = bool.Parse(syvelinJson.GetValueAsString(jsonMap["trasparent"]));
								tabBar.isBackgroundVisible = bool.Parse(syvelinJson.GetValueAsString(jsonMap["imageVisible"]));
								tabBar.isGesturable = bool.Parse(syvelinJson.GetValueAsString(jsonMap["gesturable"]));
							}
							catch (System.Exception e)
							{
								Console.WriteLine(e);
							}
							
							if (jsonMap.ContainsKey("defaulttab"))
							{
								bool isDefaultTab = false;
								
								// The default location is 1-based, so the third map of the first
								// bar gives (1, 3); if several tabs are marked, the last one
								// parsed wins.
								if (bool.TryParse(syvelinJson.GetValueAsString(jsonMap["defaulttab"]), out isDefaultTab) && (isDefaultTab == true))
								{
									m_scene.defaultLocaltion.x = bar + 1;
									m_scene.defaultLocaltion.y = map + 1;
								}
							}
							
							mainBar.AddChild(tabBar);
							
							if (components.Count > 0)
							{
								for (int component = 0; component < components.Count; component++)
								{
									SceneGraph.Base uiComponent = parse_user_map_component(syvelinJson.GetNodeAt(components, component));
									
									// A null component aborts the whole parse through the outer
									// handler rather than adding a null child.
									if (uiComponent == null)
									{
										throw new syvelinException(EError.InvalidPointer, "component == null");
									}//End of: if (uiComponent == null)
									
									tabBar.AddChild(uiComponent);
								}//End of: for (int component = 0; component < components.Count; component++)
							}//End of: if (components.Count > 0)
						}//End of: for (int map = 0; map < maps.Count; map++)
					}//End of: for (int bar = 0; bar < ui.Count; bar++)
				}//End of: if (m_scene.isGuiMapStyle == true)
				else
				{
					// Classic layout: a first pass builds every node keyed by UId and records
					// child-to-parent pairs, and a second pass links them, so a child may appear
					// in the array before its parent. A duplicate UId throws from Dictionary.Add
					// and ends the parse.
					Dictionary<string, Tree> nodes = new Dictionary<string, Tree>();
					Dictionary<string, string> relations = new Dictionary<string, string>();
					
					for (int bar = 0; bar < ui.Count; bar++)
					{
						Dictionary<string, object> jsonBar = syvelinJson.GetNodeAt(ui, bar);
						string UId = syvelinJson.GetValueAsString(jsonBar["UId"]);
						
						// Entries without parentUid are top-level: drawn as icons at level 0 and
						// attached directly to the scene, as full components when they carry
						// referenceUId and as plain MainBars otherwise.
						if (jsonBar.ContainsKey("parentUid") == false)
						{//Level 0
							SceneGraph.Base mainBar = null;
							
							if (jsonBar.ContainsKey("referenceUId") == true)
							{
								mainBar = parse_user_list_component(jsonBar);
								
								if (mainBar == null)
								{
									throw new syvelinException(EError.InvalidPointer, "component == null");
								}
							}
							else
							{
								mainBar = (SceneGraph.MainBar)new SceneGraph.MainBar(m_scene);
								mainBar.icons.Add(parse_icon(syvelinJson.GetNode(jsonBar["icon"]), mainBar));
							}
							
							mainBar.uiLevel = 0;
							mainBar.eGfxStyle = SceneGraph.EGfxStyle.Icon;
							mainBar.name = syvelinJson.GetValueAsString(jsonBar["name"]);
							
							if (jsonBar.ContainsKey("accesspassword"))
							{
								string md5password = syvelinJson.GetValueAsString(jsonBar["accesspassword"]);

								if (!string.IsNullOrEmpty(md5password))
				                    mainBar.accessPassword = Utility.GetMD5String(syvelinJson.GetValueAsString(jsonBar["accesspassword"]));
								else
				                    mainBar.accessPassword = string.Empty;
							}
							
							m_scene.AddChild(mainBar);
							
							nodes.Add(UId, (Tree)mainBar);
						}
						else
						{	//Level 1: Main items
							int uiLevel = 2;
							SceneGraph.EGfxStyle eGfxStyle = SceneGraph.EGfxStyle.Row;

							// Only the exact string level-12, compared case-sensitively, makes a
							// child an icon at level 1; any other value gives a row at level 2,
							// and the UILevel key is required for every child.
							if (string.Equals(syvelinJson.GetValueAsString(jsonBar["UILevel"]), "level-12"))
							{
								eGfxStyle = SceneGraph.EGfxStyle.Icon;
								uiLevel = 1;
							}
							else
							{
								uiLevel = 2;
							}
							
							SceneGraph.Base tabBar = null;
							string parentUid = syvelinJson.GetValueAsString(jsonBar["parentUid"]);

							// A child without referenceUId becomes a plain TabBar; one with it
							// becomes a component built by parse_user_list_component, which also
							// registers it by reference.
							if (jsonBar.ContainsKey("referenceUId") == false)
							{
								tabBar = new SceneGraph.TabBar(m_scene);
								tabBar.icons.Add(parse_icon(syvelinJson.GetNode(jsonBar["icon"]), tabBar));
								tabBar.name = syvelinJson.GetValueAsString(jsonBar["name"]);
							
								if (jsonBar.ContainsKey("accesspassword"))
								{
									string md5password = syvelinJson.GetValueAsString(jsonBar["accesspassword"]);

									if (!string.IsNullOrEmpty(md5password))
					                    tabBar.accessPassword = Utility.GetMD5String(syvelinJson.GetValueAsString(jsonBar["accesspassword"]));
									else
					                    tabBar.accessPassword = string.Empty;
								}

								nodes.Add(UId, (Tree)tabBar);
							}
							else
							{
								tabBar = parse_user_list_component(jsonBar);
								
								tabBar.name = syvelinJson.GetValueAsString(jsonBar["name"]);
								
								if (tabBar == null)
								{
									throw new syvelinException(EError.InvalidPointer, "component == null");
								}
								
								if (jsonBar.ContainsKey("accesspassword"))
								{
									string md5password = syvelinJson.GetValueAsString(jsonBar["accesspassword"]);

									if (!string.IsNullOrEmpty(md5password))
					                    tabBar.accessPassword = Utility.GetMD5String(syvelinJson.GetValueAsString(jsonBar["accesspassword"]));
									else
					                    tabBar.accessPassword = string.Empty;
								}

								nodes.Add(UId, (Tree)tabBar);
							}
							
							// Level and style are set after the builders return, so these values
							// hold even if a builder set others.
							tabBar.uiLevel = uiLevel;
							tabBar.eGfxStyle = eGfxStyle;

							relations.Add(UId, parentUid);
						}//End of: if (jsonBar.ContainsKey("parentUid") == false)
					}//End of: for (int bar = 0; bar < ui.Count; bar++)
					
					// Every recorded parent UId must name a node; one that names none throws
					// KeyNotFoundException, which ends linking for the pairs not yet processed.
					foreach(var parentChild in relations)
					{
						Tree parent = nodes[parentChild.Value];

						parent.AddChild(nodes[parentChild.Key]);
					}//End of: for(var parentChild in relations)
					
					nodes.Clear();
					nodes = null;
					relations.Clear();
					relations = null;
				}//End of: if (m_scene.isGuiMapStyle == true)
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		
		/// <summary>
		/// Reads scene-wide settings from the current user. Name, description, right-to-left flag,
		/// locale and logout icon apply to both layouts. Canvas, bar sizes, colours, blur and
		/// background are read only for the map layout. Name and description are required; a
		/// present value that fails to parse ends the method and leaves later settings unset.
		/// </summary>
		void parse_user_root()
		{
			try
			{
				m_scene.name = syvelinJson.GetValueAsString(m_jsonCurrentUser["name"]);
				m_scene.description = syvelinJson.GetValueAsString(m_jsonCurrentUser["description"]);
				
				m_scene.isArabic = false;
				
				// TryParse writes straight into m_scene.isArabic, and an unreadable value leaves
				// it false, matching the default set above.
				if (m_jsonCurrentUser.ContainsKey("isArabic") && (bool.TryParse(syvelinJson.GetValueAsString(m_jsonCurrentUser["isArabic"]), out m_scene.isArabic) == false))
				{
					m_scene.isArabic = false;
				}
				
				m_scene.locale = "en-US";
				
				if (m_jsonCurrentUser.ContainsKey("locale"))
				{
					m_scene.locale = syvelinJson.GetValueAsString(m_jsonCurrentUser["locale"]);
				}
				
				if (m_jsonCurrentUser.ContainsKey("logoutIcon"))
				{
					m_scene.logoutIcon.icons.Add(parse_icon(syvelinJson.GetNode(m_jsonCurrentUser["logoutIcon"]), m_scene.logoutIcon));
				}
				
				if (m_scene.isGuiMapStyle == true)
				{
					// Font size defaults to 18, both when the key is absent and when its value is
					// not an integer.
					m_scene.mainBarFontSize = 18;
					
					if (m_jsonCurrentUser.ContainsKey("primaryBarFontsHeight"))
					{
						if (int.TryParse(syvelinJson.GetValueAsString(m_jsonCurrentUser["primaryBarFontsHeight"]), out m_scene.mainBarFontSize) == false)
						{
							m_scene.mainBarFontSize = 18;
						}
					}
					
					if (m_jsonCurrentUser.ContainsKey("canvas"))
					{
						Dictionary<string, object> jsonCanvas = syvelinJson.GetNode(m_jsonCurrentUser["canvas"]);
						m_scene.canvas.w = int.Parse(syvelinJson.GetValueAsString(jsonCanvas["w"]));
						m_scene.canvas.h = int.Parse(syvelinJson.GetValueAsString(jsonCanvas["h"]));
						// Width over height in floats, so a 1920 by 1080 canvas gives about 1.778;
						// a zero height yields infinity or NaN rather than an exception.
						m_scene.aspectRatio = (float)m_scene.canvas.w / (float)m_scene.canvas.h;
					}
					
					if (m_jsonCurrentUser.ContainsKey("leftBar"))
					{
						// When leftBar is present, topBar, flipLeftBar and flipTopBar are read
						// too, and a missing one throws.
						m_scene.mainBarWidth = int.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["leftBar"]));
						m_scene.tabBarHeight = int.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["topBar"]));
						m_scene.isMainBarFlipped = bool.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["flipLeftBar"]));
						m_scene.isTabBarFlipped = bool.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["flipTopBar"]));
					}
					
					if (m_jsonCurrentUser.ContainsKey("barColor"))
					{
						string barColor = syvelinJson.GetValueAsString(m_jsonCurrentUser["barColor"]);
						
						if (!string.IsNullOrEmpty(barColor))
						{
							// The colour is a hex RGB string and only its low 24 bits are used:
							// "FF8000" gives 255, 128, 0, and the leading byte of "80FF8000" is
							// dropped. An empty string gives black, and an absent key leaves the
							// colour unchanged.
							int color = int.Parse(barColor, System.Globalization.NumberStyles.HexNumber);
							
							m_scene.barsColors.r = (byte)((color >> 16) & 0xFF);
							m_scene.barsColors.g = (byte)((color >> 8) & 0xFF);
							m_scene.barsColors.b = (byte)((color >> 0) & 0xFF);
						}
						else
						{
							m_scene.barsColors.r = m_scene.barsColors.g = m_scene.barsColors.b = (byte)0;
						}
					}
					
					if (m_jsonCurrentUser.ContainsKey("barAlpha"))
					{
						string barAlpha = syvelinJson.GetValueAsString(m_jsonCurrentUser["barAlpha"]);
						
						if (!string.IsNullOrEmpty(barAlpha))
						{
							// Alpha is a percentage mapped onto 0 to 255 and truncated, so "50"
							// gives 127.5 and stores 127; an absent or empty value means fully
							// opaque.
							m_scene.barsColors.a = (byte)((float.Parse(barAlpha, CultureInfo.InvariantCulture) / 100.0f) * 255.0f);
						}
						else
						{
							m_scene.barsColors.a = 255;
						}
					}
					else
					{
						m_scene.barsColors.a = 255;
					}
					
					if (m_jsonCurrentUser.ContainsKey("barBlur"))
					{
						m_scene.isBlurred = bool.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["barBlur"]));
					}
					
					if (m_jsonCurrentUser.ContainsKey("backgroundImage"))
					{
						// A new SourceImage is made whenever the key exists, even with an empty
						// id; a non-empty id already registered is swapped for the shared
						// registered instance.
						m_scene.sceneBackgroundImage = new SceneGraph.SourceImage();
						m_scene.sceneBackgroundImage.id = syvelinJson.GetValueAsString(m_jsonCurrentUser["backgroundImage"]);
						m_scene.sceneBackgroundImage.path = parse_resource_id(m_scene.sceneBackgroundImage.id);
						
						if (!string.IsNullOrEmpty(m_scene.sceneBackgroundImage.id))
						{
							if (!m_scene.images.ContainsKey(m_scene.sceneBackgroundImage.id))
							{
								scene_add_reference_image(m_scene, m_scene.sceneBackgroundImage.id, m_scene.sceneBackgroundImage);
							}
							else
							{
								m_scene.sceneBackgroundImage = m_scene.images[m_scene.sceneBackgroundImage.id];
							}
						}
					}
					
					if (m_jsonCurrentUser.ContainsKey("backgroundColor"))
					{
						string backgroundColor = syvelinJson.GetValueAsString(m_jsonCurrentUser["backgroundColor"]);
						
						if (!string.IsNullOrEmpty(backgroundColor))
						{
							// Same hex RGB layout and empty-string handling as barColor.
							int color = int.Parse(backgroundColor, System.Globalization.NumberStyles.HexNumber);
							
							m_scene.sceneBackgroundColor.r = (byte)((color >> 16) & 0xFF);
							m_scene.sceneBackgroundColor.g = (byte)((color >> 8) & 0xFF);
							m_scene.sceneBackgroundColor.b = (byte)((color >> 0) & 0xFF);
						}
						else
						{
							m_scene.sceneBackgroundColor.r = m_scene.sceneBackgroundColor.g = m_scene.sceneBackgroundColor.b = (byte)0;
						}//End of: if (!string.IsNullOrEmpty(backgroundColor))
					}//End of: if (m_jsonCurrentUser.ContainsKey("backgroundColor"))
					
					if (m_jsonCurrentUser.ContainsKey("backgroundLetterBox"))
					{
						m_scene.sceneBackgroundImageLetterBox = bool.Parse(syvelinJson.GetValueAsString(m_jsonCurrentUser["backgroundLetterBox"]));
					}
				}//End of: if (m_scene.isGuiMapStyle == true)
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		
		/// <summary>
		/// Decides the layout stored in m_scene.isGuiMapStyle. An explicit userInterfaceStyle of
		/// exactly classic, compared ordinally so Classic does not match, selects the tree layout,
		/// and any other value selects the map layout. Without the key, the layout is classic as
		/// soon as any UI entry has a parentUid. Map style is set first, so it remains if reading
		/// UI throws.
		/// </summary>
		void parse_user_ui_style()
		{
			try
			{
				m_scene.isGuiMapStyle = true;
				List<object> ui = syvelinJson.GetArray(m_jsonCurrentUser["UI"]);
				
				if (m_jsonCurrentUser.ContainsKey("userInterfaceStyle"))
				{
					string userInterfaceStyle = syvelinJson.GetValueAsString(m_jsonCurrentUser["userInterfaceStyle"]);
					
					if (string.Equals(userInterfaceStyle, "classic", StringComparison.Ordinal))
					{
						m_scene.isGuiMapStyle = false;
					}
					else
					{
						m_scene.isGuiMapStyle = true;
					}
				}
				else
				{
					for (int bar = 0; bar < ui.Count; bar++)
					{
						Dictionary<string, object> jsonBar = syvelinJson.GetNodeAt(ui, bar);
						
						if (jsonBar.ContainsKey("parentUid"))
						{
							m_scene.isGuiMapStyle = false;
							
							break;
						}//End of: if (jsonBar.ContainsKey("parentUid"))
					}//End of: for (int bar = 0; bar < ui.Count; bar++)
				}//End of: if (m_jsonCurrentUser.ContainsKey("userInterfaceStyle"))
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
		}
		
		/// <summary>
		/// Builds an icon from its JSON node and registers the source image it draws from.
		/// position, color, size, setSize and srcId are required; scaleFactor defaults to 1,
		/// enableColors to false, and status is left unchanged when absent or empty. Failures are
		/// logged, including an srcId missing from m_mapIconsPans. The icon is still returned with
		/// whatever fields were set before the failure, so callers never get null.
		/// </summary>
		private SceneGraph.Icon parse_icon(Dictionary<string, object> jsonIcon, SceneGraph.Base node)
		{
			SceneGraph.Icon icon = new SceneGraph.Icon();
			
			try
			{
				Dictionary<string, object> position = syvelinJson.GetNode(jsonIcon["position"]);
				Dictionary<string, object> color = syvelinJson.GetNode(jsonIcon["color"]);
				Dictionary<string, object> size = syvelinJson.GetNode(jsonIcon["size"]);
				Dictionary<string, object> setSize = syvelinJson.GetNode(jsonIcon["setSize"]);
				
				icon.position.x = int.Parse(syvelinJson.GetValueAsString(position["x"]));
				icon.position.y = int.Parse(syvelinJson.GetValueAsString(position["y"]));
				icon.color.r = byte.Parse(syvelinJson.GetValueAsString(color["R"]));
				icon.color.g = byte.Parse(syvelinJson.GetValueAsString(color["G"]));
				icon.color.b = byte.Parse(syvelinJson.GetValueAsString(color["B"]));
				// Icon colours are opaque; the JSON carries no alpha channel.
				icon.color.a = 255;
				icon.size.w = int.Parse(syvelinJson.GetValueAsString(size["w"]));
				icon.size.h = int.Parse(syvelinJson.GetValueAsString(size["h"]));
				icon.canvasSize.w = int.Parse(syvelinJson.GetValueAsString(setSize["w"]));
				icon.canvasSize.h = int.Parse(syvelinJson.GetValueAsString(setSize["h"]));
				
				if (jsonIcon.ContainsKey("scaleFactor"))
				{
					icon.scaleFactor = float.Parse(syvelinJson.GetValueAsString(jsonIcon["scaleFactor"]), CultureInfo.InvariantCulture);
				}
				else
				{
					icon.scaleFactor = 1.0f;
				}
				
				if (jsonIcon.ContainsKey("enableColors"))
				{
					icon.enableColors = bool.Parse(syvelinJson.GetValueAsString(jsonIcon["enableColors"]));
				}
				else
				{
					icon.enableColors = false;
				}
				
				if (jsonIcon.ContainsKey("status"))
				{
					string status = syvelinJson.GetValueAsString(jsonIcon["status"]);
					
					if (!string.IsNullOrEmpty(status))
					{
						icon.status = int.Parse(status);
					}
				}
				
				icon.srcId = syvelinJson.GetValueAsString(jsonIcon["srcId"]);
				// Called once every field above is filled in; moving it earlier would hand it a
				// partly filled icon.
				SceneGraph.Icon.ComputeTextureTransform(icon);
				
				if (m_mapIconsPans.ContainsKey(icon.srcId))
				{
					SceneGraph.SourceImage image = m_mapIconsPans[icon.srcId];
					
					// The image is registered under its own id on first use; an empty id or one
					// already present is skipped, so scene_add_reference_image never meets a
					// duplicate from here.
					if (!string.IsNullOrEmpty(image.id) && !(m_scene.images.ContainsKey(image.id)))
					{
						scene_add_reference_image(node, image.id, image);
					}
				}
				else
				{
					throw new syvelinException(EError.Failed, "No " + icon.srcId + " found in m_mapIconsPans");
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (icon);
		}
		
		/// <summary>
		/// Strips a relative prefix: everything before the first ../ and its two dots is removed,
		/// keeping the slash, so "img/../icons/a.png" gives "/icons/a.png". Strings without ../,
		/// empty strings and null come back unchanged.
		/// </summary>
		private string parse_resource_id(string resource)
		{
			string id = resource;
			
			try
			{
				if (!string.IsNullOrEmpty(resource))
				{
					int index = resource.IndexOf("../");
					
					if (index > -1)
					{
						id = resource.Substring(index + 2);
					}
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
			}
			
			return (id);
		}
		
		/// <summary>
		/// Loads pixel data for an image registered in m_scene.images, plus its selected-state
		/// variant when pathSelected is set, and skips unregistered images. resource is updated
		/// before each load, so the rethrown syvelinException names the path that failed.
		/// </summary>
		private void load_images_from_db(SceneGraph.SourceImage image)
		{
			string resource = string.Empty;
			
			try
			{
				if (m_scene.images.ContainsKey(image.id))
				{
					resource = image.path;
					image.data = syvelin.Storage.Data.Eden.LoadImage(m_dbPath, resource, false);
					
					if (!string.IsNullOrEmpty(image.pathSelected))
					{
						resource = image.pathSelected;
						image.dataSelected = syvelin.Storage.Data.Eden.LoadImage(m_dbPath, resource, false);
					}
				}
			}
			catch (System.Exception e)
			{
				Console.WriteLine(e);
				
				 throw new syvelinException(EError.Failed, "Can not load resource " + resource);
			}
		}
		
		/// <summary>
		/// Indexes a component under its reference in m_scene.components, a multimap where each key
		/// holds every instance added for that reference, with no check for repeats. Each tag also
		/// indexes it in componentsTags, and logic components are added to logicComponents under
		/// the same reference.
		/// </summary>
		private void scene_update_component_reference(string reference, SceneGraph.Base item)
		{
			if (m_scene.components.ContainsKey(reference))
			{
				List<SceneGraph.Base> components = m_scene.components[reference];
					
				components.Add(item);
			}
			else
			{
				List<SceneGraph.Base> components = new List<SceneGraph.Base>();
					
				components.Add(item);
					
				m_scene.components.Add(reference, components);
			}
			
			if (item.tags != null)
			{
				for (int i = 0; i < item.tags.Length; i++)
				{
					scene_update_component_tags_reference(item.tags[i], item);
				}
			}
			
			if (item.isLogicComponent == true)
			{
				scene_update_logic_component_reference(reference, item);
			}
		}

		/// <summary>
		/// Same multimap pattern, creating the list on first use.
		/// </summary>
		private void scene_update_logic_component_reference(string reference, SceneGraph.Base item)
		{
			if (m_scene.logicComponents.ContainsKey(reference))
			{
				List<SceneGraph.Base> logicComponents = m_scene.logicComponents[reference];
					
				logicComponents.Add(item);
			}
			else
			{
				List<SceneGraph.Base> logicComponents = new List<SceneGraph.Base>();
					
				logicComponents.Add(item);
					
				m_scene.logicComponents.Add(reference, logicComponents);
			}
		}

		/// <summary>
		/// Keyed by tag, so one component lands in one list per tag, and a tag repeated within one
		/// component adds it twice to that list.
		/// </summary>
		private void scene_update_component_tags_reference(string reference, SceneGraph.Base item)
		{
			if (m_scene.componentsTags.ContainsKey(reference))
			{
				List<SceneGraph.Base> components = m_scene.componentsTags[reference];
					
				components.Add(item);
			}
			else
			{
				List<SceneGraph.Base> components = new List<SceneGraph.Base>();
					
				components.Add(item);
					
				m_scene.componentsTags.Add(reference, components);
			}
		}

		/// <summary>
		/// Dictionary.Add throws on an id already present, so every caller in this class checks
		/// m_scene.images.ContainsKey first.
		/// </summary>
		private void scene_add_reference_image(SceneGraph.Base node, string id, SceneGraph.SourceImage image)
		{
			m_scene.images.Add(id, image);
		}
	}
}
