/*
 * When a Player-tagged collider enters, plays the optional start clip through the attached
 * AudioSource, then hands the scene name, spawn position and end clip to the GameManager found by
 * tag to run the transition. A Yarn command can change the destination at runtime.
 */
using System.Globalization;
using UnityEngine;
using Yarn.Unity;


public class TransitionTrigger : MonoBehaviour
{
    [SerializeField] protected string nextSceneName;
    [SerializeField] protected AudioClip transitionSFXStart;
    [SerializeField] protected AudioClip transitionSFXEnd;
    [SerializeField] protected Vector2 nextSpawnPosition;

    private AudioSource audioSource;



    protected virtual void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void playSFX(AudioClip transitionSFX)
    {

        audioSource.PlayOneShot(transitionSFX);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            
            if (transitionSFXStart != null)
            {
                playSFX(transitionSFXStart);
            }

            //call transition game manager method to begin a scene transition
            GameObject.FindWithTag("GameController").GetComponent<GameManager>().onTransitionTriggered(nextSceneName, nextSpawnPosition, transitionSFXEnd);
            
        }
    }

    [YarnCommand("setTransitionTrigger")]
    public void setTransitionTriggerToScene(string scene, string posX, string posY)
    {
        nextSceneName = scene;
        // Invariant culture makes "1.5" parse the same under every locale; a malformed value
        // throws after nextSceneName has already changed.
        nextSpawnPosition = new Vector2(float.Parse(posX, CultureInfo.InvariantCulture), float.Parse(posY, CultureInfo.InvariantCulture));
    }

}
