/*
 * Shows a line of text for a given number of seconds, then plays the "Despawn" animator state; the
 * object stays in the scene until despawn is called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DialogueBubble : MonoBehaviour
{
    private Text text;
    private Animator animator;

    private void Awake()
    {
        text = GetComponent<Text>();
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Relies on Awake having cached the Text and Animator components.
    /// </summary>
    public void init(string text, float lifetime)
    {
        this.text.text = text;
        StartCoroutine(lifeCoroutine(lifetime));
    }

    private IEnumerator lifeCoroutine(float lifetime)
    {
        yield return new WaitForSeconds(lifetime);
        animator.Play("Despawn");
    }

    public void despawn()
    {
        Destroy(gameObject);
    }
}
