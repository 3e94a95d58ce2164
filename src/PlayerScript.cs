using UnityEngine;
using Yarn.Unity;

//This class holds the Player GameObject's player controller and handles playerinput.
public class PlayerScript : HumanoidMovementController
{
    [SerializeField] private GameObject playerCameraPrefab;
    [SerializeField] private GameObject playerUIPrefab;

    private Camera playerCamera;
    private PlayerUIScript playerUI;
    private GameManager gameManager;
    private Transform currentPointerClick;

    private bool canControl = true;
    private bool isTargetDialogue = false;


    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject); //player will stay across scenes

        //instantiate camera, player UI, and set references to them
        playerCamera = Instantiate(playerCameraPrefab, Vector3.zero, Quaternion.identity).GetComponent<Camera>();
        playerUI = Instantiate(playerUIPrefab, Vector3.zero, Quaternion.identity).GetComponent<Canvas>().GetComponent<PlayerUIScript>();

        // Yarn commands on this script find the object by its GameObject name, so the name must
        // stay "Player".
        gameObject.name = "Player";
    }

    private void Start()
    {
        gameManager = GameObject.FindWithTag("GameController").GetComponent<GameManager>();

        //set camera transform and target to a "dummy" transform that will be basically the player position + offset
        Transform playerCamFollowPoint = transform.Find("CameraFollowPoint");
        // The camera spawns at the origin, so it is moved onto the player before following starts.
        // Otherwise it would pan in from the origin.
        playerCamera.transform.position = playerCamFollowPoint.position; //teleport camera to player position
        playerCamera.GetComponent<CameraScript>().setTarget(playerCamFollowPoint);
    }

    //overrides HMC onReachedMovementTarget
    protected override void onReachedMovementTarget()
    {
        //if the current target is an NPC, start dialogue.
        if (isTargetDialogue)
        {
            // Only reached with isTargetDialogue set, so movementTarget is the NPC's transform and
            // must carry a DialogueNPC.
            startDialogue(movementTarget.GetComponent<DialogueNPC>());
        }
        base.onReachedMovementTarget();
    }

    //set the movement target to an NPC and flags isTargetDialogue
    public void setConversationTarget(DialogueNPC npc, float talkRange) 
    {
        faceTarget(npc.transform); //face the right direction
        // The stopping distance is set before moving so the player halts at talkRange from the
        // NPC. If control is disabled, it still faces the NPC and changes stopping distance but
        // does not move.
        setStoppingDist(talkRange);
        setMovementTarget(npc.transform, true);
    }

    //used by UI click signal to send player to a specified position
    public void setMovementTarget(Vector3 movementTargetPosition)
    {
        if (!canControl)
        {
            return;
        }
        // Reaching a clicked spot must never start a conversation.
        isTargetDialogue = false;

        //destroy clickPointer if it exists
        if (currentPointerClick)
        {
            // Keeps at most one click-target object alive.
            Destroy(currentPointerClick.gameObject);
        }

        // Restores the default distance, which setConversationTarget may have replaced with a talk
        // range.
        setStoppingDist(movementStoppingDist);
        // Base movement follows a Transform, so the clicked point gets an empty GameObject.
        currentPointerClick = new GameObject().transform;
        currentPointerClick.position = movementTargetPosition;
        base.setMovementTarget(currentPointerClick);
    }

    //covers the case where a caller passes in a Transform target instead of a Vector3
    //The bool flag isNPC defaults to false, and is used to set the isTargetDialogue bool when called by DialogueNPC
    public void setMovementTarget(Transform movementTarget, bool isNPC = false) 
    {
        if (!canControl)
        {
            return;
        }

        if (isNPC) //if called by DialogueNPC with isNPC = true
        {
            isTargetDialogue = true;
        }
        else //isNPC = false
        {
            isTargetDialogue = false;
        }

        base.setMovementTarget(movementTarget);
    }

    public void onSceneTransitionStart()
    {
        //prevents player from going out of bounds or moving while UI is covering the screen
        setCanMove(false);

        rigidBody.velocity = Vector2.zero; //sudden stop

        //clear target
        clearMovementTarget();
        
        // Cleared so a target left over from before the load cannot open dialogue.
        isTargetDialogue = false;

        playerUI.playFadeIn();

    }
    public void onSceneTransitionEnd()
    {
        //allows the player to move in the new scene
        setCanMove(true);

        // Snaps the camera to the player in the new scene instead of panning from the old
        // position.
        playerCamera.GetComponent<CameraScript>().teleportCamToTarget();

        playerUI.playFadeOut();
    }

    public void startDialogue(DialogueNPC npc)
    {
        //used when player collides with an NPC or reaches it when following a path
        setCanMove(false); //prevent movement during dialogue
        clearMovementTarget(); //prevent the player's movement
        gameManager.startDialogue(npc);
    }

    public void endDialogue()
    {
        //enable player movement again once dialogue ends
        setCanMove(true);
    }

    public void setCanControl(bool value)
    {
        canControl = value;
    }

    public void faceTarget(Transform target)
    {
        //used to face a target so that the dialogue works well
        float xDist = target.position.x - transform.position.x;
        setSpriteDirection(xDist);
    }

    public void endGame(string uiText, Sprite badgeIcon)
    {
        //called when player finishes the level and is rewarded a badge
        disableControl();
        playerUI.endGame(uiText, badgeIcon);
    }

    public void onDialogueTriggerEntered(DialogueTrigger trigger, bool commandOnly)
    {
        //called when player reaches a dialogue trigger
        if (!commandOnly)
        {
            setCanMove(false); //prevent player from moving while commands process
        }
        gameManager.startDialogue(trigger, commandOnly);
    }
    public void onDialogueTriggerEntered(string node)
    {
        //called with node to jump to and play
        setCanMove(false);
        gameManager.startDialogue(node);
    }

    [YarnCommand("giveDocumentAccess")]
    public void giveAccessToDocument(string documentID)
    {
        gameManager.gainAccessToDocument(documentID);
    }

    [YarnCommand("revokeDocumentAccess")]
    public void revokeAccessToDocument(string documentID)
    {
        gameManager.revokeAccessToDocument(documentID);
    }

    [YarnCommand("faceTarget")]
    public void faceTarget(string targetName)
    {
        Transform target = GameObject.Find(targetName).transform;
        // The sign picks the facing: target at x=2 and player at x=5 gives -3.
        float xDist = target.position.x - transform.position.x;
        setSpriteDirection(xDist);
    }

    [YarnCommand("forceMoveTo")]
    public void forceMoveTo(string targetName)
    {
        Transform target = GameObject.Find(targetName).transform;
        float xDist = target.position.x - transform.position.x;
        setSpriteDirection(xDist);
        // The move starts while control is still enabled; disabling it afterwards blocks clicks
        // until reenableControl.
        setMovementTarget(target);

        setCanControl(false);
    }

    [YarnCommand("disableControl")]
    public void disableControl() 
    {
        setCanControl(false);
    }

    [YarnCommand("reenableControl")]
    public void reenableControl()
    {
        setCanControl(true);
    }

    public PlayerUIScript getUIScriptInstance()
    {
        return playerUI;
    }

    public void setLevelBackgroundColor(Color backgroundColor)
    {
        // No-op while the camera reference is unset or its object destroyed.
        if (playerCamera)
        {
            playerCamera.GetComponent<CameraScript>().setLevelBackgroundColor(backgroundColor);
        }
    }

    public void setLevelBounds(LevelBounds levelBounds)
    {
        if (playerCamera)
        {
            playerCamera.GetComponent<CameraScript>().setLevelBounds(levelBounds);
        }
    }

}
