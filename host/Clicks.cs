// Plays one typed user action a line: commands, values and inputs resolved through the game's BindingManager.
using System;
using System.Globalization;
using System.IO;
using Gravity.DataBinding;

namespace IxvoVia.Host
{
    public class Clicks
    {
        readonly TextWriter output;

        public Clicks(TextWriter output)
        {
            this.output = output;
        }

        // Runs one line; false when the line ends the session.
        public bool Run(string line)
        {
            // Blank lines and lines that start with # do nothing, and no game time passes for
            // them.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            if (line == "quit")
            {
                return false;
            }
            if (line.StartsWith("wait "))
            {
                // `wait 2.5` runs 2.5 seconds of game time. The number is read with a dot decimal
                // in any locale, and one that does not parse throws out of Run.
                Program.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
                return true;
            }
            // Touch words are tried before `click` and before binding paths, so a binding source
            // named `tap` can never be reached. A swipe with an unknown direction falls through to
            // Act.
            if (Touch(line))
            {
                Program.Run(ActionTime);
                return true;
            }
            if (line.StartsWith("click "))
            {
                try
                {
                    // An exception from the handler goes to the Unity log, not to the output, and
                    // the action's time still runs.
                    Press(line.Substring(6).Trim());
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
                Program.Run(ActionTime);
                return true;
            }
            if (line == "sources")
            {
                output.WriteLine("> {0}", string.Join(" ", BindingManager.Instance.SourceNames));
                return true;
            }
            if (line == "screen")
            {
                // Prints an empty name while no ScreenManager exists.
                output.WriteLine("> screen = {0}", ScreenManager.Instance == null ? null : ScreenManager.Instance.GetCurrentMenuName());
                return true;
            }
            // Anything else is a binding path: an assignment, a command, or a value to print.
            try
            {
                Act(line);
            }
            catch (Exception e)
            {
                output.WriteLine("> error: {0}", e.Message);
            }
            Program.Run(ActionTime);
            return true;
        }

        // The player's touches in a level: `swipe left|right|up|down`, `tap`, `doubletap`; the device's keys: `key Escape`.
        static bool Touch(string line)
        {
            var parts = line.Split(' ');
            TouchInput.SwipeDirection direction;
            // Names match in any case. Enum.TryParse also accepts a number, so `swipe 1` picks the
            // value 1.
            if (parts[0] == "swipe" && parts.Length == 2 && Enum.TryParse(parts[1], true, out direction))
            {
                LevelScene.Swipe(direction);
                return true;
            }
            UnityEngine.KeyCode key;
            if (parts[0] == "key" && parts.Length == 2 && Enum.TryParse(parts[1], true, out key))
            {
                UnityEngine.Input.Press(key);
                return true;
            }
            if (line == "tap")
            {
                LevelScene.Tap();
                return true;
            }
            if (line == "doubletap")
            {
                LevelScene.DoubleTap();
                return true;
            }
            return false;
        }

        // `click PATH`: a tap, as the event system hands it on, on the active object whose path in the scene ends with
        // PATH and that handles pointer clicks: a UI Button (its onClick, as the inspector wired it) or the game's own
        // click listener (UIEventListenerForUGUI), e.g. `click TutorialItemHint/CloseButton`.
        // As the event system's raycast, a tap passes by an object whose own Graphic is set not to take it.
        void Press(string path)
        {
            // The first match in the order FindObjectsOfType returns wins. Inactive objects are
            // not returned, and isActiveAndEnabled also drops disabled components.
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<UnityEngine.MonoBehaviour>())
            {
                var handler = behaviour as UnityEngine.EventSystems.IPointerClickHandler;
                var graphic = behaviour.GetComponent<UnityEngine.UI.Graphic>();
                // The leading slashes make only whole names match: `/Canvas/Box/CloseButton` ends
                // with `/CloseButton`, but `/Canvas/XCloseButton` does not.
                if (handler != null && behaviour.isActiveAndEnabled && (graphic == null || graphic.raycastTarget) && ("/" + PathOf(behaviour.transform)).EndsWith("/" + path))
                {
                    // The event carries no event system, so a handler that reads the pointer's
                    // data gets its defaults.
                    handler.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    output.WriteLine("> click {0} done", path);
                    return;
                }
            }
            output.WriteLine("> not found: {0}", path);
        }

        static string PathOf(UnityEngine.Transform transform)
        {
            // For example `Canvas/TutorialItemHint/CloseButton`; a root object is its name alone.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        // Game time that runs after each action, so that its effects take place before the next line.
        const float ActionTime = 0.5f;

        void Act(string line)
        {
            var root = BindingManager.Instance;
            // An `=` in first place does not make an assignment; such a line is looked up as a
            // path.
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                var path = line.Substring(0, equals).Trim();
                var text = line.Substring(equals + 1).Trim();
                output.WriteLine(PropertyPath.SetValue(root, path, text) ? "> {0} = {1}" : "> not found: {0}", path, text);
                return;
            }
            // The line splits into at most two parts: `Shop.Buy 3 4` passes `3 4` as a single
            // argument.
            var parts = line.Split(new[] { ' ' }, 2);
            object value;
            if (!PropertyPath.TryResolve(root, parts[0], out value))
            {
                output.WriteLine("> not found: {0}", parts[0]);
                return;
            }
            var command = value as ICommand;
            if (command == null)
            {
                output.WriteLine("> {0} = {1}", parts[0], Show(value));
                return;
            }
            if (parts.Length > 1)
            {
                command.Execute(parts[1]);
            }
            else
            {
                command.Execute();
            }
            output.WriteLine("> {0} done", parts[0]);
        }

        static string Show(object value)
        {
            if (value == null)
            {
                return "null";
            }
            var list = value as System.Collections.ICollection;
            if (list != null && !(value is string))
            {
                // A collection prints only its count, e.g. `[3 items]`.
                return string.Format("[{0} items]", list.Count);
            }
            // Uses the invariant culture, so 1.5 prints as `1.5` in any locale.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
