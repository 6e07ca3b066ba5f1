using UnityEngine;
using DG.Tweening;

public class Basics : MonoBehaviour
{
	public Transform cubeA;
	public Transform cubeB;

	void Start(){
		/* Create an infinite looping tween (recommended usage) */
		DOTween.Init (recycleAllByDefault:false, useSafeMode:true, logBehaviour:LogBehaviour.ErrorsOnly);
		// SetRelative treats the vector as an offset; -1 loops forever and Yoyo plays forward then
		// back.
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
		
		
		/* Alternative generic way to create the same looping tween */
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2, 2, 0), 1)
			.SetRelative().SetLoops(-1, LoopType.Yoyo);	
	}	

}
