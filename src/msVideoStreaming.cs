/*
 * Feeds one camera stream to any number of camera views. For Mpeg4, or for Auto when a behaviour
 * is given, the constructor attaches a UMPJalrovex player to that behaviour's game object and
 * wires the player's events to the views' loader and error displays. Mjpeg and Jpeg streams are
 * instead pulled in Update, which the owner must call repeatedly; each frame is decoded into one
 * shared texture and pushed to every view. addItem and each view's destroy event keep the player's
 * rendering targets in step with the view list. Destroy stops the streams, releases the player and
 * texture and drops the list.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using static syvelin.Eden.SceneGraph;
using syvelin.Video;

public class VideoStreaming
{
    /// <summary>
    /// Counts views apart from items.Count. addItem raises it and the destroy handler lowers it,
    /// and when it reaches 0 the list is replaced.
    /// </summary>
    private int numeberOfItems;

    private AddressFamily _addressFamily = AddressFamily.InterNetwork;
    private string _url = string.Empty;
    private EIPCameraFormat _eFormat = EIPCameraFormat.Unknown;
    private MjpegStream _mjpeg;
    private ImageStream _imageStream;
    private UMPJalrovex _mediaPlayerScript;
    private MonoBehaviour _behaviour;
    private Texture2D texture;



    /// <summary>
    /// Set by the first Mpeg4 or Auto Update that finds a player, so the views' letterbox images
    /// are switched on only once.
    /// </summary>
    private bool isStreamingCorrect;

    /// <summary>
    /// These connection fields are written only by build_http_get.
    /// </summary>
    private string _strAuthInfo = string.Empty;
    private string _strUrlNoAuth = string.Empty;
    private string _strHost = string.Empty;
    private UInt16 _usPort = 80;
    private string _strUrl = string.Empty;
    private string _strUser = string.Empty;
    private string _strPassword = string.Empty;

    private List<syvelinIGui3dEveIPCameraProController> items = new List<syvelinIGui3dEveIPCameraProController>(0);

    public VideoStreaming(EIPCameraFormat eFormat, string url, AddressFamily addressFamily, MonoBehaviour behaviour, bool useTCP = false, int buffer = 500)
    {
        items = new List<syvelinIGui3dEveIPCameraProController>(0);
        this._url = url;
        this._eFormat = eFormat;
        this._addressFamily = addressFamily;
        this._behaviour = behaviour;
        // Auto gets a player only when there is a behaviour to host it. Mjpeg and Jpeg never
        // create one.
        if (this._eFormat == EIPCameraFormat.Mpeg4 || (this._eFormat == EIPCameraFormat.Auto && behaviour != null))
        {
            this._mediaPlayerScript = this._behaviour.gameObject.AddComponent<UMPJalrovex>();
            if (this._mediaPlayerScript != null)
            {
                syvelin.Console.WriteLine("correct attach UMPJalrovex to gameObject");
                this._mediaPlayerScript.UseTCP = useTCP;
                this._mediaPlayerScript.BufferLength = buffer;
                this._mediaPlayerScript.Path = this._url;
                // Whenever the playback time changes, TimeChangedEvent hides any loader still
                // showing.
                this._mediaPlayerScript.AddTimeChangedEvent(TimeChangedEvent);

                
                // Playback starts as soon as the player reports it is prepared.
                _mediaPlayerScript.onPlayerPrepared += new UMPJalrovexEvent(delegate ()
                {
                    _mediaPlayerScript.Play();

                });
                // When the stream ends, the player is stopped and started again on the same path.
                _mediaPlayerScript.onPlayerEndReached += new UMPJalrovexEvent(delegate ()
                {
                    syvelin.Console.WriteLine("Set streaming: " + _mediaPlayerScript.Path + " to play");
                    this._mediaPlayerScript.Stop();
                    this._mediaPlayerScript.Play();
                });
                // Shows the loader only on views whose loader is hidden, so a loader already
                // showing is left as it is.
                _mediaPlayerScript.onPlayerBuffering += new UMPJalrovexEvent(delegate ()
                {
                    foreach (syvelinIGui3dEveIPCameraProController item in this.items)
                    {
                        
                            if (item.loaderIsHide)
                            {
                                item.ShowLoader();
                            }
                    }
                });
                // Shows the error display only on views whose loader is hidden.
                _mediaPlayerScript.onPlayerEncounteredError += new UMPJalrovexEvent(delegate ()
                {
                    foreach (syvelinIGui3dEveIPCameraProController item in this.items)
                    {
                        
                            if (item.loaderIsHide)
                            {
                                item.ShowError();
                            }
                    }
                });
            }
            else
            {
                syvelin.Console.WriteLine("error on attach UMPJalrovex to gameObject");
            }
        }
    }

    public Int32 itemsCount
    {
        get
        {
            return items.Count;
        }
    }
  
    private void mjpeg_onError(syvelin.Video.IMjpegStream sender, object info)
    {
        Debug.Log("error: " + info);
    }

    private void jpeg_onError(syvelin.Video.IImageStream sender, object info)
    {
        Debug.Log("error: " + info);
    }

    /// <summary>
    /// Appends the view, counts it and hooks its destroy event so it is removed later. For Mpeg4 or
    /// Auto, the player's rendering targets are rebuilt both now and after each removal, so the
    /// player draws only into the letterbox images of views still in the list.
    /// </summary>
    public void addItem(syvelinIGui3dEveIPCameraProController item)
    {
        this.items.Add(item);
        this.numeberOfItems++;
        item.onDestroyCamera += new syvelinGui3dEveIPCameraProControllerEvent(delegate (syvelinIGui3dEveIPCameraProController sender)
        {
            this.items.Remove(sender);

            this.numeberOfItems--;

            // When the counter drops to 0, a fresh empty list replaces the old one.
            if (this.numeberOfItems == 0)
            {
                this.items = new List<syvelinIGui3dEveIPCameraProController>(0);
            }

            if (this._eFormat == EIPCameraFormat.Mpeg4 || this._eFormat == EIPCameraFormat.Auto)
            {
                this.InitMpeg4Streaming();
            }
        });

        if (this._eFormat == EIPCameraFormat.Mpeg4 || this._eFormat == EIPCameraFormat.Auto)
        {
            this.InitMpeg4Streaming();
        }

    }

    public Texture2D Texture
    {
        get
        {
            return this.texture;
        }
    }

  
    public EIPCameraFormat EFormat
    {
        get
        {
            return this._eFormat;
        }
        set
        {
            this._eFormat = value;
        }
    }
    public string url
    {
        get
        {
            return this._url;
        }
        set
        {
            this._url = value;
        }
    }
    /// <summary>
    /// For Mjpeg and Jpeg, the first call starts the stream and each call uses at most one frame.
    /// For Mpeg4 and Auto, it only switches the views' letterbox images on once. For every format,
    /// each view's own Update runs at the end.
    /// </summary>
    public void Update()
    {
        switch (this._eFormat)
        {
            case EIPCameraFormat.Mjpeg:
                {
                    if (this._mjpeg == null)
                    {
                        this._mjpeg = new MjpegStream();
                        this._mjpeg.onErrorCallback = new MjpegStream.PtrOnErrorCallback(this.mjpeg_onError);
                        this._mjpeg.source = this._url;
                        this._mjpeg.Start(_addressFamily);
                    }

                    // Only one frame is used per call. DeleteAllFrames afterwards drops whatever
                    // else is queued, so frames cannot pile up between calls.
                    byte[] data = this._mjpeg.DequeueFrame();

                    if (data != null)
                    {
                        if (this.texture == null)
                        {
                            // A 1x1 placeholder that LoadImage resizes to the decoded image.
                            this.texture = new Texture2D(1, 1);
                        }

                        this.texture.LoadImage(data);

                        // Frames 16 pixels or less in either dimension are dropped and the texture
                        // is destroyed; for example, a 16x240 frame is discarded, while a 17x17
                        // frame is shown. The next frame then allocates a new texture.
                        if (this.texture.width > 16 && this.texture.height > 16)
                        {
                            this.refreshTexures();
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(this.texture);
                            this.texture = null;
                        }

                        data = null;
                        this._mjpeg.DeleteAllFrames();
                    }
                }
                break;
            case EIPCameraFormat.Jpeg:
                {
                    if (this._imageStream == null)
                    {
                        this._imageStream = new ImageStream();
                        this._imageStream.onErrorCallback = new ImageStream.PtrOnErrorCallback(this.jpeg_onError);
                        this._imageStream.source = this._url;
                        this._imageStream.Start(_addressFamily);
                    }

                    byte[] data = this._imageStream.DequeueFrame();

                    if (data != null)
                    {
                        if (this.texture == null)
                        {
                            this.texture = new Texture2D(1, 1);
                        }

                        this.texture.LoadImage(data);

                        if (this.texture.width > 16 && this.texture.height > 16)
                        {
                            this.refreshTexures();
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(this.texture);
                            this.texture = null;
                        }
                        data = null;
                    }
                    // Unlike the Mjpeg case, the queue is cleared even when no frame was taken.
                    this._imageStream.DeleteAllFrames();
                }
                break;

            case EIPCameraFormat.Mpeg4:
            case EIPCameraFormat.Auto:
                {
                    if (this._mediaPlayerScript != null)
                    {
                        try
                        {
                            // If enabling any view's letterbox throws, the catch turns all of them
                            // off and the next call tries again.
                            if (!isStreamingCorrect)
                            {
                                isStreamingCorrect = true;

                                foreach (syvelinIGui3dEveIPCameraProController item in this.items)
                                {
                                    if(item != null)
                                        item.letterBoxImage.isActive = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            isStreamingCorrect = false;

                            foreach (syvelinIGui3dEveIPCameraProController item in this.items)
                            {
                                if (item != null)
                                item.letterBoxImage.isActive = false;
                                
                            }
                        }
                    }
                }
                break;
        }
       
        foreach (syvelinIGui3dEveIPCameraProController item in this.items)
        {
            if (item != null)
                item.Update();
        }
    }
    
    /// <summary>
    /// Stops the pulled streams and clears each view's destroy handler, so destroying a view later
    /// no longer reaches this object. It then stops, releases and destroys the player and the
    /// shared texture. items ends up null, so the object cannot be used after this.
    /// </summary>
    public void Destroy()
    {
        if (_mjpeg != null)
        {
            _mjpeg.Stop();
            _mjpeg = null;
        }
        if (_imageStream != null)
        {
            _imageStream.Stop();
            _imageStream = null;
        }

        foreach (syvelinIGui3dEveIPCameraProController item in this.items)
        {
            // Assigning null removes every handler on the view's event, not only the ones added by
            // addItem.
            item.onDestroyCamera = null;
        }

        if (_mediaPlayerScript != null)
        {
            _mediaPlayerScript.Stop();
            _mediaPlayerScript.Release();
            UnityEngine.Object.Destroy(_mediaPlayerScript);
            _mediaPlayerScript = null;
        }
        if (this.texture != null)
        {
            UnityEngine.Object.Destroy(this.texture);
            this.texture = null;
        }
        items.Clear();
        items = null;
    }

    /// <summary>
    /// Gives every view the shared texture and hides any loader or error still shown. For Mpeg4 it
    /// does nothing, because that format draws through the player's rendering objects.
    /// </summary>
    private void refreshTexures()
    {
        if (this._eFormat != EIPCameraFormat.Mpeg4)
        {
            foreach (syvelinIGui3dEveIPCameraProController item in this.items)
            {
                item.setImage(this.texture);

                if (!item.loaderIsHide)
                {
                    item.HideLoader();
                }

                if (item.errorOnLoadCamera)
                {
                    item.HideError();
                }
            }
        }
    }

    private void build_http_get(string strSource)
    {
        try
        {
            this._strAuthInfo = string.Empty;
            this._strUrlNoAuth = string.Empty;
            this._strHost = string.Empty;
            this._usPort = 80;
            this._strUrl = string.Empty;
            this._strUser = string.Empty;
            this._strPassword = string.Empty;

            string strProto = "http://";

            int nBegin = strSource.IndexOf(strProto, StringComparison.OrdinalIgnoreCase);
            if (-1 == nBegin)
            {
                return;
            }

            string strServer = strSource.Substring(nBegin + strProto.Length);
            nBegin = strServer.IndexOf('/');
            if (-1 == nBegin)
            {
                _strUrl = "/";
                _strHost = strServer;
            }
            else
            {
                _strUrl = strServer.Substring(nBegin);
                _strHost = strServer.Substring(0, nBegin);
            }

            int nAt = _strHost.IndexOf('@');
            if (-1 != nAt)
            {
                nBegin = _strHost.IndexOf(':');
                _strUser = _strHost.Substring(0, nBegin);
                _strPassword = _strHost.Substring(nBegin + 1, nAt - nBegin - 1);
                _strHost = _strHost.Substring(nAt + 1);
            }

            // A port that is not a number from 0 to 65535 falls back to 80; for example, cam:99999
            // gives port 80.
            nBegin = _strHost.IndexOf(':');
            if (-1 != nBegin)
            {
                if (!UInt16.TryParse(_strHost.Substring(nBegin + 1), out _usPort))
                {
                    _usPort = 80;
                }
                _strHost = _strHost.Substring(0, nBegin);
            }
            else
            {
                _usPort = 80;
            }

            // Credentials are used only when both user and password are non-empty.
            if (!string.IsNullOrEmpty(_strUser) && !string.IsNullOrEmpty(_strPassword))
            {
                _strAuthInfo = string.Format("{0}:{1}", _strUser, _strPassword);
                _strAuthInfo = System.Convert.ToBase64String(syvelin.Globals.encoding.GetBytes(_strAuthInfo));
                _strUrlNoAuth = strSource.Replace(_strUser + ":" + _strPassword + "@", string.Empty);
            }
            else
            {
                _strUrlNoAuth = strSource;
            }
        }
        catch (Exception e)
        {
            syvelin.Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Gives the player one rendering target per view, that view's letterbox image object, and
    /// replaces the previous array. With no views the array is empty.
    /// </summary>
    private void InitMpeg4Streaming()
    {
        if (this._eFormat == EIPCameraFormat.Mpeg4 || this._eFormat == EIPCameraFormat.Auto)
        {
            if (this._mediaPlayerScript != null)
            {
                List<GameObject> objs = new List<GameObject>();
                foreach (syvelinIGui3dEveIPCameraProController item in this.items)
                {
                    objs.Add(item.letterBoxImage.gameObject);
                }

                this._mediaPlayerScript.RenderingObjects = objs.ToArray();
            }
        }

    }
    /// <summary>
    /// Called by the player when the playback time changes. It hides the loader on every view where
    /// the loader is still showing.
    /// </summary>
    private void TimeChangedEvent(long time)
    {
        foreach (syvelinIGui3dEveIPCameraProController item in this.items)
        {
            
                if (!item.loaderIsHide)
                {
                    item.HideLoader();
                }
            
        }
    }
}
