/*
 * Moves an AI player each frame toward a target at its speed, choosing a new random map point at
 * its own height once within 0.1 units.
 */
using UnityEngine;
using DG.Tweening;

public class AIPlayer : Player {
	private Vector3 targetPos;
	public override void init(Color c,int playerIndex){
		base.init(c,playerIndex);
		targetPos=transform.position;
	}

	public override void MyUpdate(){
		transform.position=Vector3.MoveTowards(transform.position,targetPos,Time.deltaTime*speed);
		if(Vector3.Distance(transform.position,targetPos)<=0.1f){
			findNewTarget();
		}
	}

	void findNewTarget(){
		Vector3 randomPos=GameController.instance.getRandomPositionOnMap(false);
		targetPos=new Vector3(randomPos.x,transform.position.y,randomPos.z);
	}
}
