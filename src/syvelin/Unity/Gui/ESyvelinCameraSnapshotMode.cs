// What a camera snapshot widget is for: a picture, or reading a QR code.
public enum ESyvelinCameraSnapshotMode
{
	Picture,
	QrCode
}
