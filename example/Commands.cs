/*
 * Turns text commands into actions on the running Unity scene and reports the results on the
 * console. Run splits a line into a verb and the rest, then dispatches it. call finds an active
 * component by class name and invokes one of its methods through reflection, converting one
 * optional argument. type writes into an InputField, collide hands the player body and the nearest
 * tagged object to Host.Collide, and wait steps Host.Frame. show walks every active GUIPanelBase
 * and prints a text picture of the screen. Each command reports its own failures as a console line
 * and keeps going, and only quit makes Run return false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // Unity's part between frames: taps and animation events (call), typing, the physics engine's
    // touches (collide), the passing of time (wait) and what the screen shows (show).
    public static class Commands
    {
        // Runs one command line; false when it was quit.
        public static bool Run(string line)
        {
            // Only the first space splits, so the line gives at most two parts and a call argument
            // or typed text may keep inner spaces.
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank or whitespace-only line does nothing and keeps the loop going.
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "call": Call(rest); break;
                // Substring(5) skips "type" and the single space that must follow it for words to
                // have two parts, so inner and trailing spaces survive: "  type  hi " gives " hi
                // ", where rest would give "hi".
                case "type": Type(words.Length > 1 ? line.TrimStart().Substring(5) : ""); break;
                case "collide": Collide(rest); break;
                case "wait":
                    float seconds;
                    // The invariant culture makes "0.5" parse on any machine locale; a value that
                    // fails to parse runs no frames.
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                    else Console.WriteLine("wait needs SECONDS: " + rest);
                    break;
                // Write, not WriteLine, because every line Show builds already ends with a
                // newline.
                case "show": Console.Write(Show()); break;
                case "quit": return false;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
            return true;
        }

        // Runs frames for that many seconds (60 a second, in real time).
        public static void Wait(float seconds)
        {
            // Rounded to whole frames: 0.5 s gives 30 frames, 0.01 s gives 1 because 0.6 rounds
            // up, and zero or negative seconds give none.
            int frames = (int)Math.Round(seconds * 60);
            // A quit requested during a frame ends the wait before the remaining frames run.
            for (int i = 0; i < frames && !Host.QuitRequested; i++) Host.Frame();
        }

        // call TYPE.METHOD [ARG]: the method of the active component of that type, ARG converted to its parameter.
        static void Call(string text)
        {
            string[] parts = text.Split(new[] { ' ' }, 2);
            // The last dot splits, so "A.B.C" names type "A.B" and method "C"; the type part is
            // then compared with the component's unqualified class name.
            int dot = parts[0].LastIndexOf('.');
            if (dot < 0)
            {
                Console.WriteLine("call needs TYPE.METHOD: " + text);
                return;
            }
            string typeName = parts[0].Substring(0, dot);
            string methodName = parts[0].Substring(dot + 1);
            string arg = parts.Length > 1 ? parts[1].Trim() : null;

            // Only components on active objects are found, and when several share the class name
            // the first one Unity returns is used.
            MonoBehaviour target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == typeName);
            if (target == null)
            {
                Console.WriteLine("no active " + typeName);
                return;
            }
            int argCount = arg == null ? 0 : 1;
            MethodInfo method = null;
            // Walks from the concrete class up through its bases and looks only at the methods
            // declared at each level, so a private base-class method is reachable and the most
            // derived declaration wins.
            for (System.Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            {
                // A method fits when it has no more than argCount required parameters and at least
                // argCount parameters in all: with argument "3", Foo(int a, bool b = false) fits,
                // while with no argument Foo(int) does not.
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= argCount && m.GetParameters().Length >= argCount);
            }
            if (method == null)
            {
                Console.WriteLine("no method " + typeName + "." + methodName + " with " + argCount + " argument(s)");
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = new object[parameters.Length];
            try
            {
                // Only the first parameter can take the converted argument; the rest take their
                // declared defaults, so the example above gives args {3, false}.
                for (int i = 0; i < parameters.Length; i++) args[i] = i < argCount ? Convert(arg, parameters[i].ParameterType) : parameters[i].DefaultValue;
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException)
            {
                // Only parameter 0 is ever converted, so it is always the one named here.
                Console.WriteLine("cannot pass " + arg + " as " + parameters[0].ParameterType.Name);
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                if (method.ReturnType != typeof(void)) Console.WriteLine(typeName + "." + methodName + " = " + result);
            }
            catch (TargetInvocationException e)
            {
                // Invoke wraps whatever the called method throws, so the inner exception is the
                // one printed.
                Console.WriteLine("Error: " + e.InnerException);
            }
        }

        /// <summary>
        /// Strings pass unchanged, enums parse by member name ignoring case, and other types go
        /// through ChangeType with the invariant culture, so "1.5" becomes the float 1.5 anywhere;
        /// failures throw the exceptions Call catches.
        /// </summary>
        static object Convert(string arg, System.Type type)
        {
            if (type == typeof(string)) return arg;
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        // type TEXT: into the open InputField.
        static void Type(string text)
        {
            // With several InputFields open, the text goes to whichever one Unity returns first.
            InputField field = UnityEngine.Object.FindObjectOfType<InputField>();
            if (field == null)
            {
                Console.WriteLine("no open InputField");
                return;
            }
            field.text = text;
        }

        // collide TAG: the bike's body touches the nearest active object with that tag.
        static void Collide(string tag)
        {
            GameObject body = GameObject.FindWithTag("PlayerBody");
            if (body == null)
            {
                Console.WriteLine("no bike out");
                return;
            }
            // The body itself is excluded, so collide PlayerBody cannot pick it; distance is
            // measured between transform positions, and OrderBy keeps Unity's order among equal
            // distances.
            GameObject other = GameObject.FindGameObjectsWithTag(tag).Where(o => o != body)
                .OrderBy(o => Vector3.Distance(o.transform.position, body.transform.position)).FirstOrDefault();
            if (other == null)
            {
                Console.WriteLine("no active " + tag);
                return;
            }
            Host.Collide(body, other);
        }

        // The screen: each open panel, its open sub-panels, texts, numbers and buttons, one a line.
        public static string Show()
        {
            StringBuilder screen = new StringBuilder();
            // Panels print at column zero in the order Unity returns them, with their children
            // starting at depth 1.
            foreach (GUIPanelBase panel in UnityEngine.Object.FindObjectsOfType<GUIPanelBase>())
            {
                screen.AppendLine(panel.name);
                foreach (Transform child in Children(panel.transform)) ShowObject(child.gameObject, 1, screen);
            }
            return screen.ToString();
        }

        static void ShowObject(GameObject go, int depth, StringBuilder screen)
        {
            // An inactive object hides its whole subtree, since its children are never visited.
            if (!go.activeInHierarchy) return;
            string indent = new string(' ', depth * 2);
            NumericToImageUGUI number = go.GetComponent<NumericToImageUGUI>();
            Button button = go.GetComponent<Button>();
            // A number display prints as one line of spelled digits, and its digit children are
            // not walked.
            if (number != null)
            {
                screen.AppendLine(indent + go.name + ": " + Spell(go));
                return;
            }
            if (button != null)
            {
                // The label comes from the first active Text under the button and falls back to
                // the object name when that text is empty or missing; returning afterwards keeps
                // the label from printing again as a child.
                Text label = go.GetComponentInChildren<Text>();
                string text = label != null && label.text != "" ? label.text : go.name;
                screen.AppendLine(indent + "[" + text + "]" + (button.interactable ? "" : " (can't press)"));
                return;
            }
            // indent was computed before depth grows, so the sub-panel's own lines keep its level
            // and only its children print one level deeper.
            if (go.GetComponent<SubPanelBase>() != null)
            {
                screen.AppendLine(indent + go.name + ":");
                depth++;
            }
            Text txt = go.GetComponent<Text>();
            // Text, InputField and the needle are checked independently, so one object may print
            // several lines.
            if (txt != null) screen.AppendLine(indent + go.name + ": " + txt.text);
            InputField input = go.GetComponent<InputField>();
            if (input != null) screen.AppendLine(indent + go.name + ": [" + input.text + "]");
            // Matched by object name alone, so renaming the needle drops this line; the z angle
            // prints with one decimal, such as 45.0 deg.
            if (go.name == "SpeedNeedle") screen.AppendLine(indent + "SpeedNeedle: " + go.transform.localEulerAngles.z.ToString("0.0", CultureInfo.InvariantCulture) + " deg");
            foreach (Transform child in Children(go.transform)) ShowObject(child.gameObject, depth, screen);
        }

        static Transform[] Children(Transform t)
        {
            Transform[] children = new Transform[t.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = t.GetChild(i);
            return children;
        }

        // The number that the active digit images spell, read from their sprites' names.
        static string Spell(GameObject number)
        {
            StringBuilder digits = new StringBuilder();
            foreach (Image image in number.GetComponentsInChildren<Image>())
            {
                // The number's own Image is skipped; sprite names join in hierarchy order, so
                // sprites named 4 then 2 give 42.
                if (image.gameObject != number && image.sprite != null) digits.Append(image.sprite.name);
            }
            return digits.ToString();
        }
    }
}
