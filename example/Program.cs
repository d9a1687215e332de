/*
 * Runs the game as a text console. Main builds the Scene, then passes each input line to Act. Act
 * performs one player action on an object found by its GameObject name, advances the engine
 * through Host.Run and returns what Screen reports. Screen keeps shownTexts and shownWindows
 * between calls, so it prints only what changed since the previous call, and the first call prints
 * everything visible. Object names are the ones given in Scene and its menu builders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: builds the scene, runs the engine's frames and plays the player's actions from standard input.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Step length in seconds, passed to Host.Run together with the duration of each action.
        /// </summary>
        public const float frame = 0.02f;
        public readonly Scene scene;
        /// <summary>
        /// Last text printed for each text or input-field component. An unchanged text is not
        /// printed twice.
        /// </summary>
        readonly Dictionary<Behaviour, string> shownTexts = new Dictionary<Behaviour, string>();
        /// <summary>
        /// Last shown state of each object that Screen treats as a window.
        /// </summary>
        readonly Dictionary<GameObject, bool> shownWindows = new Dictionary<GameObject, bool>();

        public Program(string saveFolder)
        {
            scene = Scene.Build(saveFolder);
        }

        public static void Main(string[] args)
        {
            // The save folder is the first argument, or the working directory if none is given;
            // Scene.Build turns it into Application.persistentDataPath. An opening wait of 0.1
            // seconds prints the first screen.
            var program = new Program(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
            Console.Write(program.Act("wait 0.1"));
            string line;
            // Input stops at end of input or once Host.quit is set. Each action is echoed with a
            // "> " prefix before its output.
            while (!Host.quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line);
                Console.Write(program.Act(line));
            }
        }

        /// <summary>
        /// Plays one action, runs the frames after it and returns what the screen shows that changed.
        /// </summary>
        public string Act(string line)
        {
            // Splits into at most three words: action, object name and the rest, so typed text may
            // contain spaces. After every action 0.1 seconds run, unless the action is "wait".
            string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 2 ? words[2] : "";
            float seconds = 0.1f;
            try
            {
                switch (words[0])
                {
                    // The method or event name is the first word of the rest, and anything after
                    // it is the argument. For "click X M 3" the method is "M" and the argument is
                    // "3". With no third word at all, words[2] throws and the action is reported
                    // as not possible.
                    case "click": Click(Find(words[1]), words[2].Split(' ', 2)[0], rest.Contains(' ') ? rest.Split(' ', 2)[1] : null); break;
                    case "type":
                        var field = Find(words[1]).GetComponent<TMP_InputField>();
                        field.text = rest;
                        // onEndEdit is invoked here so that its listeners run just as when editing
                        // ends.
                        field.onEndEdit.Invoke(field.text);
                        break;
                    case "slide": Find(words[1]).GetComponent<Slider>().value = Number(rest); break;
                    case "pointer":
                        foreach (var c in Find(words[1]).GetComponents<Component>())
                        {
                            // Every component with the matching handler gets a new
                            // PointerEventData. Any word other than enter or exit does nothing,
                            // but frames still run.
                            if (rest == "enter" && c is IPointerEnterHandler enter) enter.OnPointerEnter(new PointerEventData());
                            if (rest == "exit" && c is IPointerExitHandler exit) exit.OnPointerExit(new PointerEventData());
                        }
                        break;
                    case "axis":
                        // The axis name may contain spaces, so it runs from after "axis " up to
                        // the last space. For "axis Mouse X 0.5", last is 12, so the name is
                        // Substring(5, 7), "Mouse X", and the value is 0.5.
                        int last = line.TrimEnd().LastIndexOf(' ');
                        Input.SetAxis(line.Substring(5, last - 5).Trim(), Number(line.Substring(last)));
                        break;
                    case "wait": seconds = Number(words[1]); break;
                    // An unknown action returns at once, and no frames run.
                    default: return "unknown action: " + words[0] + "\n";
                }
            }
            catch (Exception e) when (e is NullReferenceException || e is IndexOutOfRangeException || e is ArgumentException || e is FormatException)
            {
                return "can't do that: " + line + "\n";
            }
            Host.Run(seconds, frame);
            return Screen();
        }

        /// <summary>
        /// The invariant culture means a dot is always the decimal separator.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static GameObject Find(string name) => GameObject.Find(name);

        /// <summary>
        /// A button whose onClick calls that public method of a component of the object (or the object's own onClick event).
        /// </summary>
        static void Click(GameObject target, string method, string argument)
        {
            // Components are tried in order and the first match wins. A public field with that
            // name holding a UnityEvent is invoked; otherwise the first public instance method
            // with that name is. A method's first parameter gets the argument converted with the
            // invariant culture. A missing argument becomes an empty string, which fails to
            // convert to a number.
            foreach (var component in target.GetComponents<Component>())
            {
                var type = component.GetType();
                if (type.GetField(method)?.GetValue(component) is UnityEvent clicked) { clicked.Invoke(); return; }
                var info = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == method);
                if (info == null) continue;
                var parameters = info.GetParameters();
                object[] values = parameters.Length == 0 ? new object[0]
                    : new[] { Convert.ChangeType(argument ?? "", parameters[0].ParameterType, CultureInfo.InvariantCulture) };
                info.Invoke(component, values);
                return;
            }
            // No component had a matching field or method, so Act prints "can't do that".
            throw new ArgumentException(method);
        }

        /// <summary>
        /// Each shown text that changed, and each window shown or hidden since the last look.
        /// </summary>
        public string Screen()
        {
            var output = new System.Text.StringBuilder();
            var objects = Host.Objects.ToList();
            foreach (var go in objects)
            {
                // An object with children counts as a window in several cases: it sits directly
                // under the canvas or one level below it, it is the sign-in object, or its name
                // ends in Window or Panel. StatsWindow, for example, qualifies by its name alone.
                bool window = go.transform.childCount > 0 && (go.transform.parent == scene.canvas || go.transform.parent?.parent == scene.canvas || go.name == "XsollaLogin" || go.name.EndsWith("Window") || go.name.EndsWith("Panel"));
                if (window)
                {
                    bool shown = go.activeInHierarchy;
                    // A window seen before is printed only when its state flips. A window seen for
                    // the first time is printed only if it is shown, so windows that start hidden
                    // stay silent.
                    if (shownWindows.TryGetValue(go, out bool was) ? was != shown : shown)
                        output.AppendLine((shown ? "[shown] " : "[hidden] ") + go.name);
                    shownWindows[go] = shown;
                }
                foreach (var text in go.GetComponents<Behaviour>())
                {
                    // Only TMP_Text and TMP_InputField give a text. Empty texts are skipped, as
                    // are texts on inactive objects or disabled components. A text that is hidden
                    // and then shown again with the same value is not reprinted, because its last
                    // value stays stored.
                    string shownText = (text as TMP_Text)?.text ?? (text as TMP_InputField)?.text;
                    if (!go.activeInHierarchy || !text.enabled || string.IsNullOrEmpty(shownText)) continue;
                    if (shownTexts.TryGetValue(text, out string last) && last == shownText) continue;
                    shownTexts[text] = shownText;
                    output.AppendLine(go.name + ": " + shownText);
                }
            }
            // Windows that now test false as objects but were last seen shown are reported hidden
            // once, then dropped from the dictionary.
            foreach (var gone in shownWindows.Keys.Where(w => !w && shownWindows[w]).ToList())
            {
                output.AppendLine("[hidden] " + gone.name);
                shownWindows.Remove(gone);
            }
            return output.ToString();
        }
    }
}
