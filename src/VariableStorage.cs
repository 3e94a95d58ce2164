using System.Collections.Generic;
using Yarn.Unity;

/// <summary>
/// The dialogue variables by name. A name never set reads as an unset value, which reads false.
/// </summary>
public class VariableStorage : VariableStorageBehaviour {
    Dictionary<string, Yarn.Value> variables = new Dictionary<string, Yarn.Value>();

    public override void SetValue(string variableName, Yarn.Value value) {
        variables[variableName] = value;
    }

    public override Yarn.Value GetValue(string variableName) {
        if (variables.ContainsKey(variableName)) {
            return variables[variableName];
        }
        return new Yarn.Value();
    }

    public Dictionary<string, Yarn.Value> getVariableDict() {
        return variables;
    }
}
