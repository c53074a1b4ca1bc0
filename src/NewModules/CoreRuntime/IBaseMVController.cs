// What msSceneController keeps of each MVController: the widget, the node it joins, and their teardown.
public interface IBaseMVController
{
	syvelinIGui3dBaseController baseGfx { get; }
	string referenceID { get; }
	syvelin.Eden.SceneGraph.Base nodeBase { get; }

	void Destroy();
	void UpdatePresentation();
}
