// Host-facing driver of the Input System stand-in (not a Unity API): the host's key presses and mouse
// moves, queued and applied at the start of the next frame like device events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Changes the stand-in keyboard and mouse. Every change is queued and applied in the next frame's
    /// EarlyUpdate (so "this frame" flags and callbacks happen inside that frame). Key names, case
    /// insensitive: letters "a".."z", digits "0".."9", "space", "enter"/"return", "escape"/"esc", "tab",
    /// "backspace", "delete", "shift"/"leftShift"/"rightShift", "ctrl"/"control"/"leftCtrl"/"rightCtrl",
    /// "alt"/"leftAlt"/"rightAlt", "f1".."f12", "up"/"down"/"left"/"right" (or "upArrow" ...), any other
    /// Unity keyboard control or <see cref="Key"/> name ("minus", "period", "Digit1" ...), and
    /// "mouse0"/"mouse1"/"mouse2" (also "leftButton"/"rightButton"/"middleButton") for the mouse buttons.
    /// </summary>
    public static class SimulatedInput
    {
        private static readonly Dictionary<string, string> _aliases = new(StringComparer.OrdinalIgnoreCase)
        {
            ["esc"] = "escape", ["return"] = "enter", ["shift"] = "leftShift", ["ctrl"] = "leftCtrl",
            ["control"] = "leftCtrl", ["alt"] = "leftAlt", ["up"] = "upArrow", ["down"] = "downArrow",
            ["left"] = "leftArrow", ["right"] = "rightArrow", ["del"] = "delete",
        };

        /// <summary>Holds a key or mouse button down from the next frame on.</summary>
        public static void Press(string key) => Set(Resolve(key), 1f, 0);

        /// <summary>Lets a key or mouse button go in the next frame.</summary>
        public static void Release(string key) => Set(Resolve(key), 0f, 0);

        /// <summary>Moves the mouse: the delta reads this much during the next frame, then zero again.</summary>
        public static void MoveMouse(Vector2 delta) => InputRuntime.AddMouseDelta(delta);

        /// <summary>Turns the wheel: Mouse.scroll reads (0, y) during the next frame, then zero again.</summary>
        public static void Scroll(float y) => InputRuntime.AddScroll(new Vector2(0f, y));

        /// <summary>The control a key name stands for; throws ArgumentException for an unknown name.</summary>
        public static ButtonControl Resolve(string key) =>
            TryResolve(key) ?? throw new ArgumentException($"Unknown key '{key}'", nameof(key));

        private static ButtonControl TryResolve(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                return null;
            key = key.Trim();
            var mouse = InputRuntime.Mouse;
            switch (key.ToLowerInvariant())
            {
                case "mouse0": case "leftbutton": return mouse.leftButton;
                case "mouse1": case "rightbutton": return mouse.rightButton;
                case "mouse2": case "middlebutton": return mouse.middleButton;
            }
            if (_aliases.TryGetValue(key, out var alias))
                key = alias;
            var keyboard = InputRuntime.Keyboard;
            if (keyboard.FindChild(key) is KeyControl byName)
                return byName;
            if (!key.All(char.IsDigit) && Enum.TryParse<Key>(key, true, out var parsed) && parsed != Key.None)
                return keyboard[parsed];
            return null;
        }

        private static void Set(ButtonControl control, float value, int delay) => InputRuntime.Enqueue(() =>
        {
            if (control is KeyControl key)
                InputRuntime.Keyboard.SetKey(key, value);
            else
                control.SetValue(value);
        }, delay);
    }
}
