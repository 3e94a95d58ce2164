/*
 * Gates a DialogueNPC's hover and click behind Yarn boolean variables, each name paired by index
 * with the value it must hold. Awake sets the NPC's interactable state from the current variables,
 * and updateConditionalState has to be called again whenever those variables change.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BooleanDialogueNPC : DialogueNPC
{
    [SerializeField]
    private string[] runConditionals;
    [SerializeField]
    private bool[] runConditionalValues;

    private Yarn.Unity.DialogueRunner dialogueRunner;

    protected override void Awake()
    {
        // Assigned before updateConditionalState runs, because that check reads this runner's
        // variable storage.
        dialogueRunner = GameObject.FindWithTag("Dialogue Runner").GetComponent<Yarn.Unity.DialogueRunner>();
        base.Awake();
        updateConditionalState();
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        if (checkAllConditionals())
        {
            base.OnPointerEnter(eventData);
        }
    }
    
    public override void OnPointerClick(PointerEventData eventData) {
        if (checkAllConditionals())
        {
            base.OnPointerClick(eventData);
        }
    }

    private bool checkAllConditionals()
    {
        for (int x = 0; x < runConditionals.Length; ++x)
        {
            string conditional = runConditionals[x];
            // runConditionalValues must be at least as long as runConditionals, or this index
            // throws.
            bool matchingConditionalValue = runConditionalValues[x];

            if (dialogueRunner.variableStorage.GetValue(conditional).AsBool != matchingConditionalValue)
            {
                // The first mismatch stops the check; with no conditionals the loop is skipped and
                // the result is true.
                return false;
            }
        }
        return true;
    }

    public void updateConditionalState()
    {
        if(checkAllConditionals())
        {
            setInteractable(true);
        } else {
            setInteractable(false);
        }
    }
}
