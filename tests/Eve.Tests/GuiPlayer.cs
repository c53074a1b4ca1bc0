using UnityEngine;
using Xunit;

// the tests share the engine's one player loop, the data folder and the settings: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eve.Tests
{
    // The GUI tests share the engine's one player loop: they run one at a time.
    [CollectionDefinition("Gui")]
    public class GuiCollection { }

    public class GuiHost : MonoBehaviour { }

    // Drives the engine stand-in as the player does: frames, and a person's taps.
    public static class GuiPlayer
    {
        /// <summary>
        /// This is set on the first Start, so later calls return at once.
        /// </summary>
        static bool _started;

        public static void Start()
        {
            if (_started)
                return;
            _started = true;
            PlayerLoop.Install();
            GuiHost host = new GameObject("guiHost").AddComponent<GuiHost>();
            syvelin.Unity.Gui.System.Init(host, 30, false, syvelinEGui3dSkinPro.Eve, 0);
            PlayerLoop.Frame();
        }

        // a touch down on one frame and up on the next, through Input and Physics.Raycast
        public static void Tap(GameObject target)
        {
            Assert.NotNull(target);
            // The touch and the release fall on separate frames, so widgets that act on each see
            // them apart.
            Input.Press(target);
            PlayerLoop.Frame();
            Input.Release();
            PlayerLoop.Frame();
        }

        // the person types into the open keyboard and is done (the keyboard closes)
        public static void Type(string text)
        {
            // Type fails at once when no keyboard is open.
            Assert.NotNull(TouchScreenKeyboard.current);
            TouchScreenKeyboard.current.Type(text);
            // Frames run until the system's keyboard is closed.
            AppHost.FramesUntil(() => !syvelin.Unity.Gui.System.keyboard.isOpen, "the keyboard closed");
        }

        public static void Tap(Transform root, string path)
        {
            Transform t = root.Find(path);
            // A missing path fails with its name rather than with a null reference.
            Assert.True(t != null, "no " + path + " under " + root.name);
            Tap(t.gameObject);
        }

        // the widget under root whose text a person reads as text
        public static void TapText(Transform root, string text)
        {
            foreach (TextMesh mesh in root.GetComponentsInChildren<TextMesh>())
                if (mesh.text == text)
                {
                    // The tap goes to the label's parent, the widget that holds the text, and only
                    // the first match is tapped.
                    Tap(mesh.transform.parent.gameObject);
                    return;
                }
            Assert.Fail("no \"" + text + "\" under " + root.name);
        }
    }
}
