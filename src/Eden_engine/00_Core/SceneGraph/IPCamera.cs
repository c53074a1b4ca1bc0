/*
 * Holds a camera stream address from CharString frames and derives its format from the text of
 * that address. It also keeps transport and buffer settings, which Init sets back to TCP and 500.
 * SetValue(IFrame) trims the address, classifies it with format_of and then raises the callback.
 */
namespace syvelin.Eden {
	/// <summary>
	/// IPCamera component.
	/// </summary>
	public partial class SceneGraph
	{
		public class IPCamera : Base
		{
			// the server carries the address of the stream
			private string m_url = string.Empty;
			private EIPCameraFormat m_format = EIPCameraFormat.Unknown;

			public bool useTCP = true;
			public int buffer = 500;

			public IPCamera(Scene scene) : base(scene) { }

			public override EType eType { get { return EType.IPCamera; } }

			public override void Init()
			{
				base.Init ();
				m_url = string.Empty;
				m_format = EIPCameraFormat.Unknown;
				useTCP = true;
				buffer = 500;
			}

			public override string ToString()
			{
				return string.Format("[IPCamera] type={0},reference={1},name={2}", 
					eType,
					reference,
					name);
			}

			public string url { get { return m_url; } }
			public EIPCameraFormat format { get { return m_format; } }

			public override void SetValue(IFrame frame)
			{
				base.SetValue(frame);
				if(frame.scope == EProtocolDataFrameScope.Physical || frame.scope == EProtocolDataFrameScope.Response) { m_isWaitingResponse = false; }
				if(frame.typeValue == EValue.CharString)
				{
					m_url = frame.GetAsString().Trim();
					m_format = format_of(m_url);
					if(m_onValueChangeCallback != null) { m_onValueChangeCallback(this, EChanger.Eve); }
				}
			}

			// rtsp streams are video, mjpg/mjpeg addresses are motion jpeg, .jpg/.jpeg addresses are still images
			private static EIPCameraFormat format_of(string url)
			{
				string lower = url.ToLowerInvariant();
				// Blank addresses arrive here already empty, because SetValue trims before the
				// call, and they give Unknown.
				if(lower.Length == 0) { return EIPCameraFormat.Unknown; }
				if(lower.StartsWith("rtsp://")) { return EIPCameraFormat.Mpeg4; }
				if(lower.Contains("mjpg") || lower.Contains("mjpeg")) { return EIPCameraFormat.Mjpeg; }
				// Only the part before the first '?' is tested for an extension, so
				// snap.jpg?size=1 is Jpeg. Anything unmatched falls through to Auto.
				string path = lower.Split('?')[0];
				if(path.EndsWith(".jpg") || path.EndsWith(".jpeg")) { return EIPCameraFormat.Jpeg; }
				return EIPCameraFormat.Auto;
			}
		}
	}
}
