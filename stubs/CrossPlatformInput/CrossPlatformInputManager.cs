// Small replacement for the Standard Assets UnityStandardAssets.CrossPlatformInput code, written
// from its callers: virtual axes and buttons registered by name add to the engine's Input under
// the same name.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, VirtualAxis> _axes = new Dictionary<string, VirtualAxis>();
        private static readonly Dictionary<string, VirtualButton> _buttons = new Dictionary<string, VirtualButton>();

        internal static void Reset() { _axes.Clear(); _buttons.Clear(); }

        /// <summary>Registering a name again replaces the earlier axis.</summary>
        public static void RegisterVirtualAxis(VirtualAxis axis) { _axes[axis.name] = axis; }
        public static void RegisterVirtualButton(VirtualButton button) { _buttons[button.name] = button; }

        /// <summary>The virtual value when it is not 0, else the engine's.</summary>
        public static float GetAxis(string name) { return Virtual(name) ?? Input.GetAxis(name); }
        public static float GetAxisRaw(string name) { return Virtual(name) ?? Input.GetAxisRaw(name); }

        private static float? Virtual(string name)
        {
            return _axes.TryGetValue(name, out VirtualAxis axis) && axis.value != 0 ? axis.value : (float?)null;
        }

        public static bool GetButton(string name)
        {
            return (_buttons.TryGetValue(name, out VirtualButton b) && b.held) || Input.GetButton(name);
        }

        /// <summary>Down for one frame: the one after the press, so every reader sees it whatever
        /// its order against the presser's Update, even when the button was released since (a tap).</summary>
        public static bool GetButtonDown(string name)
        {
            return (_buttons.TryGetValue(name, out VirtualButton b) && b.pressedFrame == Time.frameCount - 1)
                || Input.GetButtonDown(name);
        }

        public class VirtualAxis
        {
            public string name { get; private set; }
            internal float value;
            public VirtualAxis(string name) { this.name = name; }
            public void Update(float value) { this.value = value; }
        }

        public class VirtualButton
        {
            public string name { get; private set; }
            internal bool held;
            internal int pressedFrame = -5;
            public VirtualButton(string name) { this.name = name; }

            public void Pressed()
            {
                if (held) return;
                held = true;
                pressedFrame = Time.frameCount;
            }

            public void Released() { held = false; }
        }
    }
}
