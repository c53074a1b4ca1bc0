// Stand-in for Unity's UnityEngine.TouchScreenKeyboard: Open returns the open keyboard; the
// player's `type TEXT` fills it and closes it with Done.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress, DecimalPad = 8 }

    public class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        // the keyboard open now, or null
        public static TouchScreenKeyboard current { get; private set; }

        public string text;
        public Status status { get; private set; }
        public TouchScreenKeyboardType type { get; private set; }
        public bool secure { get; private set; }
        public bool done { get { return status == Status.Done; } }
        public bool wasCanceled { get { return status == Status.Canceled; } }
        public bool active
        {
            get { return current == this; }
            set { if (!value && current == this) { current = null; if (status == Status.Visible) status = Status.LostFocus; } }
        }

        /// <summary>
        /// This stub ignores autocorrection, multiline, alert and textPlaceholder and shows no
        /// keyboard, while Unity passes them to the device's on-screen keyboard.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            current = new TouchScreenKeyboard { text = text ?? string.Empty, type = keyboardType, secure = secure, status = Status.Visible };
            return current;
        }

        // what the person typed, then Done
        public void Type(string typed)
        {
            text = typed;
            status = Status.Done;
            if (current == this) current = null;
        }
    }
}
