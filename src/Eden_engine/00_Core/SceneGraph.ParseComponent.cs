/*
 * Builds one scene-graph node from a component's type string and its JSON settings dictionary, as
 * part of the partial SceneGraph class. A single switch on the type picks the node class,
 * constructs it against m_scene, calls Init, and then copies that type's settings onto it.
 * Settings that name other components become node objects through parse_global_component or its
 * no-duplicates variant, and several cases also register those links with
 * scene_update_component_reference. Exceptions inside the switch are caught and printed, so a bad
 * entry returns whatever child held at that moment. Any non-null result finally gets its
 * usertitle.
 */
namespace syvelin.Eden
{
	public partial class SceneGraph
	{
		/// <summary>
		/// Returns the node for one component, or null when a case throws before it assigns child.
		/// Keys are read with the dictionary indexer, which throws KeyNotFoundException for an
		/// absent key, so any key read without a ContainsKey guard is in effect required for that
		/// type. The closing catch turns such a miss into a printed exception and a null result.
		/// Example: a "switch" entry without a "reversed" key throws inside its case, is printed,
		/// and the method returns null.
		/// </summary>
		private SceneGraph.Base
		parse_component
		( string								type
		, System.Collections.Generic.Dictionary< string
		                                       , object
		                                       >			/* readonly */
		                                         jsonRefComponet
		)
		{
			/* var */	SceneGraph.Base	child	= null;
			// One try covers every case. The rgb-light and huelight cases assign child right after
			// Init, so an exception later in those cases still returns the partly configured
			// light. All other cases assign child as their last step, so a throw there leaves
			// child null.
			try	{
				// Type names are matched exactly and case-sensitively. An unlisted type falls to
				// the default branch and yields an Unknown node rather than null.
				switch (type)	{
				// A check-in owns two lists, readers and zones. Both are filled from uids that are
				// resolved to components through parse_global_component rather than built here
				// from inline JSON.
				case	"access_control_checkin":
					{
						/* var */	SceneGraph.CheckIn	checkIn	= new SceneGraph.CheckIn(m_scene);
						checkIn.Init();
						// The whole readers block is skipped when the key is absent, leaving the
						// list as Init created it.
						if ( jsonRefComponet.ContainsKey("gui/readers")	)
						{
							System.Collections.Generic.List<object>	readers	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/readers"
								] as object );
							// When GetArray yields null, the value is read as text and, if not
							// empty, parsed with ParseAsArray. This accepts both an inline array
							// and a string holding its JSON text. An empty string leaves readers
							// null, so the key is then ignored.
							if ( readers	==	null )	{
								string	readersString	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/readers"
									] );
								if ( !string.IsNullOrEmpty(readersString)	)	{
									readers	= syvelinJson.ParseAsArray(readersString);
								}
							}
							if ( readers	!=	null )	{
								// Each element is a node whose "UId" names another component.
								// Every element has its own try, so one bad entry, such as a node
								// lacking "UId", is printed and skipped while the remaining
								// readers are still added.
								for	( int i	= 0
									; i	<	readers.Count
									; i++
									)
								{
									try	{
										/* var */	System.Collections.Generic.Dictionary
													<string, object>	reader	=
														syvelinJson.GetNodeAt(readers, i);
										/* var */	string	uid	=
												syvelinJson.GetValueAsString(reader["UId"]);
										/* var */	SceneGraph.AccessControlReader
												accessControlReader	=
													parse_global_component(uid) as
													SceneGraph.AccessControlReader;
										// The as cast yields null when the uid resolves to
										// something other than an AccessControlReader, and that
										// null is still added. The list can therefore contain null
										// entries at the positions of such uids.
										checkIn.readers.Add(accessControlReader);
									} catch (System.Exception e)	{
										System.Console.WriteLine(e.Message);
									}
								}
							}
						}
						// Zones use the same array-or-text handling and per-entry try as the
						// readers above.
						if ( jsonRefComponet.ContainsKey("gui/zones")	)
						{
							System.Collections.Generic.List<object>	zones	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/zones"
								] as object );
							if ( zones	==	null )	{
								string	zonesString	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/zones"
									] );
								if ( !string.IsNullOrEmpty(zonesString)	)	{
									zones	= syvelinJson.ParseAsArray(zonesString);
								}
							}
							if ( zones	!=	null )	{
								for	( int i	= 0
									; i	<	zones.Count
									; i++
									)
								{
									try	{
										/* var */	System.Collections.Generic.Dictionary
													<string, object>	reader	=
														syvelinJson.GetNodeAt(zones, i);
										/* var */	string	uid	=
												syvelinJson.GetValueAsString(reader["UId"]);
										/* var */	SceneGraph.AccessControlZone
												accessControlReader	=
													parse_global_component(uid) as
													SceneGraph.AccessControlZone;
										// The variable named accessControlReader holds a zone
										// here. A uid that resolves to another type adds null to
										// zones, because the as cast gives null.
										checkIn.zones.Add(accessControlReader);
									} catch (System.Exception e)	{
										System.Console.WriteLine(e.Message);
									}
								}
							}
						}
						child	= checkIn;
					}	break;
				// A zone links to its gates by uid. It uses the same array-or-text parsing and
				// per-entry error handling as the check-in lists.
				case	"access_control_zone":
					{
						/* var */	SceneGraph.AccessControlZone	zone	= new SceneGraph.AccessControlZone(m_scene);
						zone.Init();
						if ( jsonRefComponet.ContainsKey("gui/gates")	)
						{
							System.Collections.Generic.List<object>	gates	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/gates"
								] as object );
							if ( gates	==	null )	{
								string	gatesString	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/gates"
									] );
								if ( !string.IsNullOrEmpty(gatesString)	)	{
										gates	= syvelinJson.ParseAsArray(gatesString);
								}
							}
							if ( gates	!=	null )	{
								for	( int i	= 0
									; i	<	gates.Count
									; i++
									)
								{
									try	{
										/* var */	System.Collections.Generic.Dictionary
													<string, object>	reader	=
														syvelinJson.GetNodeAt(gates, i);
										/* var */	string	uid	=
												syvelinJson.GetValueAsString(reader["UId"]);
										/* var */	SceneGraph.AccessControlGate
												accessControlReader	=
													parse_global_component(uid) as
													SceneGraph.AccessControlGate;
										// A uid resolving to anything but an AccessControlGate
										// adds null to gates, through the as cast.
										zone.gates.Add(accessControlReader);
									} catch (System.Exception e)	{
										System.Console.WriteLine(e.Message);
									}
								}
							}
						}
						child	= zone;
					}	break;
				// A gate links to readers exactly as a check-in does. Readers are resolved by uid
				// and added in list order.
				case	"access_control_gate":
					{
						/* var */	SceneGraph.AccessControlGate	gate	= new SceneGraph.AccessControlGate(m_scene);
						gate.Init();
						if ( jsonRefComponet.ContainsKey("gui/readers")	)
						{
							System.Collections.Generic.List<object>	readers	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/readers"
								] as object );
							if ( readers	==	null )	{
								string	readersString	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/readers"
									] );
								if ( !string.IsNullOrEmpty(readersString)	)	{
									readers	= syvelinJson.ParseAsArray(readersString);
								}
							}
							if ( readers	!=	null )	{
								for	( int i	= 0
									; i	<	readers.Count
									; i++
									)
								{
									try	{
										/* var */	System.Collections.Generic.Dictionary
													<string, object>	reader	=
														syvelinJson.GetNodeAt(readers, i);
										/* var */	string	uid	=
												syvelinJson.GetValueAsString(reader["UId"]);
										/* var */	SceneGraph.AccessControlReader
												accessControlReader	=
													parse_global_component(uid) as
													SceneGraph.AccessControlReader;
										// Non-reader results add null here as well, so
										// gate.readers keeps one entry per element that did not
										// throw.
										gate.readers.Add(accessControlReader);
									} catch (System.Exception e)	{
										System.Console.WriteLine(e.Message);
									}
								}
							}
						}
						child	= gate;
					}	break;
				// Readers take no settings in this method. They become plain nodes that check-ins
				// and gates reference through their uids.
				case	"access_control_reader":
					{
						/* var */	SceneGraph.AccessControlReader	reader	= new SceneGraph.AccessControlReader(m_scene);
						reader.Init();
						child	= reader;
					}	break;
				// Groups take no settings here beyond Init and the shared usertitle.
				case	"group":
					{
						/* var */	SceneGraph.Group	group	= new SceneGraph.Group(m_scene);
						group.Init();
						child	= group;
					}	break;
				case	"switch":
					{
						/* var */	SceneGraph.Switch	aSwitch	= new SceneGraph.Switch(m_scene);
						aSwitch.Init();
						// "reversed" is required: the indexer throws when it is absent. bool.Parse
						// accepts only "true" or "false", ignoring letter case and surrounding
						// whitespace, so any other text aborts the case and the method returns
						// null.
						aSwitch.reversed	=
							bool.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"reversed"
								] ) );
						if ( jsonRefComponet.ContainsKey("gui/mode")	)
						{
							// Only "toggle", "on" and "off" change switchMode, matched
							// case-sensitively. Any other value, or a missing key, leaves
							// switchMode as Init set it.
							switch	(syvelinJson.GetValueAsString(jsonRefComponet["gui/mode"]))	{
							case	"toggle":
								aSwitch.switchMode	= SceneGraph.ESwitchMode.Normal;
								break;
							case	"on":
								aSwitch.switchMode	= SceneGraph.ESwitchMode.SendOnlyOn;
								break;
							case	"off":
								aSwitch.switchMode	= SceneGraph.ESwitchMode.SendOnlyOff;
								break;
							}
						}
						child	= aSwitch;
					}	break;
				case	"goto":
					{
						/* var */	SceneGraph.GoTo	command	= new SceneGraph.GoTo(m_scene);
						command.Init();
						/* var */	int	idItem	= -1;
						// Both "gui/menu_item_id" and "gui/tab_item_id" must exist, since the
						// indexer runs before the parse. int.TryParse writes 0 when it fails. A
						// non-numeric id therefore ends up as 0, not the -1 it started with.
						int.TryParse
						( syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"gui/menu_item_id"
							] )
						, out idItem );
						/* var */	int	idTabItem	= -1;
						int.TryParse
						( syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"gui/tab_item_id"
							] )
						, out idTabItem );
						// x receives the menu item id and y the tab item id. Example: "3" and "1"
						// give x = 3 and y = 1.
						command.x = idItem;
						command.y = idTabItem;
						child	= command;
					}	break;
				case	"lock":
					{
						/* var */	SceneGraph.Lock	_lock	= new SceneGraph.Lock(m_scene);
						_lock.Init();
						// "reversed" follows the same strict bool.Parse rule as for a switch.
						// "password" is also required and is stored as the text GetValueAsString
						// returns.
						_lock.reversed	=										// <<bool>>
							bool.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"reversed"
								] ) );
						_lock.password	= syvelinJson.GetValueAsString(jsonRefComponet["password"]);
						if ( jsonRefComponet.ContainsKey
							( "gui/passwordrequest" )	)
						{	// <<always> or <activation> or <deactivation>>
							// The value is lowered before matching, so "Always" and "ALWAYS" both
							// select Always. Text other than the three names maps to Unknown. A
							// missing key leaves passwordRequest as Init set it.
							switch	( jsonRefComponet["gui/passwordrequest"]
									.ToString().ToLower())
							{
							case	"always":
								_lock.passwordRequest	=
									SceneGraph
									.ELockPasswordRequest.Always;
								break;
							case	"activation":
								_lock.passwordRequest	=
									SceneGraph
									.ELockPasswordRequest.Activation;
								break;
							case	"deactivation":
								_lock.passwordRequest	=
									SceneGraph
									.ELockPasswordRequest.Deactivation;
								break;
							default:
								_lock.passwordRequest
									=
									SceneGraph
									.ELockPasswordRequest.Unknown;
								break;
							}
						}
						// The text-entry link is resolved only when the value is non-empty and is
						// not "none" in any letter case. The result is cast to TextEntry, so a
						// link to another node type leaves dynamicPassword null.
						if ( jsonRefComponet.ContainsKey("gui/textentry")	&&	//	<<string>>
								!string.IsNullOrEmpty
								( jsonRefComponet
								[	"gui/textentry"
								] .ToString())	&&
								(jsonRefComponet
								[	"gui/textentry"
								] .ToString()		.ToLower()
									!= "none")
							)	{
		// Parameter that saves the uid of the component 'TextEntry' needed to request a password
		// Este parámetro guarda el id del componente 'TextEntry' necesario para solicitar la contraseña 
							_lock.dynamicPassword	=
								parse_global_component_wihtout_duplicates
								(jsonRefComponet["gui/textentry"].ToString())
								as
								SceneGraph.TextEntry;
						}
						child	= _lock;
					}	break;
				case	"pulse":
					{
						/* var */	SceneGraph.Pulse	pulse	= new SceneGraph.Pulse(m_scene);
						pulse.Init();
						// A pulse requires "reversed", parsed with bool.Parse. A missing key or
						// text other than true/false drops the node.
						pulse.reversed	=
							bool.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"reversed"
								] ) );
						child	= pulse;
					}	break;
				case	"shutter":
					{
						/* var */	SceneGraph.Shutter	shutter	= new SceneGraph.Shutter(m_scene);
						shutter.Init();
						child	= shutter;
					}	break;
				// Every slider key is optional, and an absent one keeps the Init value. Floats use
				// InvariantCulture, so "0.5" reads as one half whatever the machine locale. A
				// malformed number or a non-integer "digits" throws and the method returns null.
				case	"slider":
					{
						/* var */	SceneGraph.Slider	slider	= new SceneGraph.Slider(m_scene);
						slider.Init();
						if ( jsonRefComponet.ContainsKey("nolabel")	)
						{	// <bool> ::	Optional
							slider.noLabel	=
								bool.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"nolabel"
									] ) );
						}
						if ( jsonRefComponet.ContainsKey("min")	)
						{	// <float> ::	Optional
							slider.min	=
								float.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"min"
									] ), System.Globalization
										.CultureInfo
										.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey("max")	)
						{	// <float> ::	Optional
							slider.max	=
								float.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"max"
									] ), System.Globalization
										.CultureInfo
										.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey("step")	)
						{	// <float> ::	Optional
							slider.step	=
								float.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"step"
									] ), System.Globalization
										.CultureInfo
										.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey("suffix")	)
						{	// <string> ::	Optional
							slider.suffix	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"suffix"
								] );
						}
						if ( jsonRefComponet.ContainsKey("digits")	)
						{	// <int> ::	Optional
							slider.digits	=
								int.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"digits"
									] ) );
						}
						// "values" is a list of range nodes. Only their "to" fields are read here,
						// each as a percentage.
						if ( jsonRefComponet.ContainsKey("values")	)
						{
							System.Collections.Generic.List<object>	ranges	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"values"
								] );
							/* var */	float	start	= 0.0f;
							for	( int i	= 0
								; i	<	ranges.Count
								; i++
								)
							{
								/* var */	System.Collections.Generic.Dictionary
												<string, object>	rangeNode	=
													syvelinJson.GetNodeAt
													( ranges, i );
								// Each entry appends the previous upper bound and then its own
								// "to" divided by 100, so ranges holds consecutive from-to pairs
								// as fractions. Example: "to" values 30 and 100 give 0, 0.3, 0.3,
								// 1.0, which is two entries per node.
								slider.ranges.Add(start);
								start	=
									float.Parse
									( syvelinJson.GetValueAsString
										( rangeNode["to"]
										), System.Globalization
											.CultureInfo
											.InvariantCulture ) / 100.0f;
								slider.ranges.Add(start);
							}
						}
						child	= slider;
					}	break;
				case	"combo":
					{
						/* var */	SceneGraph.Combo	combo	= new SceneGraph.Combo(m_scene);
						combo.Init();
						string	_readOnly
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"read-only"
							] );
						// onlyView is true only when "read-only" equals "true" ignoring case. Any
						// other text gives false. The key must exist, and so must "values" below.
						if ( _readOnly.ToLower()
							== bool.TrueString.ToLower() )
						{
							combo.onlyView	= true;
						}	else	{
							combo.onlyView	= false;
						}
						System.Collections.Generic.List<object>	values
							=
							syvelinJson.GetArray
							( jsonRefComponet
							[	"values"
							] );
						for	( int i	= 0
							; i	<	values.Count
							; i++
							)
						{
							/* var */	System.Collections.Generic.Dictionary
											<string, object>	valueNode	=
												syvelinJson.GetNodeAt
												( values, i );
							// Entries without "description" are skipped. descriptions can then be
							// shorter than the JSON list, and its positions no longer match the
							// list's.
							if ( valueNode.ContainsKey("description")	)
							{
								combo.descriptions.Add
								( syvelinJson.GetValueAsString
									( valueNode["description"] ) );
							}
						}
						child	= combo;
					}	break;
				case	"label":
					{
						/* var */	SceneGraph.Label	label
							=
							new SceneGraph.Label(m_scene);
						label.Init();
						child	= label;
					}	break;
				case	"mediacontroller":
					{
						SceneGraph.MediaController	mediaController
							=	new SceneGraph.MediaController(m_scene);
						mediaController.Init();
						// The default device UDN is optional and stays as Init left it when the
						// key is absent.
						if ( jsonRefComponet.ContainsKey("gui/udndevice")	)	{
							mediaController.udnDefaultDevice	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/udndevice"
								] );
						}
						child	= mediaController;
					}	break;
				case	"form":
					{
						/* var */	SceneGraph.Form	form	= new SceneGraph.Form(m_scene);
						form.Init();
						// Each of the three button titles and the form title is optional and
						// copied as text only when its key exists.
						if ( jsonRefComponet.ContainsKey
							( "gui/button1title" )	)
						{
							form.button1Title	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/button1title"
								] );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/button2title" )	)
						{
							form.button2Title	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/button2title"
								] );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/button3title" )	)
						{
							form.button3Title	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/button3title"
								] );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/title" )	)
						{
							form.title	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/title"
								] );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/linkedComponents" )	)
						{
							// Linked components use the same array-or-text parsing as the
							// access-control lists. Each element's "UId" is resolved with no type
							// cast, so any node type can be linked to a form.
							System.Collections.Generic.List<object>
								_components	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/linkedComponents"
								] );
							if ( _components	==	null )	{
								string	componentsJson	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/linkedComponents"
									] );
								if ( !string.IsNullOrEmpty(componentsJson)	)	{
									_components	=
										syvelinJson
										.ParseAsArray(componentsJson);
								}
							}
							if ( _components	!=	null )	{
								for	( int iLinkedComponents	= 0
									; iLinkedComponents		<	_components.Count
									; ++iLinkedComponents
									)
								{
									// A per-entry try means a malformed entry is printed and
									// skipped. The remaining links are still added in order.
									try	{
										/* var */	System.Collections.Generic.Dictionary
													<string, object>	linkedComponentNode
														= syvelinJson.GetNodeAt
															( _components
															,	iLinkedComponents );
										/* var */	string	linkUId
											= syvelinJson.GetValueAsString
											( linkedComponentNode	["UId"] );
										/* var */	SceneGraph.Base
											reference	= parse_global_component(linkUId);
										form.components.Add(reference);
									} catch (System.Exception e)	{
										System.Console.WriteLine(e.Message);
									}
								}
							}
						}
						child	= form;
					}	break;
				case	"timereditor":
					{
						/* var */	SceneGraph.TimerEditor	timereditor
							=
							new SceneGraph.TimerEditor(m_scene);
						timereditor.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/component" ) )
						{
							// The edited component is resolved by uid with no cast, so
							// componentToEdit can be any node type.
							timereditor.componentToEdit	=
								parse_global_component
								( syvelinJson
								.GetValueAsString
									( jsonRefComponet	["gui/component"]
									)
								);
						}
						child	= timereditor;
					}	break;
				case	"powermeter":
					{
						/* var */	SceneGraph.PowerMeter	powermeter
							=
							new SceneGraph.PowerMeter(m_scene);
						powermeter.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/activepower" )	)
						{
							// activePower and activeEnergy accept any resolved node. The two chart
							// links are cast to Chart, so a link to another type leaves that field
							// null.
							powermeter.activePower	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/activepower"]
									)
								);
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/activeenergy" )	)
						{
							powermeter.activeEnergy	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/activeenergy"]
									)
								);
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/powerchart" )	)
						{
							powermeter.powerChart	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/powerchart"]
									) ) as
								SceneGraph.Chart;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/energychart" )	)
						{
							powermeter.energyChart	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/energychart"]
									) ) as
								SceneGraph.Chart;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/maxpower" )	)
						{
							// An empty string keeps maxPower at 0. Otherwise float.TryParse reads
							// the value with the current culture, and a failed parse also writes
							// 0. Example: "1500" gives 1500. maxPower is assigned even in the 0
							// cases, replacing the Init value.
							float	maxPower	= 0.0f;
							if ( ! string.IsNullOrEmpty
								( jsonRefComponet
								[	"gui/maxpower"
								] .ToString()) )	{
								float.TryParse
								( jsonRefComponet
								[	"gui/maxpower"
								] .ToString(), out maxPower );
							}
							powermeter.maxPower	= maxPower;
						}
						child	= powermeter;
					}	break;
				case	"info":
					{
						/* var */	SceneGraph.Info		info	= null;
						/* var */	SceneGraph.Label	label	= null;
						// The "gateway" value decides the node class. "eve-gui", compared ignoring
						// case, builds a Label, and any other value builds an Info. The key is
						// required, and a missing one drops the node.
						if ( syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gateway"
								] ).Equals	(	"eve-gui"
												,	System.StringComparison
													.
														CurrentCultureIgnoreCase
											)	)
						{
							label	= new SceneGraph.Label(m_scene);
							label.Init();
						}	else	{
							info	= new SceneGraph.Info(m_scene);
							info.Init();
						}

		// Parameters for async numeric representation
		// valor de formatos numericos asíncronos

							if(jsonRefComponet.ContainsKey("textFormat"))
							{
								// "textFormat" must be an object whose "format" member is an
								// array. A non-object value or a missing "format" leaves no
								// formats added, with no error.
								System.Collections.Generic.List<object>
									formatlist	= null;
								/* var */	System.Collections.Generic.Dictionary
												<string, object>	_textformat
												= syvelinJson.GetNode
													(jsonRefComponet["textFormat"]);
								if ( _textformat	!=	null )	{
								//	<format>
								if ( _textformat.ContainsKey("format")	)	{	// <<array>>
									formatlist	=
									syvelinJson.GetArray(_textformat["format"]);
								}
								if ( formatlist	!=	null )	{
									for	( int formatId	= 0
										; formatId		<	formatlist.Count
										; ++formatId
										)
									{
										/* var */	System.Collections.Generic.Dictionary
														<string, object>
											formatNode
											= syvelinJson.GetNodeAt
													( formatlist
													, formatId );
										/* var */	SceneGraph.TextFormat
											format
											= new SceneGraph.TextFormat();
										// Every format node needs "decimals", "digits", "div" and
										// "suffix". decimals and digits are parsed as byte, so
										// values above 255 or below 0 throw and the node is lost.
										format	.decimals	= 
										byte.Parse	( syvelinJson
														.GetValueAsString
														( formatNode
														[	"decimals"
														] ) );
										format	.digits		= 
										byte.Parse	( syvelinJson
														.GetValueAsString
														( formatNode
														[	"digits"
														] ) );
										// double.Parse gets no culture argument here, so "div" is
										// read with the current culture, unlike the slider's
										// invariant floats.
										format	.divisor	= 
										double.Parse( syvelinJson
														.GetValueAsString
														( formatNode
														[	"div"
														] ) );
										format	.suffix		= 
														syvelinJson
														.GetValueAsString
														( formatNode
														[	"suffix"
														] );
										// Exactly one of label and info was created above, so each
										// format goes to that node.
										if ( label	!=	null )	{
											label.TextFormat.Add(format);
										}	else if ( info	!=	null )	{
											info.TextFormat.Add(format);
										}
									}
								}
								//	</format>
								}
							}

		// End async numeric values format
		// fin del valor de formatos numericos asíncronos

						if ( label	!=	null )	{
							// The returned child is the Label when the gateway was "eve-gui",
							// otherwise the Info.
							child	= label;
						}	else if ( info	!=	null )	{
							child	= info;
						}
					}	break;
				case	"info-color":
					{
						/* var */	SceneGraph.InfoColor	infocolor
							=
							new SceneGraph.InfoColor(m_scene);
						infocolor.Init();
						// Both "color-0" and "color-1" are required hex strings. A leading "#" is
						// removed before the digits are read in pairs.
						string	_color0	=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"color-0"
							] )	.Replace	(	"#"
										,	string
											.Empty	);
						string	_color1	=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"color-1"
							] )	.Replace	(	"#"
										,	string
											.Empty	);
						// The first three digit pairs are red, green and blue, each converted with
						// base 16. Example: "#FF8000" gives r = 255, g = 128 and b = 0. A string
						// with fewer than six digits makes Substring throw, and the node is lost.
						infocolor.color0.r	=
							System.Convert.ToByte
							( _color0.Substring(0, 2), 16	);
						infocolor.color0.g	=
							System.Convert.ToByte
							( _color0.Substring(2, 2), 16	);
						infocolor.color0.b	=
							System.Convert.ToByte
							( _color0.Substring(4, 2), 16	);
						// Eight or more digits supply alpha from the fourth pair, so "FF800080"
						// gives a = 128. Six or seven digits leave the colour fully opaque at
						// 0xff.
						if (_color0.Length >= 8)	{
							infocolor.color0.a	=
								System.Convert.ToByte
								( _color0.Substring(6, 2), 16	);
						}	else	{
							infocolor.color0.a	= 0xff;
						}
						infocolor.color1.r	=
							System.Convert.ToByte
							( _color1.Substring(0, 2), 16	);
						infocolor.color1.g	=
							System.Convert.ToByte
							( _color1.Substring(2, 2), 16	);
						infocolor.color1.b	=
							System.Convert.ToByte
							( _color1.Substring(4, 2), 16	);
						// color1 follows the same rules as color0, including the opaque default
						// when no alpha pair is given.
						if (_color1.Length >= 8)	{
							infocolor.color1.a	=
								System.Convert.ToByte
								( _color1.Substring(6, 2), 16	);
						}	else	{
							infocolor.color1.a	= 0xff;
						}
						child	= infocolor;
					}	break;
				case	"info-text":
					{
						/* var */	SceneGraph.InfoText	infotext
							=
							new SceneGraph.
								InfoText(m_scene);
						infotext.Init();
						// info-text parses its two colours exactly as info-color does, with the
						// same required keys and the same six-digit minimum.
						string	_color0
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"color-0"
							] )	.Replace	(	"#"
										,	string
											.Empty	);
						string	_color1
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"color-1"
							] )	.Replace	(	"#"
										,	string
											.Empty	);
						infotext.color0.r
							=
							System.Convert.ToByte
							( _color0.Substring(0, 2), 16	);
						infotext.color0.g
							=
							System.Convert.ToByte
							( _color0.Substring(2, 2), 16	);
						infotext.color0.b
							=
							System.Convert.ToByte
							( _color0.Substring(4, 2), 16	);
						if (_color0.Length >= 8)	{
							infotext.color0.a
								=
								System.Convert.ToByte
								( _color0.Substring(6, 2), 16	);
						}	else	{
							infotext.color0.a	= 0xff;
						}
						infotext.color1.r
							=
							System.Convert.ToByte
							( _color1.Substring(0, 2), 16	);
						infotext.color1.g
							=
							System.Convert.ToByte
							( _color1.Substring(2, 2), 16	);
						infotext.color1.b
							=
							System.Convert.ToByte
							( _color1.Substring(4, 2), 16	);
						if (_color1.Length >= 8)	{
							infotext.color1.a
								=
								System.Convert.ToByte
								( _color1.Substring(6, 2), 16	);
						}	else	{
							infotext.color1.a	= 0xff;
						}
						// "text-0" and "text-1" are also required. They are stored as the texts
						// paired with color0 and color1.
						infotext.text0
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet	["text-0"] );
						infotext.text1
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet	["text-1"] );
						child	= infotext;
					}	break;
				case	"tuner":
					{
						/* var */	SceneGraph.Tuner	tuner
							=
							new SceneGraph.
								Tuner(m_scene);
						tuner.Init();
						// A tuner reads the same keys as a slider but tolerates bad values.
						// noLabel uses TryParse, which gives false on bad text, and each numeric
						// key falls back to 0 in its catch, so a bad value never drops the node.
						if ( jsonRefComponet.ContainsKey
							( "nolabel" )	)
						{	// <bool> ::	Optional
							/* var */	bool	_isNoLabel	= false;
							bool.TryParse
							( syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"nolabel"
								] ), out _isNoLabel );
							tuner.noLabel	= _isNoLabel;
						}
						if ( jsonRefComponet.ContainsKey
							( "min" )	)
						{	// <float> ::	Optional
							try	{
								tuner.min	=
									float.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"min"
										] )
									, System.Globalization
										.CultureInfo
										.InvariantCulture );
							} catch	{
								// A malformed min becomes 0 rather than keeping the Init value.
								// The same holds for max, step and digits below.
								tuner.min	= 0.0f;
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "max" )	)
						{	// <float> ::	Optional
							try	{
								tuner.max	=
									float.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"max"
										] )
									, System.Globalization
										.CultureInfo
										.InvariantCulture );
							} catch	{
								tuner.max	= 0.0f;
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "step" )	)
						{	// <float> ::	Optional
							try	{
								tuner.step	=
									float.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"step"
										] )
									, System.Globalization
										.CultureInfo
										.InvariantCulture );
							} catch	{
								tuner.step	= 0.0f;
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "suffix" )	)
						{	// <string> ::	Optional
							tuner.suffix	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"suffix"
								] );
						}
						if ( jsonRefComponet.ContainsKey
							( "digits" )	)
						{	// <int> ::	Optional
							try	{
								tuner.digits	=
									int.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"digits"
										] ) );
							} catch	{
								tuner.digits	=	0;
							}
						}
		// Async numeric values format
						if ( jsonRefComponet.ContainsKey
							( "textFormat" )	)
						{
							// Tuner text formats follow the same structure as those of info and
							// label. Their parse calls are not inside a catch, so a bad format
							// entry does drop the tuner.
							System.
							Collections.Generic.List<object> formatlist	= null
							;
							/* var */	System.Collections.Generic.Dictionary
											<string, object>	_textformat
											= syvelinJson.GetNode
												(jsonRefComponet["textFormat"])
												;
							if ( _textformat	!=	null )	{
							if ( _textformat.ContainsKey
								( "format" )	)
							{
								formatlist	=	// <<array>>
								syvelinJson.GetArray(_textformat["format"]);
							}
							if ( formatlist	!=	null )	{
								for	( int formatId	= 0
									; formatId		<	formatlist.Count
									; ++formatId
									)
								{
									/* var */	System.Collections.Generic
												.Dictionary
												<string, object>	formatNode
												=
												syvelinJson
												.GetNodeAt( formatlist
														, formatId );
									/* var */	SceneGraph
												.TextFormat	format
												= new SceneGraph
														.TextFormat();
									format	.decimals =
									byte.Parse
									( syvelinJson.GetValueAsString
										( formatNode
										[	"decimals"
										] ) );
									format	.digits =
									byte.Parse
									( syvelinJson.GetValueAsString
										( formatNode
										[	"digits"
										] ) );
									format	.divisor =
									double.Parse
									( syvelinJson.GetValueAsString
										( formatNode
										[	"div"
										] ) );
									format	.suffix =
									syvelinJson.GetValueAsString
									( formatNode
									[	"suffix"
									] );
									// Formats are appended in JSON order. The numeric display
									// presumably picks them by position, so the order in the list
									// matters.
									tuner.TextFormat.Add(format);
								}
							}}
						}
						child	= tuner;
					}	break;
				case	"thermostat":
					{
						SceneGraph.Thermostat	thermostat
							= new SceneGraph.
								Thermostat(m_scene);
						thermostat.Init();
						// min, max and step are set to 5, 40 and 0.5 after Init, and each present
						// key replaces its default. Example: only "max": "30" gives a range from 5
						// to 30 in steps of 0.5. The floats are parsed invariantly, and a
						// malformed one drops the node.
						thermostat.min	= 5f;
						thermostat.max	= 40f;
						thermostat.step	= 0.5f;
						if ( jsonRefComponet.ContainsKey
							( "min" )	)
						{
							thermostat.min
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["min"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "max" )	)
						{
							thermostat.max
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["max"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "step" )	)
						{
							thermostat.step
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["step"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey( "textFormat" ) )
						{
							/* var */	System.Collections.Generic.List<object> formatlist	= null;
							/* var */	System.Collections.Generic.Dictionary
											<string, object>	_textformat
											= syvelinJson.GetNode
												(jsonRefComponet["textFormat"]);
							if ( _textformat	!=	null )	{
								if ( _textformat.ContainsKey
									( "format" )	)
								{
									formatlist	=	// <<array>>
									syvelinJson.GetArray(_textformat["format"]);
								}
								if ( formatlist	!=	null	)	{
									for ( int formatId = 0
										; formatId < formatlist.Count
										; ++formatId
										)
									{
										/* var */	System.Collections.Generic.Dictionary<string, object> formatNode = 
												syvelinJson.GetNodeAt( formatlist, formatId );
										// The object initializer fills the same four fields as in
										// the other text-format loops. Any parse failure escapes
										// to the outer catch.
										var format = new SceneGraph.TextFormat()
										{	decimals =
											byte.Parse
											( syvelinJson.GetValueAsString
												( formatNode
												[	"decimals"
												] ) )
										,	digits =
											byte.Parse
											( syvelinJson.GetValueAsString
												( formatNode
												[	"digits"
												] ) )
										,	divisor =
											double.Parse
											( syvelinJson.GetValueAsString
												( formatNode
												[	"div"
												] ) )
										,	suffix =
											syvelinJson.GetValueAsString
											( formatNode
											[	"suffix"
											] )
										};
										thermostat.TextFormat.Add(format);
									}
								}
							}
						}
						child	= thermostat;
					}	break;
				case	"timed-thermostat":
					{
						SceneGraph.TimedThermostat	timedThermostat
							=	new SceneGraph.
									TimedThermostat(m_scene);
						timedThermostat.Init();
						// The timed thermostat uses the same defaults and overrides as the
						// thermostat, but reads no text formats.
						timedThermostat.min	= 5f;
						timedThermostat.max	= 40f;
						timedThermostat.step	= 0.5f;
						if ( jsonRefComponet.ContainsKey
							( "min" )	)
						{
							timedThermostat.min
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["min"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "max" )	)
						{
							timedThermostat.max
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["max"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "step" )	)
						{
							timedThermostat.step
							=
							float.Parse
							( syvelinJson.GetValueAsString
								( jsonRefComponet["step"] )
							, System.Globalization
								.CultureInfo
								.InvariantCulture );
						}
						child	= timedThermostat;
					}	break;
				case	"datepicker":
					{
						SceneGraph.DatePicker	datepicker
							=
							new SceneGraph.
								DatePicker(m_scene);
						// Date pickers take no settings here. Charts reference them through
						// "gui/dateSelector".
						datepicker.Init();
						child	= datepicker;
					}	break;
				case	"ipcamera":
					{
						SceneGraph.IPCamera ipcamera
							= new SceneGraph.
								IPCamera(m_scene);
						ipcamera.Init();
						// useTCP is set to false only when "connection" is "udp" in any case.
						// Other values leave it as Init set it.
						if ( jsonRefComponet.ContainsKey("connection")	)	{
							if (	!string.IsNullOrEmpty
										( jsonRefComponet
										[	"connection"
										] .ToString()
										) &&
										(	jsonRefComponet
										[	"connection"
										] .ToString().ToLower()
												== "udp"	)
								)	{
								ipcamera.useTCP	= false;
							}
							// "buffer" is read only when "connection" is also present. An empty
							// value keeps 500. A non-numeric value becomes 0, because TryParse
							// writes 0 on failure, and a number is used as given.
							if ( jsonRefComponet.ContainsKey
								( "buffer" )	)	{
								/* var */	int buffer	= 500;
								if ( ! string.IsNullOrEmpty
									( jsonRefComponet
									[	"buffer"
									] .ToString()
									) )	{
									int.TryParse
									( jsonRefComponet
									[	"buffer"
									] .ToString(), out buffer );
								}
								ipcamera.buffer	= buffer;
							}
						}
						child	= ipcamera;
					}	break;
				case	"ipcameraimage":
					{
						SceneGraph.IPCameraImage ipcameraImage
							= new SceneGraph.IPCameraImage(m_scene);
						ipcameraImage.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/imagepath" )	)	{
							// The image path is taken with ToString on the raw JSON value, not
							// through GetValueAsString.
							ipcameraImage.url
							=	jsonRefComponet	[	"gui/imagepath"
												] .ToString()
							;
						}
						child	= ipcameraImage;
					}	break;
				case	"web":
					{
						SceneGraph.Web	web = new SceneGraph.Web(m_scene);
						web.Init();
						child	= web;
					}	break;
				case	"dynamicwebpage":
					{
						/* var */	SceneGraph.DynamicWebPage	webPage
							=
							new SceneGraph.
								DynamicWebPage(m_scene);
						webPage.Init();
						// Up to three links are appended in the order link1, link2, link3, only
						// for keys that exist. urls can therefore hold zero to three entries.
						if ( jsonRefComponet.ContainsKey("gui/link1")	)	{
							var link	=
								jsonRefComponet	[	"gui/link1"
												] .ToString();
							webPage.urls.Add(link);
						}
						if ( jsonRefComponet.ContainsKey("gui/link2")	)	{
							webPage.urls.Add
								( jsonRefComponet
								[	"gui/link2"
								] .ToString() );
						}
						if ( jsonRefComponet.ContainsKey("gui/link3")	)	{
							webPage.urls.Add
								( jsonRefComponet
								[	"gui/link3"
								] .ToString() );
						}
						if ( jsonRefComponet.ContainsKey("gui/forcereload")	)	{
							/* var */	bool	force_reload	= false;
							// forceReload becomes false when the text is not a valid bool.
							bool.TryParse
									( jsonRefComponet
									[	"gui/forcereload"
									] .ToString(), out force_reload );
							webPage.forceReload
									= force_reload;
						}
						if ( jsonRefComponet.ContainsKey("gui/reloadtime")	)	{
							/* var */	int	reload_time	= -1;
							// An integer reload time is used as given, and a non-integer becomes
							// 5. An absent key leaves reloadTime as Init set it.
							if ( int.TryParse
									( jsonRefComponet
									[	"gui/reloadtime"
									] .ToString(), out reload_time ) )	{
								webPage.reloadTime
									= reload_time;
							}	else	{
								webPage.reloadTime	= 5;
							}
						}
						child	= webPage;
					}	break;
				case	"rgb-light":
					{
						/* var */	SceneGraph.RGBLight	rgbLight	= new SceneGraph.RGBLight(m_scene);
						rgbLight.Init();
						child	= rgbLight;
						// "gui/switch" must parse as an unsigned integer, for example "17". A new
						// Switch is then built here, given that reference and registered under it,
						// rather than looked up. A value such as "none" fails the parse, and no
						// power switch is attached.
						if ( jsonRefComponet.ContainsKey
							( "gui/switch" )	)
						{
							/* var */	string	switchReference	= syvelinJson.GetValueAsString(jsonRefComponet["gui/switch"]);
							/* var */	uint	switchReferenceId	= 0;
							if ( uint.TryParse(switchReference, out switchReferenceId) )	{
								/* var */	SceneGraph.Switch
												virtualSwitch	= new SceneGraph.Switch(m_scene);
								virtualSwitch.Init();
								virtualSwitch.reference	= switchReference;
								rgbLight.virtualPower	=
									virtualSwitch;
								scene_update_component_reference
								( rgbLight.virtualPower.reference
								, rgbLight.virtualPower );
							}
						}
					}	break;
				case	"huelight":
					{
						/* var */	SceneGraph.HUELight	huelight	= new SceneGraph.HUELight(m_scene);
						huelight.Init();
						child	= huelight;
						if ( jsonRefComponet.ContainsKey
							( "gui/switch" )	)
						{
							/* var */	string	switchReference	= syvelinJson.GetValueAsString(jsonRefComponet["gui/switch"]);
							/* var */	uint	switchReferenceId	= 0;
							// Unlike rgb-light, the huelight looks its switch up with
							// parse_global_component. The same unsigned-integer check applies to
							// the intensity and colour links below.
							if ( uint.TryParse(switchReference, out switchReferenceId) )	{
								huelight.virtualPower	=
									parse_global_component(switchReference) as SceneGraph.Switch;
								scene_update_component_reference(huelight.virtualPower.reference, huelight.virtualPower);
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/intensity" )	)
						{
							/* var */	string	intensityReference
											= syvelinJson.GetValueAsString
												( jsonRefComponet
												[	"gui/intensity"
												] );
							/* var */	uint	intensityReferenceId
											= 0;
							if ( uint.TryParse
									( intensityReference
									, out intensityReferenceId )
								)	{
								// The intensity link is cast to Slider and registered under its
								// own reference.
								huelight.intensity	=
									parse_global_component(intensityReference)
									as
									SceneGraph.Slider;
								scene_update_component_reference
								( huelight.intensity.reference
								, huelight.intensity );
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/rgb" )	)
						{
							/* var */	string	rgbReference
											= syvelinJson.GetValueAsString
											( jsonRefComponet
											[	"gui/rgb"
											] );
							/* var */	uint	rgbReferenceId
											= 0;
							if ( uint.TryParse
									( rgbReference
									, out rgbReferenceId )
								)	{
								// The colour link is cast to RGBLight and registered the same way,
								// so one huelight can reuse an rgb-light node defined elsewhere.
								huelight.color	=
									parse_global_component(rgbReference)
									as
									SceneGraph.RGBLight;
								scene_update_component_reference
								( huelight.color.reference
								, huelight.color	);
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/lighttype" )	)
						{
							/* var */	string	lightTypeRef
										= syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"gui/lighttype"
										] );
							// "rgb" and "white" are matched ignoring case. Anything else sets
							// Unknown, and a missing key leaves lightType as Init set it.
							switch	(lightTypeRef.ToLower())	{
							case	"rgb":
								huelight.lightType
										= SceneGraph.HUELightType.RGB;
								break;
							case	"white":
								huelight.lightType
										= SceneGraph.HUELightType.White;
								break;
							default:
								huelight.lightType
										= SceneGraph.HUELightType.Unknown;
								break;
							}
						}
					}	break;
				case	"scenario":
					{
						/* var */	SceneGraph.Scenario	scenario
							= new SceneGraph.
								Scenario(m_scene);
						scenario.Init();
						// "gateway" is required. Its value feeds the hardware decision below.
						string	gateway_type
							=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gateway"
								] )
							;
						/* var */	System.Collections.Generic.List<object> ghost	= null;
						if ( jsonRefComponet.ContainsKey
							( "ghost" )	)
						{
							ghost	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"ghost"
								] );
						}
						// ghost is null both when the key is absent and when GetArray yields null
						// for its value. In that case only the gateway decides: anything but
						// "eve-ghost", compared ordinally ignoring case, counts as hardware.
						if ( ghost	==	null	)	{
							scenario.isHardware	=
								!gateway_type
								.Equals
								(	"eve-ghost"
								,	System.StringComparison
												.OrdinalIgnoreCase
								);
						}	else	{
							// With a ghost array, hardware also requires that array to be empty.
							// Example: gateway "knx" with "ghost": [] gives true, but the same
							// gateway with one ghost entry gives false.
							scenario.isHardware	=
								ghost.Count == 0 && !gateway_type
								.Equals
								(	"eve-ghost"
								,	System.StringComparison
									.OrdinalIgnoreCase
								);
						}
						child	= scenario;
					} break;
				case	"remoteScenario":
					{
						/* var */	SceneGraph.RemoteScenario	rmtScenario	= new SceneGraph.RemoteScenario(m_scene);
						rmtScenario.Init();
						child	= rmtScenario;
					}	break;
				case	"seeker":
					{
						/* var */	SceneGraph.Seeker	seeker	= new SceneGraph.Seeker(m_scene);
						seeker.Init();
						/* var */	System.Collections.Generic.List<object>	components	= syvelinJson.GetArray(jsonRefComponet["widget/components"]);
						// "widget/components" is required. Its first two entries are taken as the
						// reference strings for prev and next, and a list shorter than two leaves
						// both references unset. Entries beyond the second are ignored.
						if ( ( components	!= null )
							&&(	components.Count >= 2 )
							)	{
							seeker.prev.reference	=
								syvelinJson.GetValueAsString
								( components	[	0
												] );
							seeker.next.reference	=
								syvelinJson.GetValueAsString
								( components	[	1
												] );
							// Each reference is registered twice, once with its button node and
							// once with the seeker itself. The order is prev, next, then the
							// seeker for each.
							scene_update_component_reference
							( seeker.prev.reference, seeker.prev );
							scene_update_component_reference
							( seeker.next.reference, seeker.next );
							scene_update_component_reference
							( seeker.prev.reference, seeker );
							scene_update_component_reference
							( seeker.next.reference, seeker );
						}
						child	= seeker;
					}	break;
				case	"dimmer":
					{
						/* var */	SceneGraph.Dimmer	dimmer	= new SceneGraph.Dimmer(m_scene);
						dimmer.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/switch" )	)
						{
							// The switch link is skipped when empty or "none" in any case. It is
							// registered with both the switch and the dimmer only when the cast to
							// Switch succeeds.
							if (	!string.IsNullOrEmpty
									(jsonRefComponet
									[	"gui/switch"
									] .ToString())	&&
									(jsonRefComponet
									[	"gui/switch"
									] .ToString()		.ToLower()
										!= "none")
								)	{
								dimmer.power	=
									parse_global_component
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"gui/switch"
										] ) )
									as
									SceneGraph.Switch;
								if ( dimmer.power	!=	null )	{
									scene_update_component_reference
									( dimmer.power.reference
									, dimmer.power	);
									scene_update_component_reference
									( dimmer.power.reference
									, dimmer	);
								}
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/slider" )	)
						{
							// The slider link follows the same rules. It is registered with the
							// slider and with the dimmer only when the cast to Slider succeeds.
							if (	!string.IsNullOrEmpty
									(jsonRefComponet
									[	"gui/slider"
									] .ToString())	&&
									(jsonRefComponet
									[	"gui/slider"
									] .ToString()		.ToLower()
										!= "none")
								)	{
								dimmer.intensity	=
									parse_global_component
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"gui/slider"
										] ) )
										as
									SceneGraph.Slider;
								if ( dimmer.intensity	!=	null )	{
									scene_update_component_reference
									( dimmer.intensity.reference
									, dimmer.intensity	);
									scene_update_component_reference
									( dimmer.intensity.reference
									, dimmer	);
								}
							}
						}
						child	= dimmer;
					}	break;
				case	"favorites":
					{
						/* var */	SceneGraph.Favorites	favorites	= null;
						favorites	= new SceneGraph.
										Favorites(m_scene);
						// Favorites take no settings here beyond Init and the shared usertitle.
						favorites.Init();
						child	= favorites;
					}	break;
				case	"irrigation":
					{
						/* var */	SceneGraph.Irrigation	irrigation	= null;
						irrigation	= new SceneGraph.Irrigation(m_scene);
						irrigation.Init();
		// Parameter that saves linked components are grouped in a list control irrigation
		// Este parámetro guarda los componentes que están vinculados y están agrupados en un control de riego tipo lista
						if ( jsonRefComponet.ContainsKey
							( "gui/linkedcomponents" )	)
						{
							// Linked irrigation zones use the same array-or-text parsing as other
							// lists. There is no per-entry try here, so a malformed entry drops
							// the whole node.
							System.Collections.Generic.List<object>	linkedComponentsList	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/linkedcomponents"
								] );
							if ( linkedComponentsList	==	null )	{
								string	linkedComponentsListValue	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/linkedcomponents"
									] );
								if ( !string.IsNullOrEmpty
									(	linkedComponentsListValue
									)	)	{
									linkedComponentsList	=
										syvelinJson
										.ParseAsArray
										(	linkedComponentsListValue
										);
								}
							}
							if ( linkedComponentsList	!=	null )	{
								/* var */	System.Collections.Generic.Dictionary
											<string, object>	itemNode;
								string	uid;
								for	( int itemId = 0
									; itemId < linkedComponentsList.Count
									; itemId++
									)
								{
									itemNode =
									syvelinJson.GetNodeAt	(	linkedComponentsList
														,	itemId
														);
									uid =
									syvelinJson.GetValueAsString
									( itemNode["UId"] );
									SceneGraph.Switch
										zoneSwitch	= parse_global_component(uid)
									as	SceneGraph.Switch;
									// Only results that cast to Switch are kept. zonesList
									// therefore never holds null, and it can be shorter than the
									// JSON list.
									if ( zoneSwitch	!=	null )	{
										irrigation.zonesList.Add(zoneSwitch);
									}
								}
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/timing" )	)
						{
							// "seconds", in any case, selects Seconds timing. Every other value
							// selects Minutes, and a missing key leaves timingType as Init set it.
							switch	( jsonRefComponet	["gui/timing"].ToString()
									.ToLower()
									)
							{
							case	"seconds":
				irrigation.timingType	= SceneGraph.EIrrigationTimingType.Seconds;
								break;
							default:
				irrigation.timingType	= SceneGraph.EIrrigationTimingType.Minutes;
								break;
							}
						}
						child	= irrigation;
					}	break;
				case	"navigationpad":
					{
						/* var */	SceneGraph.NavigationPad	navigationPad
							=
							new SceneGraph.NavigationPad(m_scene);
						navigationPad.Init();
						// "gui/repeattime" is required and is parsed with the current culture. A
						// number is divided by 10, so "5" gives 0.5. Non-numeric text leaves
						// repeatTime as Init set it.
						float _repeatTime	= -1f;
						string _value
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"gui/repeattime"
							]
							);
						if ( float.TryParse(_value, out _repeatTime) )	{
							navigationPad.repeatTime	= _repeatTime / 10f;
						}
						// The fifteen slot keys map one-to-one to the pad's properties of the same
						// name, and the switch below selects the property by key.
						string[] components	=
								new string[]	{	"gui/up",		"gui/down",		"gui/left",		"gui/right",
													"gui/ok",		"gui/f1",		"gui/f2",		"gui/f3",
													"gui/f4",		"gui/preset1",	"gui/preset2",	"gui/preset3",
													"gui/preset4",	"gui/preset5",	"gui/preset6"
								};
						for	( int i	= 0
							; i	<	components.Length
							; i++
							)
						{
							// Absent keys leave their slot as Init set it. A present key either
							// clears the slot with "none", in any letter case, or resolves the
							// reference.
							if	( ( jsonRefComponet != null)
								&&( jsonRefComponet.ContainsKey( components[i] ) ) )
							{
								string componentRef	=
									syvelinJson.GetValueAsString
									( jsonRefComponet	[	components[i]
														] );
								switch	(components[i])	{
								case	"gui/up":
									if ( componentRef.ToLower()
										!= "none" )	{
										// A resolved node is parented to the pad at once. This
										// line dereferences the result, so the lookup must return
										// a node for the case to finish.
										navigationPad.Up	=
											parse_global_component(componentRef);
										navigationPad
										.Up.SetParent(navigationPad);
									}	else	{
										navigationPad.Up = null;
									}
									break;
								case	"gui/down":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Down	=
											parse_global_component(componentRef);
										navigationPad.Down.SetParent(navigationPad);
									}	else	{
										navigationPad.Down	= null;
									}
									break;
								case	"gui/left":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Left	=
												parse_global_component(componentRef);
										navigationPad.Left.SetParent(navigationPad);
									}	else	{
										navigationPad.Left	= null;
									}
									break;
								case	"gui/right":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Right	=
											parse_global_component(componentRef);
										navigationPad.Right.SetParent(navigationPad);
									}	else	{
										navigationPad.Right	= null;
									}
									break;
								case	"gui/ok":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Ok	=
											parse_global_component(componentRef);
										navigationPad.Ok.SetParent(navigationPad);
									}	else	{
										navigationPad.Ok	= null;
									}
									break;
								case	"gui/f1":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.F1=
											parse_global_component(componentRef);
										navigationPad.F1.SetParent(navigationPad);
									}	else	{
										navigationPad.F1	= null;
									}
									break;
								case	"gui/f2":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.F2	=
											parse_global_component(componentRef);
										navigationPad.F2.SetParent(navigationPad);
									}	else	{
										navigationPad.F2	= null;
									}
									break;
								case	"gui/f3":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.F3	=
											parse_global_component(componentRef);
										navigationPad.F3.SetParent(navigationPad);
									}	else	{
										navigationPad.F3	= null;
									}
									break;
								case	"gui/f4":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.F4	=
											parse_global_component(componentRef);
										navigationPad.F4.SetParent(navigationPad);
									}	else	{
										navigationPad.F4	= null;
									}
									break;
								case	"gui/preset1":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset1	=
											parse_global_component(componentRef);
										navigationPad.Preset1
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset1	= null;
									}
									break;
								case	"gui/preset2":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset2	=
											parse_global_component(componentRef);
										navigationPad.Preset2
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset2	= null;
									}
									break;
								case	"gui/preset3":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset3	=
											parse_global_component(componentRef);
										navigationPad.Preset3
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset3	= null;
									}
									break;
								case	"gui/preset4":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset4	=
											parse_global_component(componentRef);
										navigationPad.Preset4
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset4	= null;
									}
									break;
								case	"gui/preset5":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset5	=
											parse_global_component(componentRef);
										navigationPad.Preset5
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset5	= null;
									}
									break;
								case	"gui/preset6":
									if ( componentRef.ToLower()
										!= "none" )	{
										navigationPad.Preset6	=
											parse_global_component(componentRef);
										navigationPad.Preset6
										.SetParent(navigationPad);
									}	else	{
										navigationPad.Preset6	= null;
									}
									break;
								// The default branch is never reached, because only keys from the
								// array above are switched on.
								default:
									break;
								}
							}
						}
						child	= navigationPad;
					}	break;
				case	"remotecontrol":
					{
						/* var */	SceneGraph.RemoteControl	rmControl
							=
							new SceneGraph.RemoteControl(m_scene);
						rmControl.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/rc_components" )	)
						{
							// Remote-control devices use the array-or-text parsing. There is no
							// per-entry try, so one failing entry ends the case and the method
							// returns null.
							System.Collections.Generic.List<object>
								_components	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/rc_components"
								] );
							if ( _components	==	null )	{
								string	componentsJson	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/rc_components"
									] );
								if ( !string.IsNullOrEmpty(componentsJson)	)	{
									_components	=
										syvelinJson
										.ParseAsArray(componentsJson);
								}
							}
							if ( _components	!=	null )	{
								for	( int iMultimediaDevice	= 0
									; iMultimediaDevice		<	_components.Count
									; ++iMultimediaDevice
									)
								{
									/* var */	System.Collections.Generic.Dictionary
													<string, object>	multimediaDeviceNode
														= syvelinJson.GetNodeAt
															( _components
															,	iMultimediaDevice );
									/* var */	string	uid
											= syvelinJson.GetValueAsString
											( multimediaDeviceNode	["UId"] );
									/* var */	SceneGraph.MultimediaDevice
												multimediaDevice
											=	parse_global_component(uid)
											as	SceneGraph.MultimediaDevice;
									// A uid that resolves to something other than MultimediaDevice
									// adds null to multimediaDevice, through the as cast.
									rmControl.multimediaDevice.Add(multimediaDevice);
								}
							}
						}
						child	= rmControl;
					}	break;
				case	"listview":
					{
						/* var */	SceneGraph.ListView	listview
							=
							new SceneGraph.ListView(m_scene);
						listview.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/filtervalue" )	)
						{
							// The filter value is optional text copied as given.
							listview.filterValue	=
								syvelinJson.GetValueAsString
								( jsonRefComponet	["gui/filtervalue"]
								);
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/linkedComponents" )	)	{
							System.Collections.Generic.List<object>
								_components	=
								syvelinJson.GetArray
								( jsonRefComponet
								[	"gui/linkedComponents"
								] );
							if ( _components	==	null )	{
								string	componentsJson	=
									syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/linkedComponents"
									] );
								if ( !string.IsNullOrEmpty(componentsJson)	)	{
									_components	=
										syvelinJson
										.ParseAsArray(componentsJson);
								}
							}
							if ( _components	!=	null )	{
								for	( int iLinkedComponents	= 0
									; iLinkedComponents		<	_components.Count
									; ++iLinkedComponents
									)
								{
									/* var */	System.Collections.Generic.Dictionary
													<string, object>	linkedComponentNode
														= syvelinJson.GetNodeAt
															( _components
															,	iLinkedComponents );
									/* var */	string	linkUId
											= syvelinJson.GetValueAsString
											( linkedComponentNode	["UId"] );
									/* var */	SceneGraph.Base
										reference	= parse_global_component(linkUId);
										// Links go through AddComponent rather than a direct list
										// add. Each element's "UId" is resolved without a cast,
										// and a failing entry drops the whole listview.
										listview.AddComponent(reference);
								}
							}
						}
						child	= listview;
					}	break;
				case	"clima":
					{
						/* var */	SceneGraph.Clima	clima
							=
							new SceneGraph.Clima(m_scene);
						clima.Init();
						// Every clima link follows one rule. It is skipped when absent or "none"
						// in any case, and otherwise resolved and cast to the type its field
						// expects, so a link to a different node type leaves that field null.
						if ( jsonRefComponet.ContainsKey
							( "gui/temperature" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/temperature"] )
							.ToLower()!= "none"
							)	{
							clima.temperature	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/temperature"]
									) ) as
								SceneGraph.Info;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/thermostat" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/thermostat"] )
							.ToLower()!= "none"
							)	{
							// The thermostat link fills setPoint, cast to Thermostat. Mode, fan
							// speed, vane positions and season are all cast to Combo.
							clima.setPoint	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/thermostat"]
									) ) as
								SceneGraph.Thermostat;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/mode" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/mode"] )
							.ToLower()!= "none"
							)	{
							clima.mode	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/mode"]
									) ) as
								SceneGraph.Combo;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/fanspeed" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/fanspeed"] )
							.ToLower()!= "none"
							)	{
							clima.fanSpeed	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/fanspeed"]
									) ) as
								SceneGraph.Combo;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/vvanepos" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/vvanepos"] )
							.ToLower()!= "none"
							)	{
							clima.verticalVanePosition	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/vvanepos"]
									) ) as
								SceneGraph.Combo;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/hvanepos" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/hvanepos"] )
							.ToLower()!= "none"
							)	{
							clima.horizontalVanePosition	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/hvanepos"]
									) ) as
								SceneGraph.Combo;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/season" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/season"] )
							.ToLower()!= "none"
							)	{
							clima.season	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/season"]
									) ) as
								SceneGraph.Combo;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/timedthermostat" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/timedthermostat"] )
							.ToLower()!= "none"
							)	{
							clima.timedThermostat	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/timedthermostat"]
									) ) as
								SceneGraph.TimedThermostat;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/workingstatus" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/workingstatus"] )
							.ToLower()!= "none"
							)	{
							// workingStatus and onOffSwitch expect Switch nodes, workingSpeed
							// expects an Info, and the "gui/on" and "gui/off" links expect
							// Scenario nodes.
							clima.workingStatus	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/workingstatus"]
									) ) as
								SceneGraph.Switch;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/workingspeed" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/workingspeed"] )
							.ToLower()!= "none"
							)	{
							clima.workingSpeed	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/workingspeed"]
									) ) as
								SceneGraph.Info;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/onoff" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/onoff"] )
							.ToLower()!= "none"
							)	{
							clima.onOffSwitch	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/onoff"]
									) ) as
								SceneGraph.Switch;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/on" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/on"] )
							.ToLower()!= "none"
							)	{
							clima.powerOnScenario	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/on"]
									) ) as
								SceneGraph.Scenario;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/off" )	&& syvelinJson
							.GetValueAsString
								( jsonRefComponet	["gui/off"] )
							.ToLower()!= "none"
							)	{
							clima.powerOffScenario	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/off"]
									) ) as
								SceneGraph.Scenario;
						}
						child	= clima;
					}	break;
				case	"multimediadevice":
					{
						/* var */	SceneGraph.MultimediaDevice	multimediaDevice
							=
							new SceneGraph.MultimediaDevice(m_scene);
						multimediaDevice.Init();
						try
						{
							// hideIcon is true only for "true" ignoring case. Any exception,
							// including a missing "gui/hideicon" key, is caught here and gives
							// false, so this key alone is optional.
							if ( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/hideicon"
									] ) .ToLower()
								== bool.TrueString.ToLower() )	{
								multimediaDevice.hideIcon	= true;
							}	else	{
								multimediaDevice.hideIcon	= false;
							}}
							catch	(System.Exception)
							{
							multimediaDevice.hideIcon	= false;
						}
						// "gui/title", "gui/main", "gui/key" and "gui/more" are all required. A
						// missing one throws outside the local try and drops the node.
						multimediaDevice.title	=
							syvelinJson.GetValueAsString
							(jsonRefComponet	["gui/title"]);
						string navigator	=
							syvelinJson.GetValueAsString
							( jsonRefComponet	["gui/main"]
							);
						// "none" clears the navigator. Otherwise the reference is resolved, and
						// the result is parented to the device only when it is a NavigationPad.
						if ( navigator.ToLower()	!=	"none" )	{
							multimediaDevice.navigator	=
								parse_global_component(navigator)
								as	SceneGraph.NavigationPad;
							if ( multimediaDevice.navigator
								!= null )	{
								multimediaDevice
								.navigator.SetParent(multimediaDevice);
							}
						}	else	{
							multimediaDevice.navigator	= null;
						}
						if ( ( syvelinJson
								.GetValueAsString
								( jsonRefComponet	["gui/key"] )
							.ToLower()
							!= "none"
							)	)	{
							// The key link is handled like the navigator but cast to KeyPad, and
							// it is parented only when that cast succeeds.
							multimediaDevice.keyPad	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/key"]
									) ) as
								SceneGraph.KeyPad;
							if ( multimediaDevice.keyPad	!=	null )	{
								multimediaDevice
								.keyPad.SetParent(multimediaDevice);
							}
						}	else	{
							multimediaDevice.keyPad	=	null;
						}
						string more
							=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"gui/more"
							] );
						if ( more.ToLower()	!=	"none" )	{
							// more takes any node type and is parented whenever the lookup returns
							// a node.
							multimediaDevice.more	=
								parse_global_component
								( more );
							if ( multimediaDevice.more	!=	null )	{
								multimediaDevice.more.SetParent(multimediaDevice);
							}
						}	else	{
							multimediaDevice.more	=	null;
						}
						child	= multimediaDevice;
					}	break;
				case	"keypad":
					{
						/* var */	SceneGraph.KeyPad	keyPad
							=
							new SceneGraph.KeyPad(m_scene);
						keyPad.Init();
						// The twelve keys are read in the order K1 to K9, KA, K0, KB. Each
						// produces exactly one Keys entry, so a Keys position follows this array
						// order. Example: Keys[9] is the KA slot and Keys[10] the K0 slot.
						string[] componentsList
							=
							new string[]	{	"gui/K1",	"gui/K2",	"gui/K3",
												"gui/K4",	"gui/K5",	"gui/K6",
												"gui/K7",	"gui/K8",	"gui/K9",
												"gui/KA",	"gui/K0",	"gui/KB"
											};
						foreach ( string component in componentsList )	{
							// Any exception for a key, such as a missing key or a lookup that
							// returns null, is caught and adds null. This keeps the positions
							// aligned with the array above.
							try	{
								string componentRef	=
									syvelinJson.GetValueAsString
									( jsonRefComponet	[	component
														]
									);
		//  Read a component
								if ( componentRef.ToLower()	!=	"none" )	{
									/* var */	SceneGraph.Base	keypad
										= parse_global_component(componentRef);
									// SetParent runs before the type check, so a node of an
									// unsupported type still gets the keypad as parent even though
									// its slot receives null.
									keypad.SetParent(keyPad);
									// Only Scenario, Pulse and Switch nodes are kept as keys. Any
									// other type stores null in its position.
									if ( ! ( keypad is SceneGraph.Scenario )
										&& !( keypad is SceneGraph.Pulse )
										&& !( keypad is SceneGraph.Switch )
									)	{
										// Parameters 'null' from which Key does not receive a direct [or compatible] component.
										// Parámetros 'null' a los que una tecla no le recibe un componente directo [o compatible]
										keyPad.Keys.Add(null);
									}	else	{
										keyPad.Keys.Add(keypad);
									}
								}	else	{
		//  no component
		// Parameters 'null' from which Key does not receive a direct [or compatible] component.
		// Parámetros 'null' a los que una tecla no le recibe un componente directo [o compatible]
									keyPad.Keys.Add(null);
								}
							} catch (System.Exception) {
								//	Parameters 'null' from which Key does not receive a direct [or compatible] component.
								//	Parámetros 'null' a los que una tecla no le recibe un componente directo [o compatible]
								keyPad.Keys.Add(null);
							}
						}
						child	= keyPad;
					}	break;
				case	"bargraph":
					{
						// helper_bargraph holds the bar graph in item together with the callbacks
						// that are hooked to its data node. The subscribed delegate refers to h,
						// so the helper lives as long as that subscription.
						helper_bargraph	h	= new helper_bargraph();
						h.item	= new SceneGraph.BarGraph(m_scene);
						h.item.Init();
						// "gui/components" is required. It may be an array, whose first element's
						// "value" names the data node, or plain text naming it directly.
						System.Collections.Generic.
							List<object> _comps	=
							syvelinJson.GetArray
							( jsonRefComponet
							[	"gui/components"
							] );
						if ( _comps	!=	null )	{
							if ( _comps.Count >= 1 )	{
								/* var */	System.Collections.Generic.Dictionary
											<string, object>	metricNode
												= syvelinJson.GetNodeAt
													( _comps, 0 );
								h.item
								.data	= parse_global_component
											( syvelinJson
											.GetValueAsString
												( metricNode
												[	"value"
												] ) ) as
											SceneGraph.Info;
								// The data node is registered under its own reference, and then
								// Callback0 is subscribed to its value changes. The text form
								// below uses Callback1 instead.
								scene_update_component_reference
								( h.item.data.reference
								, h.item.data );
								h.item	.data.onValueChangeCallback	+=
								new SceneGraph.Base.
									PtrOnValueChangeCallback(h.Callback0);
							}
						}	else	{
							string _comp	=
									jsonRefComponet	["gui/components"]
											.ToString();
							// An empty text value leaves data unset, and no callback is
							// subscribed.
							if ( ! string.IsNullOrEmpty(_comp)	)	{
								h.item
								.data	= parse_global_component(_comp)
										as	SceneGraph.Info;
								scene_update_component_reference
								( h.item.data.reference
								, h.item.data );
								h.item	.data.onValueChangeCallback	+=
								new SceneGraph.Base.
									PtrOnValueChangeCallback(h.Callback1);
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/range-min" )	)
						{
							// The range bounds are floats parsed invariantly. bars, mode and
							// direction are integers via int.Parse, and a malformed value of any
							// of them drops the node.
							h.item.min	=
								float.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/range-min"
									] )
								, System.Globalization
									.CultureInfo
									.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/range-max" )	)
						{
							h.item.max	=
								float.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/range-max"
									] )
								, System.Globalization
										.CultureInfo
										.InvariantCulture );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/number-bars" )	)	{
							h.item.bars	=
								int.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/number-bars"
									] ) );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/mode" )	)	{
							h.item.mode	=
								int.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/mode"
									] ) );
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/direction" )	)	{
							h.item.direction	=
								int.Parse
								( syvelinJson.GetValueAsString
									( jsonRefComponet
									[	"gui/direction"
									] ) );
						}
						child	= h.item;
					}	break;
				case	"chart":
					{
						SceneGraph.Chart chart	= new SceneGraph.Chart(m_scene);
						chart.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/dateSelector" ) )
						{
							string dateSelector	=
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"gui/dateSelector"
								] );
							// An empty value or "none" clears dateSelector. Otherwise it is
							// resolved and cast to DatePicker, so another node type also leaves it
							// null.
							if ( string.IsNullOrEmpty(dateSelector)	||
								 dateSelector.ToLower() == "none" )	{
								chart.dateSelector	= null;
							}	else	{
								chart.dateSelector	=
									parse_global_component(dateSelector)
									as	SceneGraph.DatePicker;
							}
						}
						if ( jsonRefComponet.ContainsKey
								( "gui/view" )	)
						{
							string viewSelector	=
								syvelinJson.GetValueAsString
								( jsonRefComponet	["gui/view"]
								);
							// The view selector follows the same rule, cast to Combo.
							if ( string.IsNullOrEmpty(viewSelector)	||
								 viewSelector.ToLower() == "none" )	{
								chart.viewSelector	= null;
							}	else	{
								chart.viewSelector	=
									parse_global_component(viewSelector)
									as	SceneGraph.Combo;
							}
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/remoterefreshpulse" )	)
						{
							if ( jsonRefComponet.ContainsKey
								( "gui/remoterefreshpulse" ) )
							{
								// The refresh pulse is cast to Pulse. A link to another node type
								// leaves enableDataReceive null.
								chart.enableDataReceive	=
									parse_global_component
									( syvelinJson.GetValueAsString
										( jsonRefComponet	["gui/remoterefreshpulse"]
										) ) as
									SceneGraph.Pulse;
							}
							// "gui/remoterefreshtime" is read only when "gui/remoterefreshpulse"
							// exists, and it must be an integer or the chart is dropped.
							if ( jsonRefComponet.ContainsKey
								( "gui/remoterefreshtime" ) )
							{
								chart.refreshTime	=
									int.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet	["gui/remoterefreshtime"]
										) );
							}
						}
						if ( jsonRefComponet.ContainsKey
								( "gui/defaultView" )	)
						{
							// "day", "week", "month" and "year" are matched ignoring case.
							// Anything else sets Unknown, and a missing key keeps the Init value.
							switch	(
									jsonRefComponet	["gui/defaultView"]
										.ToString().ToLower()
								)
							{
							case	"day":
								chart.defaultView	=
									SceneGraph
									.EChartViewType.Day;
								break;
							case	"week":
								chart.defaultView	=
									SceneGraph
									.EChartViewType.Week;
								break;
							case	"month":
								chart.defaultView	=
									SceneGraph
									.EChartViewType.Month;
								break;
							case	"year":
								chart.defaultView	=
									SceneGraph
									.EChartViewType.Year;
								break;
							default:
								chart.defaultView	=
									SceneGraph
									.EChartViewType.Unknown;
								break;
							}
						}
						child	= chart;
					}	break;
				case	"browser":
					{
						SceneGraph.Browser	browser
							= new SceneGraph.
								Browser(m_scene);
						browser.Init();
						// "url/browser-url" is required and is stored as given.
						browser.url	=
							syvelinJson.GetValueAsString
							( jsonRefComponet
							[	"url/browser-url"
							] );
						child	= browser;
					}	break;
				case	"textentry":	{
						/* var */	SceneGraph.TextEntry	textEntry	= new SceneGraph.TextEntry(m_scene);
						// The info link is optional. It is cast to Info, so another type leaves
						// infoValue null.
						if ( jsonRefComponet != null
							&& jsonRefComponet.ContainsKey("gui/info")	)	{	// Optional
							textEntry.infoValue	=
								parse_global_component
								( syvelinJson.GetValueAsString
									( jsonRefComponet	["gui/info"]
									) ) as
								SceneGraph.Info;
						}
						if ( jsonRefComponet.ContainsKey
							( "gui/md5" )	)
						{	// Parameter not mandatory
							/* var */	bool	is_md5_entry	= false;
							// isMd5Entry is set only when "gui/md5" exists. Invalid bool text
							// gives false.
							if ( bool.TryParse
								( jsonRefComponet	["gui/md5"]
								.ToString(), out is_md5_entry
								) )	{
								textEntry.isMd5Entry	= is_md5_entry;
							}	else	{
								textEntry.isMd5Entry	= false;
							}
						}
						// Init runs here after infoValue and isMd5Entry are set, whereas most
						// cases call it right after construction. Keep this order when adding
						// settings.
						textEntry.Init();
						child	= textEntry;
					}	break;
				case	"dynamic":
					{
						/* var */	SceneGraph.Dynamic	dynamic	= new SceneGraph.Dynamic(m_scene);
						// Dynamic nodes take no settings here. Seats reference them through their
						// third component entry.
						dynamic.Init();
						child	= dynamic;
					}	break;
				case	"seat":
					{
						/* var */	SceneGraph.Seat	seat	= new SceneGraph.Seat(m_scene);
						if ( jsonRefComponet != null )	{
							if ( jsonRefComponet.ContainsKey
								( "gui/components" )	)	{
								System.Collections.Generic.List<object>
									_components	=
									syvelinJson.GetArray
									( jsonRefComponet
									[	"gui/components"
									] );
								if ( _components	!=	null )	{
									/* var */	int	i
											= 0;
									/* var */	string	_component
											= string.Empty;
									// foreach casts every element to a dictionary, so an element
									// of another type throws and drops the seat. The position
									// decides the meaning: 0 reads "name", 1 reads "uid" and 2
									// reads "dynamic".
									foreach	(	System	.Collections
												.Generic.Dictionary
													<	string
													,	object
													>
											componentNode in	_components	)
									{
										if ( componentNode
											!= null )	{
											if ( i	== 0 )	{
												_component	=
												syvelinJson
												.GetValueAsString
												( componentNode	[	"name"
																] );
												if ( ! string
														.IsNullOrEmpty(_component))
												{	try	{
														// Each lookup has its own try, so a failing seat
														// link is printed and the others are still
														// attempted.
														seat.seatName	=
								(	parse_global_component	(_component	)
								)	as	SceneGraph.Info;
													}	catch	(	System
																.Exception e )
													{	System
														.Console
														.WriteLine(	e	.Message		)
														;
													}
												}
											}
											if ( i	== 1 )	{
												_component	=
												syvelinJson
												.GetValueAsString
												( componentNode	[	"uid"
																] );
												if ( ! string
														.IsNullOrEmpty(_component))
												{	try	{
														seat.seatID	=
								(	parse_global_component	(_component	)
								)	as	SceneGraph.Info;
													}	catch	(	System
																.Exception e )
													{	System
														.Console
														.WriteLine(	e	.Message		)
														;
													}
												}
											}
											if (i == 2)	{
												_component =
												syvelinJson
												.GetValueAsString
												(componentNode	["dynamic"]);
												if ( ! string
														.IsNullOrEmpty
														(_component))
												{	try
													{
														seat.dynamic	=
														parse_global_component	(	_component	)
															as
													SceneGraph.Dynamic;
													} catch (System.Exception
																						e	)
													{
													System
														.Console
														.WriteLine	(	e	.Message	)
														;
													}
												}
											}
										}
										// i advances for null elements too, so a null at position
										// 0 still makes the next element the uid entry.
										++i;
									}
								}
							}
						}
						// As with the text entry, Init runs only after the seat's links are set.
						seat	.Init();
						child	= seat;
					}	break;
				case	"image":
					{
						/* var */	SceneGraph.Image	image	= new SceneGraph.Image(m_scene);
						image	.Init();
						if ( jsonRefComponet.ContainsKey
							( "gui/src" )	)
						{
							string guiSource	=
								syvelinJson
								.GetValueAsString
								( jsonRefComponet
								[	"gui/src"
								] );
							// An empty "gui/src" leaves the image untouched. Otherwise the id is
							// stored and parse_resource_id turns it into the path.
							if ( ! string.IsNullOrEmpty(guiSource)	)	{
								image	.image.id	= guiSource;
								image	.image.path	= parse_resource_id(image.image.id);
								if ( !string
										.IsNullOrEmpty
										(image
										.image.id)
									)	{
									// Images are shared through m_scene.images, keyed by id. The
									// first node with a given src registers its image with
									// scene_add_reference_image, and later nodes with the same src
									// replace their own image with the stored instance.
									if ( ! m_scene	.images
													.ContainsKey
													(image
													.image.id
													)
										)	{
										scene_add_reference_image
										(	image
										,	image
											.image.id
										,	image
											.image );
									}	else	{
										image	.image	=
												m_scene	.images
														[image.image.id];
									}
								}
							}
						}
						child	= image;
					}	break;
				case	"time":
					{
						/* var */	SceneGraph.Time	time_component	=
											new SceneGraph.Time(m_scene);
						// Time nodes take no settings here beyond Init and the shared usertitle.
						time_component.Init();
						child = time_component;
					}	break;
				case	"weektimer":
					{
						/* var */	SceneGraph.WeekTimer	week_timer	= new SceneGraph.
														WeekTimer(m_scene);
						week_timer.Init();
						// Parameter to make the default timer element
						// Parámetro para construir el elemento como un timer por defecto
						if ( jsonRefComponet.ContainsKey
								( "gui/default" )	)
						{
							// "gui/default" is optional but strict. bool.Parse accepts only true
							// or false, and other text drops the node.
							week_timer.isDefault	=
									bool.Parse
									( syvelinJson.GetValueAsString
										( jsonRefComponet
										[	"gui/default"
										] ) );
						}
						child = week_timer;
					}	break;
				case	"weektimercalendar":
					{
						/* var */	SceneGraph.WeekTimerCalendar weektimercalendar
							= new SceneGraph.WeekTimerCalendar(m_scene);
						// Week-timer calendars take no settings here.
						weektimercalendar.Init();
						child	= weektimercalendar;
					}	break;
				case	"w-thermostat":
					{
						/* var */	SceneGraph.WidgetThermostat	w_Thermostat	= new SceneGraph.WidgetThermostat(m_scene);
						w_Thermostat.Init();
						/* var */	System.Collections.Generic.List<object>	components	= syvelinJson.GetArray(jsonRefComponet["gui/components"]);
						if ( components	!= null )	{
							for ( int i = 0; i < components.Count;  i++)	{
								/* var */	System.Collections.Generic.Dictionary<string, object>	componentNode	= syvelinJson.GetNodeAt(components,	i);
								if ( componentNode.ContainsKey
									( "gui/temperature" )	)
								{
									// Only the reference string is stored. No lookup or
									// registration happens in this case.
									w_Thermostat.temperature.reference	=
										syvelinJson.GetValueAsString
										( componentNode
										[	"gui/temperature"
										] );
									break;
								}
							}
						}
						child	= w_Thermostat;
					}	break;
				case	"widget":
					{
						// "widget/type" picks the widget class. Only "dimmer" is recognised, and
						// every other value yields an Unknown node.
						switch (
								syvelinJson.GetValueAsString
								( jsonRefComponet
								[	"widget/type"
								] ) )
						{
						case	"dimmer":
							{
								/* var */	SceneGraph.WidgetDimmer	widget_dimmer	= new SceneGraph.WidgetDimmer(m_scene);
								widget_dimmer.Init();
								/* var */	System.Collections.Generic.List<object>	components	= syvelinJson.GetArray(jsonRefComponet["widget/components"]);
								if ( components	!= null )	{
									for	( int j	= 0
											; j	<	components.Count
											; ++j
											)
									{
										System.Collections.Generic.
										Dictionary<string, object>	componentNode
											= syvelinJson.GetNodeAt(components,	j);
										if ( componentNode.ContainsKey
											( "switch" )	)
										{
											// The switch entry sets the power reference. When
											// m_jsonComponents holds a raw node under that
											// reference, its "name" and each "icons" entry are
											// copied onto power, with parse_icon binding every
											// icon to the power node.
											widget_dimmer.power.reference	=
												syvelinJson.GetValueAsString
												( componentNode	[	"switch"
																] );
											if ( m_jsonComponents.ContainsKey
												(widget_dimmer.power.reference) )
											{
												System.Collections.Generic.
												Dictionary<string, object>	componentNode2
													= m_jsonComponents[widget_dimmer.power.reference];
												widget_dimmer.power.name	=
													syvelinJson.GetValueAsString
													( componentNode2	[	"name"
																		] );
												System.Collections.Generic.
												List<object>	icons	=
													syvelinJson.GetArray
													( componentNode2	[	"icons"
																		] );
												for ( int i	= 0
													; i		<	icons.Count
													; ++i
													)
												{
													/* var */	SceneGraph.Icon	icon
														= parse_icon
															( syvelinJson.GetNodeAt
																( icons,   i )
															, widget_dimmer.power );
													widget_dimmer
													.power.icons.Add(icon);
												}
											}
										}	else if ( componentNode.ContainsKey
														( "intensity" )
												)
										{
											// The intensity entry sets the intensity reference and
											// copies name and icons from m_jsonComponents in the
											// same way, with the icons bound to the intensity
											// node.
											widget_dimmer.intensity.reference	=
												syvelinJson.GetValueAsString
												( componentNode	[	"intensity"
																] );
											if ( m_jsonComponents.ContainsKey
												(widget_dimmer.intensity.reference) )
											{
												System.Collections.Generic.Dictionary
													<string, object>	componentNode2
													= m_jsonComponents
														[widget_dimmer.intensity.reference];
												widget_dimmer.intensity.name = syvelinJson.GetValueAsString(componentNode2	["name"]);
												System.Collections.Generic.List<object> icons = syvelinJson.GetArray(componentNode2	["icons"]);
												for ( int i	= 0
													; i		< icons.Count
													; ++i
													)
												{
													widget_dimmer.intensity.icons.Add
													( parse_icon
														( syvelinJson.GetNodeAt
															( icons,   i )
														, widget_dimmer.intensity )
													);
													if ( j	== 0 )	{
														break;
													}
												}
											}
										}
									}	}
								// A component entry with neither "switch" nor "intensity" is
								// ignored.
								child	= widget_dimmer;
							}	break;
						default:
							{
								/* var */	SceneGraph.Unknown	unknown	= new SceneGraph.Unknown(m_scene);
								unknown.Init();
								child	= unknown;
							}	break;
					}	break;
					}
				// Unlisted top-level types produce an Unknown node, so only an exception makes the
				// method return null.
				default:
					{
						/* var */	SceneGraph.Unknown	unknown	= new SceneGraph.Unknown(m_scene);
						unknown.Init();
						child	= unknown;
					}	break;
				}
			}	catch( System.Exception e )	{
				// The whole exception is printed, stack trace included, and the method then
				// carries on to the usertitle step.
				System.Console.WriteLine	(e);
			}
			// usertitle applies to any non-null child, including Unknown nodes and lights returned
			// after a partial failure. This step runs outside the try.
			if	(	(	jsonRefComponet	!= null)	&&	(	child	!= null)	&&
					jsonRefComponet.ContainsKey( "usertitle" )
				)	{	/* var */ string _call_usertitle	=
							syvelinJson.GetValueAsString( jsonRefComponet
								[	"usertitle"
								]
							);
				child.usertitle	=	_call_usertitle;
			}
			return	child;
		}
	}
}
