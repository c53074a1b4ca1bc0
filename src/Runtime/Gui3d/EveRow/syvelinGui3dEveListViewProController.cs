// The list-view row: a tap on its icon raises onClickComponentCallback, which opens its list.
public class syvelinGui3dEveListViewProController : syvelinGui3dEveRowIconProController, syvelinIGui3dEveListViewProController
{
}
