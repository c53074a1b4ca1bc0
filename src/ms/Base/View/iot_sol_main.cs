/*
 * Unity component that shows a web page full screen. When the page sends a "qrcode" message on its
 * custom scheme, it swaps the web view for a live camera preview with a blurred overlay until a QR
 * code is read. Awake initializes the GUI system and Start loads the default URL. onMessageFromWeb
 * builds or reuses the camera, overlay image and decoder, and Update feeds the camera frame into
 * the overlay. The decoded text is loaded as the next URL, and deleting the snapshot returns to
 * the default URL.
 */
using System;
using UnityEngine;

using syvelin;

public class iot_sol_main : MonoBehaviour
{
	/// <summary>
	/// Bit flags passed to the GUI system's Init. Awake sets bit 1.
	/// </summary>
	private int		  FX;
	
	// Web management
	private	WebPageManager _webPageManager = null;

	// QRCode management
	private	bool		 forceInput = false;
	private msQRCode _QRCodeManager = null;

	// Passed Camera management
	private syvelinIGui3dCameraSnapshotProController	_webCamera = null;
	private syvelinIGui3dImageProController				_image = null;

	// Passed WebCameraTexture management
	private WebCamTexture											  txt = null;

	// Consts
	private int frameRate = 60;
	private syvelinEGui3dSkinPro skin = syvelinEGui3dSkinPro.TecnoSpa;
	private string _defaultUrl;

	void Awake()
	{
		// Stored preferences override the start URL and the debug console target. The defaults
		// apply when the keys are missing.
		_defaultUrl = PlayerPrefs.GetString("iotUrl", "https://203.0.113.10/login");
		syvelin.Console.ForwardTo(PlayerPrefs.GetString("debugIP", "10.0.0.211"), (ushort)PlayerPrefs.GetInt("debugPort", 10000));

		FX |= 1;

		msUtility.useFX = true;

		// Must run before any mainCamera, CreateCameraSnapshot or CreateImage use further down.
		syvelin.Unity.Gui.System.Init(this, frameRate, forceInput, skin, FX);
		msScreen.Init(EMsScreenOrientation.Eve, false, false);

		syvelin.Unity.Gui.System.mainCamera.background.image = null;
		syvelin.Unity.Gui.System.mainCamera.background.backgroundColor = Color.white;
	}
	
	// Use this for initialization
	void Start()
	{
		ShowWebPage(_defaultUrl);
    }

	private void CalculateInsets()
	{
	}	
	
	// JSBridge receiver
	void onMessageFromWeb(UniWebViewMessage message)
	{		
		// Scheme and path are compared in lower case, so the case of the incoming message does not
		// matter.
		if (message.scheme.ToLower() == "jalrovex")
		{						
			switch (message.path.ToLower())
			{
				case "qrcode":
					HideWebPage();

					// The camera and overlay image are built only on the first request. Later
					// requests restart the camera and reactivate both items.
					if(_webCamera == null)
					{
						_webCamera = syvelin.Unity.Gui.System.CreateCameraSnapshot();						
						_webCamera.item.transform.parent = this.gameObject.transform;
						_webCamera.item.name = "_webCamera";						
						_webCamera.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y);						
						_webCamera.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
						_webCamera.setVisibleArea(new Vector2(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y));
						_webCamera.snapshotMode = ESyvelinCameraSnapshotMode.QrCode;
						_webCamera.Play();
						
						// Keeps the preview filling the view after screen changes.
						_webCamera.item.onScreenChangedCallback += delegate (float width, float aspect)
						{                            							
							_webCamera.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y);
							_webCamera.item.AlignToScreen(syvelinAlignUtility.EMode.Center);							
						};

						_webCamera.isBackgroundTrasparent = true;

						// The handler reads _image, which is assigned a few lines below, before
						// this callback can fire.
						_webCamera.onDeleteSnapshotCallback += delegate (syvelinIGui3dCameraSnapshotProController sender)
						{
							_webCamera.Stop();
							_webCamera.item.isActive = false;
							_image.item.isActive = false;
                            this._QRCodeManager.enabled = false;

							ShowWebPage(_defaultUrl);
						};
						
						_image = syvelin.Unity.Gui.System.CreateImage();
						_image.item.name = "_image";
						_image.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y);
						_image.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
						_image.image = null;
						_image.imageColor = Color.clear;
						_image.item.mesh.color = Color.white;
						
						_image.item.onScreenChangedCallback += delegate (float width, float aspect)
						{                            
							_image.item.size = new Vector3(syvelin.Unity.Gui.System.mainCamera.worldViewDelta.x, syvelin.Unity.Gui.System.mainCamera.worldViewDelta.y);
							_image.item.AlignToScreen(syvelinAlignUtility.EMode.Center);
						};
					}

