using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Fires only when every named Yarn variable holds its paired boolean. With no names it acts like a
/// plain DialogueTrigger.
/// </summary>
public class BooleanDialogueTrigger : DialogueTrigger {
    [SerializeField] string[] runConditionals; // a list of variable names in dialogueRunner memory IN ORDER
    [SerializeField] bool[] runConditionalValues; // a list of the respective variable boolean values in same order as the preceding lists are organized
    bool conditionalLocked;

    public override void Awake() {
        base.Awake();
        if (runConditionals.Length != 0) {
            conditionalLocked = true;
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
      if (conditionalLocked) {
        if (checkAllConditionals() && collision.gameObject.CompareTag("Player")) {
                trigger(collision.gameObject);
        }
      }
    else if (collision.gameObject.CompareTag("Player")) {
        trigger(collision.gameObject);
      }
    }

    bool checkAllConditionals() {
        // runConditionalValues needs at least as many entries as runConditionals, or this indexes
        // past its end.
        for (int i = 0; i < runConditionals.Length; i++) {
            string variableName = runConditionals[i];
            bool conditionVal = runConditionalValues[i];
            if (dialogueRunner.variableStorage.GetValue(variableName).AsBool != conditionVal) {
            return false;
            }
        }
        return true;
    }
}
