/*
 * Holds a player's color, name and score and steers it by mouse drag. GameController calls init to
 * assign color and index, then MyUpdate each frame, which runs Move unless in the menu; subclasses
 * may override both.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Color c;
    public Transform ballCollectorTransform;
	public MeshRenderer magnetMeshRenderer;
    public TMPro.TextMeshPro playerNameText;
    [HideInInspector]
    public int playerIndex;
    [HideInInspector]
    public string playerName;
    private Vector3 previousPos, currentPos;

    [HideInInspector]
    public int score;
    protected Vector3 direction=Vector3.zero;
    protected float speed=5f;

    public virtual void init (Color c,int playerIndex)
    {
        this.c  =c;
        this.playerIndex = playerIndex;
        score = 0;
        magnetMeshRenderer.material.color = c;
        // Index 0 is the human player: named "me" and recentred at the origin in x and z, keeping
        // its height.
        if(playerIndex==0){
            transform.position =new Vector3(0f,transform.position.y,0f);
            playerName="me";
            playerNameText.text=playerName;
        }
        else
        {   
            playerName = "player "+playerIndex;
            playerNameText.text=playerName;
        }
    }

    void Move ()
    {
        // Stores the press position so the drag vector is measured from where the press began.
        if (Input.GetMouseButtonDown (0))
        {
            previousPos = Input.mousePosition;
        }

        if (GameController.instance.gameState == GameState.GAME)
        {
            if (Input.GetMouseButton (0))
            {
                Vector3 currentPos = Input.mousePosition;
                float dirX = (currentPos - previousPos).x;
                float dirY = (currentPos - previousPos).y;
                dirX *= 0.2f; dirY *= 0.2f;
                // Normalizing makes speed independent of drag length: dragging from (100,100) to
                // (160,180) gives (12,16) after scaling, direction (0.6,0,0.8), so the player
                // moves 5 units per second along it.
                Vector2 _dir = new Vector2 (dirX, dirY).normalized;
                direction = new Vector3 (_dir.x, 0, _dir.y);
            }
            else if (Input.GetMouseButtonUp (0))
            {
                // Releasing the button stops the player; otherwise direction keeps its last value
                // between frames.
                previousPos = Vector3.zero;
                direction = Vector3.zero;
            }
        }

        transform.position += direction * Time.deltaTime * speed;

        // Each axis is clamped separately to the controller's bounds, so a player pushing into an
        // edge slides along it.
        if (transform.position.x >= GameController.instance.MAX_X)
        {
            transform.position = new Vector3 (GameController.instance.MAX_X, transform.position.y, transform.position.z);
        }
        if (transform.position.z >= GameController.instance.MAX_Z)
        {
            transform.position = new Vector3 (transform.position.x, transform.position.y, GameController.instance.MAX_Z);
        }
        if (transform.position.x <= GameController.instance.MIN_X)
        {
            transform.position = new Vector3 (GameController.instance.MIN_X, transform.position.y, transform.position.z);
        }
        if (transform.position.z <= GameController.instance.MIN_Z)
        {
            transform.position = new Vector3 (transform.position.x, transform.position.y, GameController.instance.MIN_Z);
        }
    }
    
    public virtual void  MyUpdate()
    {
        if (GameController.instance.gameState == GameState.MENU)      return;
        Move ();
    }

    public void aNewBallCollected ()
    {
        score++;
    }
}
