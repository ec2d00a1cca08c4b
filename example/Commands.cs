/*
 * Runs one typed command at a time against the running game, through Host frames, Input presses
 * and direct calls on UI components, and returns what it prints. Run splits the line and
 * dispatches on the first word. Each input command runs at least one frame of FrameTime after it
 * acts, so the game reacts before the next command. Find, Name and Show share one path scheme, so
 * a path printed by screen can be passed back to click, hold, type or slide. Visibility and
 * usability both come from the chain of CanvasGroups that Groups walks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The typed commands: time, input and a look at the screen. Paths name objects from the scene root
    /// down, split by '/'; where siblings share a name, "[i]" picks the i-th of them.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// The fixed step handed to Host.Frame for every simulated frame, one thirtieth of a
        /// second; Wait also sleeps this long between its frames, which is 33 ms after truncation.
        /// </summary>
        public const float FrameTime = 1f / 30;

        /// <summary>
        /// Returned for any unknown first word, so a typo prints the command list instead of
        /// failing.
        /// </summary>
        public const string Help = "commands: wait SECONDS | frames N | tap X Y | click PATH | hold PATH SECONDS | " +
            "type PATH TEXT | slide PATH VALUE | tilt X Y | screen | pause | resume | quit";

        /// <summary>Runs one command line and returns what it prints.</summary>
        public static string Run(string line)
        {
            // The line splits into at most three words, so the third keeps its inner spaces: 'type
            // Canvas/Field hello world' gives the text 'hello world'. A command that lacks an
            // argument it reads throws IndexOutOfRangeException at words[1] or words[2].
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line does nothing and prints nothing.
            if (words.Length == 0)
            {
                return "";
            }
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    return "";
                case "frames":
                    // The count is truncated on every test, so 'frames 2.7' runs two frames and a
                    // zero or negative count runs none.
                    for (int i = 0; i < (int)Number(words[1]); i++)
                    {
                        Host.Frame(FrameTime);
                    }
                    return "";
                case "tap":
                    // The press is at raw screen coordinates and is held for exactly one frame;
                    // one more frame runs after the release.
                    Input.Press(new Vector2(Number(words[1]), Number(words[2])));
                    Host.Frame(FrameTime);
                    Input.Release();
                    Host.Frame(FrameTime);
                    return "";
                case "click":
                    return Press(words[1], 0);
                case "hold":
                    return Press(words[1], Number(words[2]));
                case "type":
                    // A missing object and an object without an InputField both end in the same
                    // message, through the null-conditional.
                    InputField field = Find(words[1])?.GetComponent<InputField>();
                    if (field == null)
                    {
                        return "no field at " + words[1];
                    }
                    // With no third word the field is cleared. onEndEdit is invoked by hand
                    // because assigning text does not raise it.
                    field.text = words.Length > 2 ? words[2] : "";
                    field.onEndEdit.Invoke(field.text);
                    Host.Frame(FrameTime);
                    return "";
                case "slide":
                    Slider slider = Find(words[1])?.GetComponent<Slider>();
                    if (slider == null)
                    {
                        return "no slider at " + words[1];
                    }
                    // The Slider value setter clamps to the slider's range and raises
                    // onValueChanged.
                    slider.value = Number(words[2]);
                    Host.Frame(FrameTime);
                    return "";
                case "tilt":
                    // Only X and Y are given, so Z is 0. No frame runs here, so the new gravity is
                    // first seen on a frame that a later command runs.
                    Input.gyro.gravity = new Vector3(Number(words[1]), Number(words[2]));
                    return "";
                case "screen":
                    return Screen();
                case "pause":
                    Host.Pause();
                    return "";
                case "resume":
                    Host.Resume();
                    // One frame runs at once after resuming.
                    Host.Frame(FrameTime);
                    return "";
                case "quit":
                    Host.Quit();
                    return "";
                default:
                    return Help;
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so '0.5' reads the same on every locale; text that is
        /// not a number throws FormatException.
        /// </summary>
        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        /// <summary>Frames paced to the wall clock, so the game's timers and DateTime agree.</summary>
        static void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            // Each frame gets the real time since the previous one, not FrameTime, so the deltas
            // add up to the elapsed wall time. The loop stops on the first frame at or past the
            // target, so 'wait 0.1' runs about three frames and 'wait 0' runs none.
            while (last < seconds)
            {
                Thread.Sleep((int)(FrameTime * 1000));
                double now = clock.Elapsed.TotalSeconds;
                Host.Frame((float)(now - last));
                last = now;
            }
        }

        /// <summary>
        /// The finger goes down on the object (pointer-down handlers hear it), stays for the seconds,
        /// lifts; a usable button is then clicked and a usable toggle flips.
        /// </summary>
        static string Press(string path, float seconds)
        {
            // Both click and hold land here. A click holds for zero seconds, so Wait runs no
            // frames and the press lasts the single frame.
            GameObject go = Find(path);
            if (go == null)
            {
                return "nothing at " + path;
            }
            // The cast throws InvalidCastException when the object has no RectTransform, so only
            // UI objects can be pressed. The transform's position serves as both the press point
            // and the event position.
            var rect = (RectTransform)go.transform;
            Input.Press(rect.position);
            var data = new PointerEventData { position = rect.position };
            // Pointer handlers are called straight on this object's own components, with no
            // raycast. A covered object still hears them, but handlers on its parents do not.
            foreach (IPointerDownHandler handler in go.GetComponents<MonoBehaviour>().OfType<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            Host.Frame(FrameTime);
            Wait(seconds);
            Input.Release();
            foreach (IPointerUpHandler handler in go.GetComponents<MonoBehaviour>().OfType<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
            // Usability is checked after the release, so a press that disables the control or
            // hides its group gets no click.
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null && Usable(selectable))
            {
                (selectable as Button)?.onClick.Invoke();
                // Setting isOn raises the toggle's onValueChanged. A Toggle is not a Button, so it
                // is never also clicked.
                if (selectable is Toggle toggle)
                {
                    toggle.isOn = !toggle.isOn;
                }
            }
            Host.Frame(FrameTime);
            return "";
        }

        /// <summary>
        /// Only parentless objects count. FindObjectsOfType skips inactive objects, so an inactive
        /// root never matches.
        /// </summary>
        static IEnumerable<Transform> Roots() => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);

        /// <summary>The active object at the path, or null.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Roots();
            Transform found = null;
            // Each part is compared with Name(t), so it must carry the "[i]" suffix whenever
            // active siblings share the name. Levels below the root keep only children with
            // activeSelf, and the first part that matches nothing returns null.
            foreach (string part in path.Split('/'))
            {
                found = level.FirstOrDefault(t => Name(t) == part);
                if (found == null)
                {
                    return null;
                }
                level = found.Cast<Transform>().Where(t => t.gameObject.activeSelf);
            }
            return found.gameObject;
        }

        /// <summary>The object's name, with "[i]" when active siblings share it.</summary>
        static string Name(Transform t)
        {
            // A root is numbered among all roots, and any other object among its parent's active
            // children.
            IEnumerable<Transform> siblings = t.parent == null ? Roots() : t.parent.Cast<Transform>().Where(s => s.gameObject.activeSelf);
            List<Transform> same = siblings.Where(s => s.name == t.name).ToList();
            // The index is zero-based, in the order the siblings are enumerated: two active 'Item'
            // siblings become 'Item[0]' and 'Item[1]', while a lone one stays 'Item'.
            return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
        }

        /// <summary>
        /// What the screen shows: every active text (world texts with their screen point, to tap) and every
        /// usable button, toggle, slider and field, with its path.
        /// </summary>
        static string Screen()
        {
            var output = new StringBuilder();
            foreach (Transform root in Roots())
            {
                Show(root, Name(root), output);
            }
            // TrimEnd drops the last newline, and a screen with nothing shown gives an empty
            // string.
            return output.ToString().TrimEnd();
        }

        static void Show(Transform t, string path, StringBuilder output)
        {
            GameObject go = t.gameObject;
            // An inactive object, or a CanvasGroup with alpha 0 on it or above it, hides the whole
            // subtree, children included.
            if (!go.activeInHierarchy || !Visible(go))
            {
                return;
            }
            Text text = go.GetComponent<Text>();
            if (text != null && text.text.Length > 0)
            {
                output.AppendLine("text   " + path + ": " + Flat(text.text));
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            if (mesh != null && mesh.text.Length > 0)
            {
                // A world text is printed at Camera.main's screen point, rounded to whole pixels,
                // so the two numbers can be given straight to tap.
                Vector3 point = Camera.main.WorldToScreenPoint(t.position);
                output.AppendLine(string.Format(CultureInfo.InvariantCulture, "world  {0} at {1:F0} {2:F0}: {3}", path, point.x, point.y, Flat(mesh.text)));
            }
            Selectable selectable = go.GetComponent<Selectable>();
            if (selectable != null && Usable(selectable))
            {
                // The type tests run in order, and any other usable Selectable, Button or not,
                // prints as 'button'.
                switch (selectable)
                {
                    case Toggle toggle:
                        output.AppendLine("toggle " + path + ": " + (toggle.isOn ? "on" : "off"));
                        break;
                    case Slider slider:
                        output.AppendLine("slider " + path + ": " + slider.value.ToString(CultureInfo.InvariantCulture));
                        break;
                    case InputField field:
                        output.AppendLine("field  " + path + ": " + field.text);
                        break;
                    default:
                        output.AppendLine("button " + path);
                        break;
                }
            }
            // Each child's path is the parent path plus its own indexed name, the same form that
            // Find reads.
            foreach (Transform child in t.Cast<Transform>().Where(c => c.gameObject.activeSelf))
            {
                Show(child, path + "/" + Name(child), output);
            }
        }

        /// <summary>
        /// Environment.NewLine is replaced first. Where it is \r\n, each line break becomes one
        /// space and any leftover \n becomes ' / '. Where it is \n, every break becomes a space and
        /// the second replace finds nothing.
        /// </summary>
        static string Flat(string text) => text.Replace(Environment.NewLine, " ").Replace("\n", " / ");

        /// <summary>The canvas groups over the object, its own first.</summary>
        static IEnumerable<CanvasGroup> Groups(Transform t)
        {
            // Walks from the object itself up to its root and yields the groups in that order.
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null)
                {
                    yield return group;
                }
            }
        }

        /// <summary>
        /// An object with no CanvasGroup above it is visible. One group at alpha 0 anywhere up the
        /// chain hides it.
        /// </summary>
        static bool Visible(GameObject go) => Groups(go.transform).All(group => group.alpha > 0);

        /// <summary>
        /// All four conditions must hold: the object is visible, every group above it is
        /// interactable, the Selectable's own interactable flag is set, and the object is active in
        /// the hierarchy.
        /// </summary>
        static bool Usable(Selectable selectable) =>
            Visible(selectable.gameObject) && Groups(selectable.transform).All(group => group.interactable)
            && selectable.interactable && selectable.gameObject.activeInHierarchy;
    }
}
