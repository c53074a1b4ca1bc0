/*
 * Loading wheel contract: spin speed, colour, and a timeout that raises onTimeoutCallback with the
 * loader.
 */
using UnityEngine;

public delegate void syvelinGui3dLoaderProEvent(syvelinIGui3dLoaderProController sender);

public interface syvelinIGui3dLoaderProController : syvelinIGui3dBaseController
{
	float speed { get; set; }
	Color color { get; set; }
	syvelinGui3dLoaderProEvent onTimeoutCallback { get; set; }
	void SetTimeout(float seconds);
}
