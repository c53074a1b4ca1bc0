/*
 * Builds the scene graph from one of two sources: a project stored in a database (ParseFromDb) or
 * a JSON project string (ParseFromJson). Both begin with Destroy, which rebuilds the Tree root
 * around a fresh Scene, and then fill that scene. The database path reads a server version string,
 * loads the project JSON, finds the named user, maps icon pans, adds fixed components, creates
 * components in two passes and then attaches children to parents, resolves pending GUI links,
 * wires week timers to calendars and finally loads image binaries. The JSON path walks the scene's
 * parameters and its children recursively, creating each component through parse_quantum_component
 * and registering it by reference and tags.
 */
using System;
using System.Collections.Generic;
using syvelin.Storage;

namespace syvelin.Eden
{
	public partial class SceneGraph 
	{
		//Json Storage
		private Dictionary<string,object> 		m_jsonRoot;
		/// <summary>
		/// Entries of Application.iconsPans from the loaded project; ParseFromDb turns each one
		/// into a SourceImage in m_mapIconsPans.
		/// </summary>
		private List<object> 					m_jsonIconsPans;
		/// <summary>
		/// The Users entry whose "name" equals the requested user name; it stays null when no entry
		/// matches, and ParseFromDb then throws.
		/// </summary>
		private Dictionary<string,object> 			m_jsonCurrentUser;
		private string								m_dbPath = string.Empty;
		/// <summary>
		/// Component JSON keyed by UId; when a project repeats a UId, the first entry is kept and
		/// later ones are only logged.
		/// </summary>
		private Dictionary<string, Dictionary<string, object>> 	m_jsonComponents = new Dictionary<string, Dictionary<string, object>>();
		private Dictionary<string, List<SceneGraph.Base>>		m_linkedComponents = new Dictionary<string, List<SceneGraph.Base>>();
		/// <summary>
		/// SourceImage for each icon pan id; an entry with an id already present replaces the
		/// earlier one.
		/// </summary>
		private Dictionary<string,SceneGraph.SourceImage>		m_mapIconsPans = new Dictionary<string, SceneGraph.SourceImage>();
		/// <summary>
		/// Pending links from a GUI component to the references it points at, resolved in
		/// ParseFromDb after the three GUI parse steps.
		/// </summary>
		private Dictionary <SceneGraph.Base, List <string>> 	m_gui_linked_components = new Dictionary <SceneGraph.Base, List <string>>();
		//Server Version
		private int								m_serverV0 	= 0;
		private int 							m_serverV1 	= 0;
		private int 							m_serverV2 	= 0;
		/// <summary>
		/// The version parts default to 0 and the patch to empty; ParseFromDb fills them before it
		/// decides which reference range the global color presets use.
		/// </summary>
		private string							m_serverPatch = string.Empty;
		//Scene Tree Root
		private Tree 							m_root = new Tree();
		//Scene
		private SceneGraph.Scene				m_scene = null;

		/// <summary>
		/// Until init_members runs (through Destroy or InitWithoutParse), scene returns null and
		/// the root tree has no children.
		/// </summary>
		public SceneGraph( )
		{
		}

		//Tree
		private void init_members( )
		{
			// Clearing first leaves the root holding only the new scene, so reloading does not
			// stack scenes under the root.
			m_root.RemoveAllChildren( );
			m_scene = new SceneGraph.Scene( );
			// The scene is initialised before it joins the tree, so its shell and other members
			// exist before any parse step writes to them.
			m_scene.Init( );
			m_root.AddChild( m_scene );
		}
		
		/// <summary>
		/// Always the same Tree instance; loading replaces its children, not the tree itself.
		/// </summary>
		public Tree root
		{
			get
			{
				return m_root;
			}
		}

		//Scene
		public SceneGraph.Scene scene
		{
			// Replaced by a new Scene on every Destroy, so a reference held from before a reload
			// points at the old scene.
			get
			{
				return m_scene;
			}
		}
		
		//Create a scene pars but without deserialize database or json
		private void InitWithoutParse( )
		{
			// Sets up an empty scene with only the shell, giving the shell a fixed reference and
			// registering it so lookups by reference find it.
			this.init_members( );
			m_scene.shell.name = "shell";
			m_scene.shell.reference = "999999";
			scene_update_component_reference( m_scene.shell.reference, m_scene.shell );
		}
		
