/*
 * Camera snapshot contract: play, pause and stop a live WebCamTexture, take a Texture2D snapshot
 * with or without cropping, and get callbacks when a snapshot is taken or deleted.
 */
using UnityEngine;

public delegate void syvelinGui3dCameraSnapshotProEvent(syvelinIGui3dCameraSnapshotProController sender);

public interface syvelinIGui3dCameraSnapshotProController : syvelinIGui3dBaseController
{
	ESyvelinCameraSnapshotMode snapshotMode { get; set; }
	bool isBackgroundTrasparent { get; set; }
	bool isInPlay { get; }
	WebCamTexture cameraTexture { get; }
	syvelinGui3dCameraSnapshotProEvent onSnapshotCallback { get; set; }
	syvelinGui3dCameraSnapshotProEvent onDeleteSnapshotCallback { get; set; }
	void setVisibleArea(Vector2 area);
	void Play();
	void Pause();
	void Stop();
	Texture2D GetSnapshot(bool crop);
}
