// The typed commands of the start, standing in for the touch screen and the scene's buttons:
// wait, swipe, key, click, type, tap, screen (the renderer's stand-in), and leave and return (the
// device's leaving the app and coming back).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Each command either feeds one event through Input and advances Engine, or acts directly on
    /// objects found in the running scene, so a script of lines drives the game the way touches and
    /// buttons would.
    /// </summary>
    public static class Commands
    {
        public static void Execute(string line)
        {
            // The split stops at four pieces and drops empty entries, so repeated spaces collapse
            // and the fourth piece keeps the rest of the line: "tap Shop Buy 3 extra" gives
            // words[3] = "3 extra". A blank line gives an empty array, and words[0] then throws.
            string[] words = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "wait":
                    // The seconds are parsed with the invariant culture, so "0.5" reads the same
                    // whatever the machine's locale.
                    Engine.Run(float.Parse(Arg(words, 1), CultureInfo.InvariantCulture));
                    break;
                case "swipe":
                    Swipe(Arg(words, 1));
                    break;
                case "key":
                    Input.FeedKey(Arg(words, 1));
                    // Key and click each feed a single event and then advance the engine by
                    // exactly one Engine.Step, so the next command sees the frame that followed
                    // the event.
                    Engine.Step();
                    break;
                case "click":
                    Input.FeedClick(float.Parse(Arg(words, 1), CultureInfo.InvariantCulture), float.Parse(Arg(words, 2), CultureInfo.InvariantCulture));
                    Engine.Step();
                    break;
                case "type":
                    // Type takes the raw line after the first space rather than the split words,
                    // so inner spacing survives: "type hello  world" sets "hello  world".
                    Type(line.Substring(line.IndexOf(' ') + 1));
                    break;
                case "tap":
                    // A fourth word becomes the single argument; without one, only parameterless
                    // methods match in Tap.
                    Tap(Arg(words, 1), Arg(words, 2), words.Length > 3 ? words[3] : null);
                    break;
                case "screen":
                    Console.Write(Screen());
                    break;
                case "leave":
                    Engine.ApplicationPause(true);
                    break;
                case "return":
                    Engine.ApplicationPause(false);
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// Index 0 is the command word, so Arg(words, 1) is its first argument; a short line raises
        /// ArgumentException instead of an index error.
        /// </summary>
        private static string Arg(string[] words, int index)
        {
            if (words.Length <= index)
            {
                throw new ArgumentException("missing argument");
            }
            return words[index];
        }

        public static void Swipe(string direction)
        {
            if (direction != "left" && direction != "right")
            {
                throw new ArgumentException("swipe left|right");
            }
            // The swipe starts at the screen centre and moves 400 pixels sideways: on a 1080x1920
            // screen, left goes from (540, 960) to (140, 960).
            Vector2 center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            Vector2 to = center + new Vector2(direction == "left" ? -400f : 400f, 0f);
            Input.FeedSwipe(center, to, 4);
            Engine.Run(6 * Engine.FrameTime);
        }

        public static void Type(string text)
        {
            // FindObjectsOfType returns only active objects and in no fixed order, so with several
            // input fields the one that receives the text is not fixed.
            InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault()
                ?? throw new InvalidOperationException("no active input field");
            field.text = text;
        }

        // Calls what the scene's button wired to TARGET.METHOD would call: TARGET is a component
        // type or a GameObject name, the first active match.
        public static object Tap(string target, string method, string argument)
        {
            // A component matches when its runtime type's short name or its GameObject's name
            // equals the target.
            foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (mb.GetType().Name != target && mb.name != target)
                {
                    continue;
                }
                // The first instance method, public or not, with that name and with one parameter
                // when an argument is given, or none otherwise.
                MethodInfo info = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (info == null)
                {
                    // A matching object without the method does not end the search; a later object
                    // with the same name may have it.
                    continue;
                }
                // Conversion happens outside the try, so a bad argument propagates to the caller
                // instead of being recorded.
                object[] args = argument == null ? new object[0] : new[] { Convert(argument, info.GetParameters()[0].ParameterType) };
                try
                {
                    return info.Invoke(mb, args);
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown inside the called method is stored in Engine.Exceptions
                    // and logged, and Tap returns null, so the script goes on.
                    Engine.Exceptions.Add(e.InnerException);
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            throw new ArgumentException("no active " + target + " with " + method);
        }

        /// <summary>
        /// Enums are parsed by member name; other types go through ChangeType with the invariant
        /// culture, so "2.5" becomes 2.5f for a float parameter.
        /// </summary>
        private static object Convert(string value, System.Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            UI_GamePlayManager ui = UnityEngine.Object.FindObjectOfType<UI_GamePlayManager>();
            // A view that is not an MView<UIGamePlayPanel>, or a missing manager, reports "none".
            MUI.MView<UIGamePlayPanel> panel = ui != null ? ui.CurrentView as MUI.MView<UIGamePlayPanel> : null;
            text.AppendLine("panel: " + (panel != null ? panel.Type.ToString() : "none"));
            text.AppendLine("popups: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BasePopup>().Select(p => p.Type.ToString())));
            foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Canvas canvas = label.gameObject.GetComponentInParent<Canvas>();
                // A label is shown only if it is enabled and has text and its nearest Canvas is
                // enabled or absent; newlines become " / " so each label stays on one line.
                if (label.enabled && label.text.Length > 0 && (canvas == null || canvas.enabled))
                {
                    text.AppendLine("  " + Path(label.transform) + ": " + label.text.Replace("\n", " / "));
                }
            }
            return text.ToString();
        }

        private static string Path(Transform t)
        {
            // Names from the root down, joined with "/", such as "UI/Panels/InGame/count".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
