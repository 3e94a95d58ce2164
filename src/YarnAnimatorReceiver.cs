/*
 * Lets Yarn dialogue play a named state on this GameObject's Animator through the playAnim
 * command.
 */
using UnityEngine;
using Yarn.Unity;

public class YarnAnimatorReceiver : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    [YarnCommand("playAnim")]
    public void playAnim(string animName)
    {
        animator.Play(animName);
    }

}
