// Stand-in for the Yarn Spinner dialogue library (namespaces Yarn and Yarn.Unity): not Yarn Spinner,
// only the members the game's scripts call. A script holds nodes ("title: Name", "---", lines,
// "==="); a node's lines are <<set $name to value>>, <<command ObjectName args...>>, or a line of
// dialogue shown through the dialogue UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Yarn {
    public class Value {
        public enum Type { Number, String, Bool, Null }

        public Type type { get; }
        readonly object value;

        // A value made from nothing is unset, and reads false.
        public Value() { type = Type.Null; }
        public Value(bool value) { type = Type.Bool; this.value = value; }
        public Value(float value) { type = Type.Number; this.value = value; }
        public Value(string value) { type = Type.String; this.value = value; }

        public bool AsBool {
            get { return type == Type.Bool ? (bool)value : type == Type.Number ? (float)value != 0 : !string.IsNullOrEmpty(value as string); }
        }
        public float AsNumber {
            get {
                if (type == Type.Bool) {
                    return AsBool ? 1 : 0;
                }
                return type == Type.Number ? (float)value : float.TryParse(value as string, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0;
            }
        }
        public string AsString {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture) ?? ""; }
        }
    }

    public class Dialogue {
        HashSet<string> visited = new HashSet<string>();
        public IEnumerable<string> visitedNodes {
            get { return visited; }
            set { visited = new HashSet<string>(value); }
        }
        internal void visit(string node) { visited.Add(node); }
    }
}

namespace Yarn.Unity {
    [AttributeUsage(AttributeTargets.Method)]
    public class YarnCommandAttribute : Attribute {
        public string commandString;
        public YarnCommandAttribute(string commandString) { this.commandString = commandString; }
    }

    public abstract class VariableStorageBehaviour : MonoBehaviour {
        public abstract void SetValue(string variableName, Value value);
        public abstract Value GetValue(string variableName);
    }

    /// <summary>
    /// What the runner shows a dialogue through: it opens, each line is shown until the UI calls
    /// onLineComplete, and it closes.
    /// </summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour {
        public virtual void DialogueStarted() { }
        public abstract void RunLine(string line, Action onLineComplete);
        public virtual void DialogueComplete() { }
    }

    public class DialogueRunner : MonoBehaviour {
        public DialogueUIBehaviour dialogueUI;
        public VariableStorageBehaviour variableStorage;
        public Dialogue dialogue { get; } = new Dialogue();
        readonly Dictionary<string, List<string>> nodes = new Dictionary<string, List<string>>();

        // A node added again replaces the earlier one.
        public void AddScript(TextAsset script) {
            string title = null;
            List<string> body = null;
            foreach (string line in script.text.Split('\n').Select(l => l.Trim())) {
                if (body == null && line.StartsWith("title:")) {
                    title = line.Substring(6).Trim();
                } else if (body == null && line == "---") {
                    nodes[title] = body = new List<string>();
                } else if (line == "===") {
                    body = null;
                } else if (body != null && line.Length > 0 && !line.StartsWith("//")) {
                    body.Add(line);
                }
            }
        }

        /// <summary>
        /// With commandOnly, sets and commands run but no line is shown and the UI is neither opened
        /// nor closed.
        /// </summary>
        public void StartDialogue(string startNode, bool commandOnly) {
            if (!nodes.ContainsKey(startNode)) {
                throw new ArgumentException($"No node named \"{startNode}\" has been loaded.");
            }
            dialogue.visit(startNode);
            if (!commandOnly) {
                dialogueUI.DialogueStarted();
            }
            run(nodes[startNode], 0, commandOnly);
        }

        // Runs lines until one is shown; the UI's onLineComplete goes on from the line after it.
        void run(List<string> lines, int index, bool commandOnly) {
            for (; index < lines.Count; index++) {
                string line = lines[index];
                if (line.StartsWith("<<set ")) {
                    string statement = line.Substring(6, line.Length - 8);
                    int to = statement.IndexOf(" to ");
                    variableStorage.SetValue(statement.Substring(0, to).Trim(), parse(statement.Substring(to + 4).Trim()));
                } else if (line.StartsWith("<<")) {
                    runCommand(line.Substring(2, line.Length - 4).Split(' ', StringSplitOptions.RemoveEmptyEntries));
                } else if (!commandOnly) {
                    int next = index + 1;
                    dialogueUI.RunLine(line, () => run(lines, next, commandOnly));
                    return;
                }
            }
            if (!commandOnly) {
                dialogueUI.DialogueComplete();
            }
        }

        static Value parse(string text) {
            if (text == "true" || text == "false") {
                return new Value(text == "true");
            }
            if (text.StartsWith("\"")) {
                return new Value(text.Trim('"'));
            }
            return new Value(float.Parse(text, CultureInfo.InvariantCulture));
        }

        // Calls every [YarnCommand] method of that name, taking the arguments given, on the scripts
        // of the live object so named.
        static void runCommand(string[] words) {
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            object[] args = words.Skip(2).ToArray<object>();
            bool answered = false;
            foreach (MonoBehaviour script in target?.components.OfType<MonoBehaviour>().ToList() ?? new List<MonoBehaviour>()) {
                foreach (MethodInfo method in script.GetType().GetMethods()) {
                    if (method.GetCustomAttribute<YarnCommandAttribute>()?.commandString == words[0] && method.GetParameters().Length == args.Length) {
                        answered = true;
                        Engine.guard(() => method.Invoke(script, args));
                    }
                }
            }
            if (!answered) {
                Debug.LogWarning($"Nothing answers <<{string.Join(" ", words)}>>");
            }
        }
    }
}