		/// <summary>
		/// Throws syvelinException when the root, Application, iconsPans, Components or Users node
		/// is missing or the user is not found; every exception is logged by the outer catch and
		/// rethrown.
		/// </summary>
		public void ParseFromDb( string dbPath, string userName, string serverVersion )
		{
			try
			{
				m_serverV0 = 0;
				m_serverV1 = 0;
				m_serverV2 = 0;
				m_serverPatch = string.Empty;
				if ( !string.IsNullOrEmpty( serverVersion ) )
				{
					string[] splits = serverVersion.Split( '.' );
					switch ( splits.Length )
					{
						case 2:	
							if ( !int.TryParse( splits [ 0 ], out m_serverV0 ) )
							{
								m_serverV0 = 0;
							}
							m_serverPatch = splits [ 1 ];
							break;
						case 3:	
							if ( !int.TryParse( splits [ 0 ], out m_serverV0 ) )
							{
								m_serverV0 = 0;
							}
							if ( !int.TryParse( splits [ 1 ], out m_serverV1 ) )
							{
								m_serverV1 = 0;
							}
							m_serverPatch = splits [ 2 ];
							break;
						case 4:	
							if ( !int.TryParse( splits [ 0 ], out m_serverV0 ) )
							{
								m_serverV0 = 0;
							}
							if ( !int.TryParse( splits [ 1 ], out m_serverV1 ) )
							{
								m_serverV1 = 0;
							}
							if ( !int.TryParse( splits [ 2 ], out m_serverV2 ) )
							{
								m_serverV2 = 0;
							}
							m_serverPatch = splits [ 3 ];
							break;
						// Five parts fill the same fields as four parts; the fifth part is not
						// stored.
						case 5:	
							if ( !int.TryParse( splits [ 0 ], out m_serverV0 ) )
							{
								m_serverV0 = 0;
							}
							if ( !int.TryParse( splits [ 1 ], out m_serverV1 ) )
							{
								m_serverV1 = 0;
							}
							if ( !int.TryParse( splits [ 2 ], out m_serverV2 ) )
							{
								m_serverV2 = 0;
							}
							m_serverPatch = splits [ 3 ];
							break;
						// One part, or six or more, keeps all numbers at 0 and stores the whole
						// string as the patch; for example "2016" gives V0=0 and patch "2016".
						default: 
							m_serverPatch = serverVersion;
							break;
					}
				}
				
				//fix for colors... Can not use preset 100,101,102,103,104,105,106,107,108,109,110,111
				bool isOneFourMinus = (m_serverV0 < 3) ? false : ( (m_serverV0 == 3 && m_serverV1 < 2 ) ? false :true );
				
				// Must come before anything writes into m_scene, because it replaces m_scene with
				// a new Scene; Destroy logs and swallows its own exceptions.
				this.Destroy( );
				
				//Get the project
				m_dbPath = dbPath;
				m_jsonRoot = syvelinJson.Parse( syvelin.Storage.Data.Eden.LoadProject( m_dbPath ) );
				// A null parse result means the stored project could not be read as a JSON object.
				if ( m_jsonRoot == null )
				{
					throw new syvelinException( EError.Failed, "No root node found" );
				}
				
				//And now the application node
				Dictionary<string,object> jsonApplication = null;
				if ( m_jsonRoot.ContainsKey( "Application" ))
				{
					jsonApplication = syvelinJson.GetNode( m_jsonRoot [ "Application" ] );
				} else {
					throw new syvelinException( EError.Failed, "No Application node found" );
				}
				//Iconspans
				if ( jsonApplication.ContainsKey( "iconsPans" ) )
				{
					m_jsonIconsPans = syvelinJson.GetArray( jsonApplication [ "iconsPans" ] );
				} else {
					throw new syvelinException( EError.Failed, "No Application -> iconsPans node found" );
				}
				
				//And now the components node
				List<object> jsonComponents = null;
				if ( m_jsonRoot.ContainsKey( "Components" ) )
				{
					jsonComponents = syvelinJson.GetArray( m_jsonRoot[ "Components" ] );
				} else {
					throw new syvelinException( EError.Failed, "No Components node found" );
				}
				
				//And now the Users node
				List<object> jsonUsers = null;
				if ( m_jsonRoot.ContainsKey( "Users" ) )
				{
					jsonUsers = syvelinJson.GetArray( m_jsonRoot[ "Users" ] );
				} else {
					throw new syvelinException( EError.Failed, "No Users node found" );
				}
				
				// Linear, case-sensitive search in which the first matching name wins; the field
				// is reset after each miss, so null after the loop means no match. A null userName
				// throws as soon as an entry with a "name" key is compared.
				for ( int i = 0; i < jsonUsers.Count; i++ )
				{
					m_jsonCurrentUser = syvelinJson.GetNodeAt( jsonUsers, i );
					if ( m_jsonCurrentUser.ContainsKey( "name" ) && userName.Equals( syvelinJson.GetValueAsString( m_jsonCurrentUser [ "name" ] ) ) )
					{
						break;
					}
					m_jsonCurrentUser = null;
				}
				
				jsonUsers.Clear( );
				jsonUsers = null;
				
				if ( m_jsonCurrentUser == null )
				{
					throw new syvelinException( EError.Failed, "User " + userName + " node found" );
				}
				
				
				//Parse Iconspans
				for ( int i = 0; i < m_jsonIconsPans.Count; i++ )
				{
					// Every icon pan entry must have "id", "path" and "pathSelected"; a missing
					// key throws KeyNotFoundException and aborts the whole load.
					Dictionary<string, object> jsonIconPan = syvelinJson.GetNodeAt( m_jsonIconsPans, i );
					SourceImage img = new SourceImage( );
					img.id = syvelinJson.GetValueAsString( jsonIconPan [ "id" ] );
					img.path = syvelinJson.GetValueAsString( jsonIconPan [ "path" ] );
					img.pathSelected = syvelinJson.GetValueAsString( jsonIconPan [ "pathSelected" ] );

					if ( m_mapIconsPans.ContainsKey( img.id ) )
					{
						m_mapIconsPans [ img.id ] = img;
					} else {

						m_mapIconsPans.Add( img.id, img );
					}
					
					// Only entries with a "Pan" node are marked as icon sheets. Each size key is
					// optional, but a present value is read with int.Parse, which throws
					// FormatException on non-integer text.
					if ( jsonIconPan.ContainsKey( "Pan" ) )
					{
						img.isIcons = true;
						Dictionary<string, object> jsonPan = syvelinJson.GetNode( jsonIconPan [ "Pan" ] );
						if ( jsonPan.ContainsKey( "params" ) )
						{
							Dictionary<string, object> jsonPanParams = syvelinJson.GetNode( jsonPan [ "params" ] );
							if ( jsonPanParams.ContainsKey( "imgHeight" ) )
							{
								img.imageSize.h = int.Parse( syvelinJson.GetValueAsString( jsonPanParams [ "imgHeight" ] ) );

							}
							
							if ( jsonPanParams.ContainsKey( "imgWidth" ) )
							{
								img.imageSize.w = int.Parse( syvelinJson.GetValueAsString( jsonPanParams [ "imgWidth" ] ) );
							}
							
							if ( jsonPanParams.ContainsKey( "iconsHeight" ) )
							{
								img.iconsSize.h = int.Parse( syvelinJson.GetValueAsString( jsonPanParams [ "iconsHeight" ] ) );
							}
							
							if ( jsonPanParams.ContainsKey( "iconsWidth" ) )
							{
								img.iconsSize.w = int.Parse( syvelinJson.GetValueAsString( jsonPanParams [ "iconsWidth" ] ) );
							}
						}
					}
				}

				
				//Add the 12 global color presets
				for ( int i = 0; i < 12; i++ )
				{
					ColorPreset cp = new ColorPreset( this.m_scene );
					cp.name = "Global Color Preset " + (i+1);
					cp.reference = ( ( isOneFourMinus ? 900000 : 10000 ) + i + 1 ) + "";
					m_scene.colorPresets.Add( cp );
					scene_update_component_reference( cp.reference, cp );
				}
				
				// Add a special component wich will contain the system broadcast message
				m_scene.systemBroadcastMessage.name 		= "systemBroadcastMessage";
				// Fixed reference, registered so the broadcast component can be looked up like any
				// parsed component.
				m_scene.systemBroadcastMessage.reference 	= 1010022.ToString();
				//
				this.scene_update_component_reference( m_scene.systemBroadcastMessage.reference, m_scene.systemBroadcastMessage );
				
				//Reecorremos una vez e incluimos las que no tienen padre
				Dictionary<string, SceneGraph.Base> _dParsed = new Dictionary<string, SceneGraph.Base>( );
				// _dParsed holds generic components by reference and _dParent their parent UId
				// (empty for top-level), so parents can be attached after all components exist,
				// whatever their order in the JSON.
				Dictionary<string,string> 			_dParent = new Dictionary<string, string>( );
				
				// Calendars, their listed week UIds (_dWTC_WK), the component UIds they control
				// (_dWTC_CI) and week timers are held back here and wired together only after the
				// GUI has been parsed.
				Dictionary<string, SceneGraph.Base> _dWTC = new Dictionary<string, SceneGraph.Base>( );//weektimerscalendar
				Dictionary<string, List<string>>	_dWTC_WK = new Dictionary<string,List<string>>();		
				Dictionary<string, List<string>>	_dWTC_CI = new Dictionary<string,List<string>>();		
				Dictionary<string, SceneGraph.Base> _dWK = new Dictionary<string, SceneGraph.Base>( );//weektimers
				
				// First pass: index components by UId. Empty or "none" (any case) UIds are
				// skipped, and a duplicate makes Dictionary.Add throw, which is caught so the
				// first entry wins. An entry without a "UId" key throws outside that catch and
				// aborts the load.
				for ( int i = 0; i < jsonComponents.Count; i++ )
				{
					Dictionary<string,object> jsonComponent = syvelinJson.GetNodeAt( jsonComponents, i );
					string uid = syvelinJson.GetValueAsString( jsonComponent["UId"] );
					
					if ( string.IsNullOrEmpty( uid ) || string.Equals( "none", uid, StringComparison.CurrentCultureIgnoreCase ) )
					{
						Console.WriteLine( "NONE!!!!!!!!!!!!!!!!" );
					} else {
						// some projects contains duplicated uids.... :_(...
						try
						{
							m_jsonComponents.Add( uid, jsonComponent );
						}
						catch ( Exception e )
						{
							Console.WriteLine( "duplicate " + uid );
						}
					}
				}
			
				
				//And now process json components
				foreach ( var uid in m_jsonComponents.Keys )
				{
					Dictionary<string,object> jsonComponent = m_jsonComponents [ uid ];
					string type = syvelinJson.GetValueAsString( jsonComponent [ "type" ] );
					switch (type)
					{
						// The calendar is not registered by reference here; that happens while
						// week timers are assigned, after the GUI links are resolved.
						case "weektimercalendar":
							
							SceneGraph.WeekTimerCalendar weekTimer = new SceneGraph.WeekTimerCalendar( this.m_scene );
							weekTimer.Init( );
							weekTimer.name 		= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
							weekTimer.reference = syvelinJson.GetValueAsString( jsonComponent [ "UId" ] );
							List<object> jsonIcons102 = syvelinJson.GetArray( jsonComponent [ "icons" ] );
							for ( int j = 0; j < jsonIcons102.Count; j++ )
							{
								weekTimer.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons102, j ), weekTimer ) );
							}
							
							if ( jsonComponent.ContainsKey( "gui/weeks" ) )
							{
								//get the weektimers linked with this weekTimerCalendar
								List<object> jsonListObjects = syvelinJson.ParseAsArray( syvelinJson.GetValueAsString( jsonComponent [ "gui/weeks" ] ) );
								for ( int j = 0; j < jsonListObjects.Count; j++ ) 
								{
									Dictionary<string,object> jsonObject = syvelinJson.GetNodeAt( jsonListObjects, j );
									if ( jsonObject.ContainsKey( "UId" ) )
									{
										List<string> lWeeks = null;
										if (_dWTC_WK.ContainsKey( weekTimer.reference ) )
										{
											lWeeks = _dWTC_WK[weekTimer.reference];
										} else {
											lWeeks = new List<string>();
											_dWTC_WK.Add(weekTimer.reference, lWeeks);
										}
										lWeeks.Add( syvelinJson.GetValueAsString( jsonObject [ "UId" ] ) );
									}
								}
							}
							
							if ( jsonComponent.ContainsKey( "gui/componentstocontrol" ) )
							{
								List<object> jonsListObjects = syvelinJson.ParseAsArray( syvelinJson.GetValueAsString( jsonComponent [ "gui/componentstocontrol" ] ) );
								//get the components linked with this weekTimerCalendar
								for ( int j = 0; j < jonsListObjects.Count; j++ )
								{
									Dictionary<string,object> jsonObject = syvelinJson.GetNodeAt( jonsListObjects, j );
									if ( jsonObject.ContainsKey( "UId" ) )
									{
										List<string> lCtrLst = null;
										if (_dWTC_CI.ContainsKey( weekTimer.reference ) )
										{
											lCtrLst = _dWTC_CI[weekTimer.reference];
										} else {
											lCtrLst = new List<string>();
											_dWTC_CI.Add(weekTimer.reference, lCtrLst);
										}
										lCtrLst.Add( syvelinJson.GetValueAsString( jsonObject [ "UId" ] ) );
									}
								}
							}
							
							// Cannot collide, because the reference comes from the same "UId" that
							// is a unique key of m_jsonComponents.
							_dWTC.Add( weekTimer.reference, weekTimer );
							break;
						case "weektimer":
							SceneGraph.WeekTimer weekTimerWeek = new SceneGraph.WeekTimer( this.m_scene );
							weekTimerWeek.Init( );
							weekTimerWeek.name 			= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
							weekTimerWeek.reference 	= syvelinJson.GetValueAsString( jsonComponent [ "UId" ] );
							if ( jsonComponent.ContainsKey( "gui/default" ) )
							{
								// bool.Parse accepts only "true" or "false", ignoring case, and
								// throws on any other text, aborting the load.
								weekTimerWeek.isDefault = bool.Parse( syvelinJson.GetValueAsString( jsonComponent [ "gui/default" ] ) );
							}
							List<object> jsonIcons103 	= syvelinJson.GetArray( jsonComponent [ "icons" ] );
							for ( int j = 0; j < jsonIcons103.Count; j++ )
							{
								weekTimerWeek.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons103, j ), weekTimerWeek ) );
							}
							// Held until the calendar passes below decide whether this week goes
							// into a calendar's own collection or into the scene-wide timers.
							_dWK.Add( weekTimerWeek.reference, weekTimerWeek );
							break;
						// The existing scene shell is updated in place, not replaced; icons are
						// appended to any it already has.
						case "shell":
							//Update Scene::Shell
							m_scene.shell.name		= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
							m_scene.shell.reference = syvelinJson.GetValueAsString( jsonComponent [ "UId" ] );
							List<object> jsonIcons107	= syvelinJson.GetArray( jsonComponent [ "icons" ] );
							for ( int j = 0; j < jsonIcons107.Count; j++ )
							{
								m_scene.shell.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons107, j ), m_scene.shell ) );
							}

							scene_update_component_reference( m_scene.shell.reference, m_scene.shell );
							break;
						// Like the shell, the scene's logic data tunnel is filled in place and
						// registered under its JSON UId.
						case "logicdatatunnel":
							//Update Scene::LogicDataTunnel
							m_scene.logicDataTunnel.name		= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
							m_scene.logicDataTunnel.reference	= syvelinJson.GetValueAsString( jsonComponent [ "UId" ] );
							List<object> jsonIcons300	= syvelinJson.GetArray( jsonComponent [ "icons" ] );
							for ( int j = 0; j < jsonIcons300.Count; j++ )
							{
								m_scene.logicDataTunnel.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons300, j ), m_scene.logicDataTunnel ) );
							}
							
							scene_update_component_reference( m_scene.logicDataTunnel.reference, m_scene.logicDataTunnel );
							break;
						// These types create no scene object.
						case "wait":
						case "label":
							//Ignore
							break;
						// Only records that the project contains such a component; nothing is
						// built for it.
						case "sunrisesunset":
							m_scene.isSunriseSunsetPresent = true; 
							break;						
						case "ibeacon":
							var ibeacon 			= new SceneGraph.IBeacon( this.m_scene );
							ibeacon.Init( );
							ibeacon.name 		= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
							ibeacon.reference 	= syvelinJson.GetValueAsString( jsonComponent [ "UId" ] );
							List<object> jsonIcons = syvelinJson.GetArray( jsonComponent [ "icons" ] );
							for ( int j = 0; j < jsonIcons.Count; j++ )
							{
								ibeacon.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons, j ), ibeacon ) );
							}
							if ( jsonComponent.ContainsKey( "gui/uuid" ) )
							{
								ibeacon.UUID = syvelinJson.GetValueAsString( jsonComponent["gui/uuid"] );
							}
							
							if ( jsonComponent.ContainsKey( "gui/major" ) )
							{
								ibeacon.Major = syvelinJson.GetValueAsString( jsonComponent["gui/major"] );
							}
							
							if ( jsonComponent.ContainsKey( "gui/minor" ) )
							{
								ibeacon.Minor = syvelinJson.GetValueAsString( jsonComponent["gui/minor"] );
							}
							if ( jsonComponent.ContainsKey( "gui/users" ) )
							{
								// Each array element is cast to string by the foreach, so a
								// non-string entry throws InvalidCastException. Users is replaced
								// only when parsing returns a list.
								List<object> userList = syvelinJson.ParseAsArray( jsonComponent["gui/users"].ToString() );
								if( userList != null )
								{
									ibeacon.Users = new List<string>();
									foreach( string ibcnUsername in userList )
									{
										ibeacon.Users.Add( ibcnUsername );
									}
								}
							}
							// The status UId is searched in the full Components array, including
							// entries skipped in the first pass, and it is kept only if
							// parse_scene_component returns a Switch.
							if ( jsonComponent.ContainsKey( "gui/status" ) && !string.IsNullOrEmpty(jsonComponent["gui/status"].ToString() ) )
							{
								Dictionary<string, object> jsonStatusComponent = null;
								foreach( Dictionary<string, object> jsonComponentsValue in jsonComponents )
								{
									if( jsonComponentsValue.ContainsKey( "UId" ) && jsonComponentsValue["UId"].ToString() == jsonComponent["gui/status"].ToString() )
									{
										jsonStatusComponent = jsonComponentsValue;
										break;
									}
								}
								if( jsonStatusComponent != null )
								{
									ibeacon.Status = parse_scene_component( jsonStatusComponent[ "UId"].ToString(),  jsonStatusComponent[ "type"].ToString(), jsonStatusComponent ) as SceneGraph.Switch;
									if( ibeacon.Status != null )
									{
										scene_update_component_reference( jsonStatusComponent[ "UId"].ToString(), ibeacon.Status );
									}
								}
							}
							if ( jsonComponent.ContainsKey( "gui/statuslevel" ) )
							{
								float iBeaconLevel = -1;
								// On a failed parse StatusLevel keeps its previous value;
								// float.TryParse uses the current culture's decimal separator.
								if( float.TryParse( jsonComponent["gui/statuslevel"].ToString(), out iBeaconLevel))
								{
									ibeacon.StatusLevel = iBeaconLevel;
								}
							}
							// The beacon joins the scene list but is not registered by reference
							// here; only its status switch is.
							m_scene.iBeacons.Add( ibeacon );
							break;
						default:
							//Handle any component that is not related with iconsPans or controls
							if ( uid != "eve-extra" )
							{
								SceneGraph.Base component = parse_scene_component( uid, type, jsonComponent );
								_dParsed.Add( component.reference, component );
								
								string parentUId = string.Empty;
								if ( jsonComponent.ContainsKey( "parentUId" ) )
								{
									parentUId = syvelinJson.GetValueAsString( jsonComponent [ "parentUId" ] );
								} else {
									//Is the top of the tree
									m_scene.componentsFolder.AddChild( component );
								}
								
								_dParent.Add( component.reference, parentUId );
							}
							break;
					}
				}
				
				// Attaches each component to its parent only when that parent was built in the
				// generic branch. For example, if B has parentUId "A" and A is a weektimer or
				// missing, B ends up neither under A nor in the components folder.
				foreach ( var key in _dParent.Keys )
				{
					if ( _dParsed.ContainsKey( _dParent [ key ] ) )
					{
						SceneGraph.Base parent = _dParsed [ _dParent [ key ] ];
						parent.AddChild( _dParsed [ key ] );
					}
				}

		
				_dParsed.Clear( );
				_dParsed = null;
				
				_dParent.Clear( );
				_dParent = null;

				// Cleared only now because the beacon status lookup above still reads this list.
				jsonComponents.Clear( );
				jsonComponents = null;
				
				// Whatever m_scene.images holds after the GUI parse steps is what the final loop
				// loads from the database.
				m_scene.images.Clear( );
				
				//Parse all Gui Parts
				parse_user_ui_style( );	

				// Style, root and UI are parsed in this order; the pending-link loop below reads
				// m_gui_linked_components only after all three have run.
				parse_user_root( );
				
				parse_user_ui( );
				
				//NOW set the PENDING Links for GUI COMPONENTS
				foreach( SceneGraph.Base _component in m_gui_linked_components.Keys )
				{
					// The new list is replaced by TryGetValue, which always succeeds because the
					// key comes from the same dictionary.
					List <string> _lstLinkedComponents = new List <string>();
					if( m_gui_linked_components.TryGetValue(_component, out _lstLinkedComponents) )
					{
						foreach( string _lkTo in _lstLinkedComponents )
						{
							SceneGraph.Base _lcToComponent = scene.GetComponentByReference( _lkTo );
							if( _lcToComponent != null)
							{
								_component.SetLinkWith( _lcToComponent );
							} else {
								Console.WriteLine ("Gui Linked Component, " + _lkTo + " not found load it as global component.");
								// A reference not yet in the scene is loaded as a global component
								// and then linked.
								_lcToComponent = parse_global_component_wihtout_duplicates( _lkTo );
								_component.SetLinkWith( _lcToComponent );
							}
						}
					}
				}
				
				//And now assign WeekTimers to Weektimerscalendar
				List<string> lKeysToRemove1 = new List<string>();
				// Keys are collected and removed after the loops, because removing from a
				// Dictionary while a foreach enumerates it throws InvalidOperationException.
				List<string> lKeysToRemove2 = new List<string>();
				
				// First calendar pass: only calendars that listed weeks in "gui/weeks". Each
				// listed week found in _dWK joins this calendar's own collection when its
				// reference parses as uint, and it is registered in the scene either way.
				foreach( KeyValuePair<string, SceneGraph.Base> valuePair in _dWTC )
				{
					SceneGraph.WeekTimerCalendar weekTimerCalendar = valuePair.Value as SceneGraph.WeekTimerCalendar;
					if( _dWTC_WK.ContainsKey( weekTimerCalendar.reference ) )
					{
						SceneWeekTimerCollection sWkColl = new SceneWeekTimerCollection(  );
						scene_update_component_reference( weekTimerCalendar.reference, weekTimerCalendar );
						
						List<string> lWKs = _dWTC_WK[ weekTimerCalendar.reference ];
						for( int j = 0; j < lWKs.Count; j++ )
						{
							if( _dWK.ContainsKey( lWKs[j]) )
							{
								SceneGraph.WeekTimer weekTimer = _dWK[lWKs[j]] as SceneGraph.WeekTimer;
								uint tmpUIntRef = 0;
								if( uint.TryParse( weekTimer.reference, out tmpUIntRef ) )
								{
									sWkColl.AddTimerWeek( weekTimer.name, tmpUIntRef, weekTimer.isDefault );
								}

								scene_update_component_reference( weekTimer.reference, weekTimer );
								m_scene.weekTimers.Add( weekTimer.reference, weekTimer );
								lKeysToRemove2.Add( lWKs[j] );
							}
						}
						
						// Each component registered under a controlled UId receives this
						// calendar's collection through SetTimers; UIds not in m_scene.components
						// are skipped.
						if ( _dWTC_CI.ContainsKey( weekTimerCalendar.reference ) )
						{
							lWKs = _dWTC_CI[ weekTimerCalendar.reference ];
							
							for ( int j = 0; j < lWKs.Count; j++ )
							{
								if( m_scene.components.ContainsKey( lWKs [ j ] ) )
								{
									List<SceneGraph.Base>	lCtrl = m_scene.components[ lWKs [ j ] ];	
									for ( int m = 0; m < lCtrl.Count; m++ )
									{
										SceneGraph.Base cmp = lCtrl[m];
										cmp.SetTimers( sWkColl );
									}
								}
							}
						}
						
						// Every WeekTimerCalendar registered under this reference gets the
						// collection, including the one registered at the start of this branch.
						if ( m_scene.components.ContainsKey( weekTimerCalendar.reference ) )
						{
							List<SceneGraph.Base>	lCtrl = m_scene.components[ weekTimerCalendar.reference ];	
							for ( int m = 0; m < lCtrl.Count; m++ )
							{
								SceneGraph.WeekTimerCalendar wtc = lCtrl[m] as SceneGraph.WeekTimerCalendar;
								
								if ( wtc != null ) 
								{
									wtc.SetWeekTimerCollection( sWkColl );
								}
							}
						}
						
						// Calendars handled here, and the weeks they claimed, are removed, so the
						// next pass sees only calendars without listed weeks and unclaimed weeks.
						lKeysToRemove1.Add( valuePair.Key );
					}
				}
				
				for ( int i = 0; i < lKeysToRemove1.Count; i++ )
				{
					_dWTC.Remove( lKeysToRemove1[ i ] );
				}
				
				for ( int i = 0; i < lKeysToRemove2.Count; i++ )
				{
					_dWK.Remove( lKeysToRemove2[ i ] );
				}
				
				//And now assign WeekTimers to Scene Timers
				foreach( KeyValuePair<string, SceneGraph.Base> valuePair in _dWTC )
				{
					SceneGraph.WeekTimerCalendar weekTimerCalendar = valuePair.Value as SceneGraph.WeekTimerCalendar;
					if ( !m_scene.weekTimersCalendars.ContainsKey( weekTimerCalendar.reference ) )
					{
						m_scene.weekTimersCalendars.Add( weekTimerCalendar.reference, new List<SceneGraph.Base>() );
					}

					scene_update_component_reference( weekTimerCalendar.reference, weekTimerCalendar );//if it has weektimers
					foreach( KeyValuePair<string, SceneGraph.Base> valuePairWeeks in _dWK )
					{
						SceneGraph.WeekTimer weekTimerWeek = valuePairWeeks.Value as SceneGraph.WeekTimer;
						
						uint tmpUIntRef = 0;
						if( uint.TryParse( weekTimerWeek.reference, out tmpUIntRef ) )
						{
							m_scene.timers.AddTimerWeek( weekTimerWeek.name, tmpUIntRef, weekTimerWeek.isDefault );
								
						}

						scene_update_component_reference( weekTimerWeek.reference, weekTimerWeek );
						m_scene.weekTimers.Add( weekTimerWeek.reference, weekTimerWeek );
					}
					
					if ( m_scene.components.ContainsKey( weekTimerCalendar.reference ) )
					{
						List<SceneGraph.Base>	lCtrl = m_scene.components[ weekTimerCalendar.reference ];	
						for ( int m = 0; m < lCtrl.Count; m++ )
						{
							SceneGraph.WeekTimerCalendar wtc = lCtrl[m] as SceneGraph.WeekTimerCalendar;
							if ( wtc != null ) 
							{
								wtc.SetWeekTimerCollection( m_scene.timers );
							}
						}
					}
					_dWK.Clear( );
				}
				
				
				// Runs after the last read of the parsed project JSON.
				this.destroy_parse_source_data( );
				
				//And now load the image binaries
				foreach ( KeyValuePair< string, SceneGraph.SourceImage > lstImages in m_scene.images )
				{
					// Each image gathered in the scene gets its binary data loaded here, after
					// every component and link exists.
					load_images_from_db( lstImages.Value );
				}
			} catch ( Exception e ) {
				// throw; rethrows the same exception with its stack trace after logging.
				Console.WriteLine( e );
				throw;
			}
		}

		/// <summary>
		/// Unlike ParseFromDb, leaves every version number at 0 and the patch empty; a missing root
		/// or "scene" node throws syvelinException, which is logged and rethrown.
		/// </summary>
		public void ParseFromJson( string strJsonProject, string serverVersion )
		{
			try
			{
				m_serverV0 = 0;
				m_serverV1 = 0;
				m_serverV2 = 0;
				m_serverPatch = string.Empty;
				// Resets the tree and scene before the new project is read.
				this.Destroy( );
				
				//Get the project
				m_jsonRoot = syvelinJson.Parse( strJsonProject );
				if ( m_jsonRoot == null )
				{
					throw new syvelinException( EError.Failed, "No root node found" );
				}
				
				//And now the scene node
				Dictionary<string,object> jsonScene = null;
				if ( m_jsonRoot.ContainsKey( "scene" ))
				{
					jsonScene = syvelinJson.GetNode( m_jsonRoot [ "scene" ] );
				} else {
					throw new syvelinException( EError.Failed, "No scene node found" );
				}
				
				//Parameters
				List<object> jsonChildren = null;
				// Each parameter must have "name". "eveStyle" turns on map style only when its
				// value is "map" (any case), "eveUser" sets the scene name, and any other
				// parameter is ignored.
				if ( jsonScene.ContainsKey( "parameters" ) )
				{
					jsonChildren = syvelinJson.GetArray( jsonScene [ "parameters" ] );
					for ( int i = 0; i < jsonChildren.Count; i++ )
					{
						Dictionary<string, object> jsonChild = syvelinJson.GetNodeAt( jsonChildren, i );
						if ( string.Equals( "eveStyle", syvelinJson.GetValueAsString( jsonChild [ "name" ] ), StringComparison.CurrentCultureIgnoreCase) )
						{
							m_scene.isGuiMapStyle = string.Equals( "map", syvelinJson.GetValueAsString( jsonChild [ "value" ] ), StringComparison.CurrentCultureIgnoreCase );
						} else if ( string.Equals( "eveUser", syvelinJson.GetValueAsString( jsonChild [ "name" ] ), StringComparison.CurrentCultureIgnoreCase ) ) {
							m_scene.name = syvelinJson.GetValueAsString( jsonChild [ "value" ] ) ;
						}
					} 
				} 
				
				//Now Create the wisiwyg elements
				if ( jsonScene.ContainsKey( "children" ) )
				{
					// Each top-level child is parsed with the scene as parent; a failing child is
					// logged and dropped inside parse_component_recursive, so its siblings still
					// load.
					jsonChildren = syvelinJson.GetArray( jsonScene [ "children" ] );
					for ( int i = 0; i < jsonChildren.Count; i++ )
					{
						Dictionary<string, object> jsonChild = syvelinJson.GetNodeAt( jsonChildren, i );
						parse_component_recursive( m_scene, jsonChild );
					}
				} 
				
			} catch ( Exception e ) {
				Console.WriteLine( e );
				throw;
			}
			
			
		}
		
		//Destroy
		public void Destroy( )
		{
			// Exceptions are logged and swallowed, so callers go on loading; init_members runs
			// only when destroy_parse_source_data does not throw.
			try
			{
				this.destroy_parse_source_data( );
				this.init_members( );
			} 
			catch ( Exception e ) 
			{
				Console.WriteLine( e );
			}
		}
		
		/// <summary>
		/// Builds one component, attaches it to parent, registers its full name and then recurses
		/// into "children", depth first. A null jsonReference or a null result from
		/// parse_quantum_component drops the whole subtree and returns null.
		/// </summary>
		private SceneGraph.Base parse_component_recursive( SceneGraph.Base parent, Dictionary<string, object> jsonReference )
		{
			SceneGraph.Base cmp = null;
			try
			{
				if ( jsonReference != null )
				{
					cmp = parse_quantum_component( jsonReference );
					if ( cmp != null )
					{
						cmp.SetParent( parent );
						cmp.scene.add_fullname_reference( cmp );
						
						if ( jsonReference.ContainsKey( "children" ) )
						{
							List<object> jsonChildren = syvelinJson.GetArray( jsonReference [ "children" ] );
							for ( int i = 0; i < jsonChildren.Count; i++ )
							{
								Dictionary<string, object> jsonChild = syvelinJson.GetNodeAt( jsonChildren, i );
								// A failing child is caught in its own call, so the current
								// component and its remaining children are kept.
								parse_component_recursive( cmp, jsonChild );
							}
						} 
					}
				}
			} catch ( Exception e ) {
				Console.WriteLine( e );
				cmp = null;
			}
			
			return cmp;
		}
		
		/// <summary>
		/// Requires "name". The "type" and "data" parameters are matched ignoring case, and for
		/// each a later entry overrides an earlier one; "data" is Base64 text decoded with
		/// Globals.encoding and parsed as JSON. Any exception makes the method log it and return
		/// null.
		/// </summary>
		private SceneGraph.Base parse_quantum_component( Dictionary<string, object> jsonComponent )
		{
			SceneGraph.Base cmp = null;
			try
			{
				string name 	= syvelinJson.GetValueAsString( jsonComponent [ "name" ] );
				string type		= string.Empty;
				Dictionary<string, object> jsonData = null;
				if ( jsonComponent.ContainsKey( "parameters" ) )
				{
					List<object> jsonParameters = syvelinJson.GetArray( jsonComponent [ "parameters" ] );
					for ( int j = 0; j < jsonParameters.Count; j++ )
					{
						Dictionary<string, object> jsonParameter = syvelinJson.GetNodeAt( jsonParameters, j );
						string parameterName = syvelinJson.GetValueAsString( jsonParameter [ "name" ] );
						if ( string.Equals( "type", parameterName, StringComparison.CurrentCultureIgnoreCase ) )
						{
							type = syvelinJson.GetValueAsString( jsonParameter [ "value" ] );
						} else if ( string.Equals( "data", parameterName, StringComparison.CurrentCultureIgnoreCase ) ) {
							//Base64 decode...
							jsonData = syvelinJson.Parse( Globals.encoding.GetString( Convert.FromBase64String( syvelinJson.GetValueAsString( jsonParameter [ "value" ] ) ) ) );
						}
					}
				}
				
				bool is_reference = true;
				switch (type)
				{
					// Bars are not registered by reference and get at most one icon, built from
					// the whole data object.
					case "mainbar":
						var mainbar = new SceneGraph.MainBar( m_scene );
						cmp = mainbar;
						is_reference = false;
						cmp.name 		= name;
						if ( jsonData != null )
						{
							cmp.icons.Add( parse_icon( jsonData, cmp ) );
						}
						break;
					case "tabbar":
						var tabbar = new SceneGraph.TabBar( m_scene );
						cmp = tabbar;
						is_reference = false;
						cmp.name 		= name;
						if ( jsonData != null )
						{
							cmp.icons.Add( parse_icon( jsonData, cmp ) );
						}
						break;
					default:
						// Without data, or without "type" in data, cmp stays null, and the
						// registration below then throws; the catch turns this into a null result.
						// Data with "icons" but no "type" also fails this way.
						if ( jsonData != null )
						{
							if ( jsonData.ContainsKey( "type" ) )
							{
								cmp = parse_component( syvelinJson.GetValueAsString( jsonData [ "type" ] ), jsonData );
								cmp.reference = syvelinJson.GetValueAsString( jsonData [ "UId" ] );
								cmp.name 		= name;
							}
							
							if ( jsonData.ContainsKey( "icons" ) )
							{
								List<object> jsonIcons = syvelinJson.GetArray( jsonData [ "icons" ] );
								for ( int i = 0; i < jsonIcons.Count ; i++ )
								{
									cmp.icons.Add( parse_icon( syvelinJson.GetNodeAt( jsonIcons, i ), cmp ) );
								}
							} 
						}
						break;
				}
				
				// Generic components are registered under their reference and once under each tag,
				// so lookups by either find them.
				if ( is_reference )
				{
					scene_update_component_reference( cmp.reference, cmp );
					if ( cmp.tags != null )
					{
						for ( int i = 0; i < cmp.tags.Length; i++ )
						{
							scene_update_component_tags_reference( cmp.tags[ i ], cmp );
						}
					}
				}
				
			} catch ( Exception e ) {
				Console.WriteLine( e );
				cmp = null;
			}
			
			return cmp;
		}		
		
	}
}
