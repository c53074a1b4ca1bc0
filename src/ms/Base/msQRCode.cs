using System.Collections.Generic;
using UnityEngine;
using ZXing;

public delegate void msQRCodeEvent(string text);

// Reads QR codes with the camera: each frame while enabled it decodes the frame of camController's
// camera (when playing) with ZXing and raises onQRCodeDecoded once with the text.
public class msQRCode : MonoBehaviour
{
	public syvelinIGui3dCameraSnapshotProController camController;
	public msQRCodeEvent onQRCodeDecoded;

	BarcodeReaderGeneric _reader = new BarcodeReaderGeneric();
	bool _decoded;

	void Awake()
	{
		_reader.Options.PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE };
	}

	void OnEnable()
	{
		_decoded = false;
	}

	void Update()
	{
		if (_decoded || camController == null || !camController.isInPlay)
			return;
		WebCamTexture camera = camController.cameraTexture;
		Color32[] frame = camera.GetPixels32();
		int w = camera.width, h = camera.height;
		// the frame's rows go from the bottom up, the reader's from the top down
		byte[] rgba = new byte[w * h * 4];
		for (int y = 0; y < h; y++)
			for (int x = 0; x < w; x++)
			{
				Color32 c = frame[(h - 1 - y) * w + x];
				int i = (y * w + x) * 4;
				rgba[i] = c.r;
				rgba[i + 1] = c.g;
				rgba[i + 2] = c.b;
				rgba[i + 3] = c.a;
			}
		Result result = _reader.Decode(new RGBLuminanceSource(rgba, w, h, RGBLuminanceSource.BitmapFormat.RGBA32));
		if (result == null)
			return;
		_decoded = true;
		if (onQRCodeDecoded != null)
			onQRCodeDecoded(result.Text);
	}
}
