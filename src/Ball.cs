/*
 * A collectible ball tinted with its colour. Its first collection notifies the game controller
 * once; after that it flies at 8 units per second toward the collecting player's collector point
 * and is destroyed through the controller when its 10-second timer runs out.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	[HideInInspector] public Color c;
	
	public bool isCollected{get;private set;}
	bool isMovingToMagnet;

	Player targetPlayer;

	float lifetimer=10;

	public void init(Color c){
		isCollected=false;
		isMovingToMagnet=false;
		this.c=c;
		GetComponent<MeshRenderer>().material.color=c;
	}


	// Update is called once per frame
	void Update () {
		if(isMovingToMagnet){
			lifetimer-=Time.deltaTime;
			transform.position=Vector3.MoveTowards(transform.position,targetPlayer.ballCollectorTransform.position,Time.deltaTime*8);
			if(lifetimer<0){
				GameController.instance.destroy(this);
			}
		}
	}

	public void setCollected(Player p){
		if(!isCollected){
			targetPlayer=p;
			isMovingToMagnet=true;
			isCollected=true;
			GameController.instance.aNewBallCollected(p);
		}
	}
}
