/*
 * Builds a two-second DOTween sequence on target: move to y 2 while turning, then squash Y scale,
 * with a relative X move across both steps, yoyo-looped 4 times.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class Sequences : MonoBehaviour
{
    public Transform target;
	
	void Start()
	{
		Sequence s = DOTween.Sequence();
		s.Append(target.DOMoveY(2f, 1));
		s.Join(target.DORotate(new Vector3(0, 135, 0), 1));
		s.Append(target.DOScaleY(0.2f, 1));
		s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());  //move x by 4 over the whole sequence
		s.SetLoops(4, LoopType.Yoyo);
	}
}
