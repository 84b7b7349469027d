// Stand-in for the Unity engine's immediate-mode GUILayout, drawn on the terminal: labels as text,
// text fields and buttons numbered in one row of controls. A line typed at the screen (through
// EngineLoop.Input) reaches the next OnGUI pass, as IMGUI events do.
using System;
using System.Text;

namespace UnityEngine
{
    public static class GUILayout
    {
        private static readonly StringBuilder _pass = new StringBuilder();
        private static int _control;
        private static int _inputControl;
        private static string _inputText;

        internal static string Shown = string.Empty;

        internal static bool HasInput
        {
            get { return _inputControl != 0; }
        }

        public static void Label(string text)
        {
            _pass.AppendLine(text);
        }

        public static string TextField(string text)
        {
            if (++_control == _inputControl && _inputText != null)
            {
                text = _inputText;
            }
            _pass.AppendLine("[" + _control + "] text: " + text);
            return text;
        }

        public static bool Button(string text)
        {
            _pass.AppendLine("[" + ++_control + "] button: " + text);
            return _control == _inputControl && _inputText == null;
        }

        internal static void Input(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 2);
            if (int.TryParse(parts[0], out _inputControl))
            {
                _inputText = parts.Length > 1 ? parts[1] : null;
            }
        }

        /// <summary>
        /// Shows the pass on the terminal when it differs from the last one, and drops the input
        /// that the pass has had.
        /// </summary>
        internal static void EndPass()
        {
            string screen = _pass.ToString();
            if (screen != Shown)
            {
                Console.Write("--------\n" + screen);
                Shown = screen;
            }
            _pass.Clear();
            _control = 0;
            _inputControl = 0;
            _inputText = null;
        }
    }
}
