using UnityEngine;

// Base of every syvelin.Unity.Gui controller: the MonoBehaviour wrapper calls onAwake/onDestroy.
public interface syvelinIGui3dBaseController
{
	syvelinIGui3dItem item { get; }
	syvelinIGui3dMeshText text { get; }
	float zHeight { get; }
	void Update();
	void onAwake(MonoBehaviour behaviour);
	void onDestroy();
}