					else 
					{
						_webCamera.Play();
						_webCamera.item.isActive = true;
						_image.item.isActive = true;
					}


						// The decoder component is added and bound to the camera once. Later
						// requests only re-enable it.
						if (_QRCodeManager == null)
						{
							_QRCodeManager = this.gameObject.AddComponent<msQRCode>();
							_QRCodeManager.camController = _webCamera;
							_QRCodeManager.onQRCodeDecoded += delegate (string text)								
							{								
								// The decoded text is used directly as the URL to load. The camera
								// is then stopped, and both items and the decoder are switched
								// off.
								ShowWebPage(text);

								_webCamera.Stop();
								_webCamera.item.isActive = false;
								_image.item.isActive = false;
								this._QRCodeManager.enabled = false;
							};
						}
						else { this._QRCodeManager.enabled = true; }
						
					break;
			}				
		}
	}	
		
	// Update is called once per frame
	int i;
	void Update()
	{		
		// Runs only while the overlay is active. The camera texture goes into the overlay's
		// material and the fx camera's orthographic size is held at 0.5 before blurring.
		if (_image != null && _image.item.isActive)				// Prova blur su imagine QRCode	
		{
			_image.item.gameObject.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", _webCamera.cameraTexture);

			if (syvelin.Unity.Gui.System.fxCamera.camera.orthographicSize != 0.5f)
			{
				syvelin.Unity.Gui.System.fxCamera.camera.orthographicSize = 0.5f;
			}

			setBlur();
		}

		// i counts frames. The log runs when i is 0, after which i is reset and incremented, so a
		// line is written every tenth frame.
		if (this.i % 10 == 0)
		{
			syvelin.Console.WriteLine("Touch number : " + Input.touchCount);
			i = 0;
		}

		i++;
	}

	//..Metodi
	private void setBlur()
	{
		int layer;
		RenderTexture texture;
		Vector2 offset;
		Vector2 size;

		// Changes are applied only when the GUI system returns true. The shared cursor is moved to
		// the overlay's layer along with it.
		if (syvelin.Unity.Gui.System.GetBluredTextureSetting(_image, out layer, out texture, out offset, out size))
		{
			_image.item.layer = layer;
			syvelin.Unity.Gui.System.sharedCursor.item.layer = layer;

			_image.item.mesh.textureRender = texture;
			_image.item.mesh.textureOffset = offset;
			_image.item.mesh.textureSize = size;
			_image.item.mesh.Update();
		}
	}

	/// <summary>
	/// The WebPageManager component is added lazily on the first call and reused afterward. The
	/// scheme registration, handlers and zero insets are set before the URL loads.
	/// </summary>
	private void ShowWebPage(string url)
	{
		// Load the new URL
		if (_webPageManager == null)
		{
			// Component used to display WebPages content
			_webPageManager = this.gameObject.AddComponent<WebPageManager>();			
		}

		// Register as schemes listener
		_webPageManager.AddScheme("jalrovex");

		_webPageManager.onMessageFromWeb += onMessageFromWeb;
		_webPageManager.onScreenChange += CalculateInsets;
		_webPageManager.SetInsets(new UniWebViewEdgeInsets(0, 0, 0, 0));
		_webPageManager.Load(url, Color.white, true);
	}

	private void HideWebPage()
	{
		if (_webPageManager != null)
		{
			_webPageManager.Hide();
		}
	}	
}
