// Stand-in for Unity's UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the code
// imports these namespaces but calls nothing in them; one type each keeps the imports valid.
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
