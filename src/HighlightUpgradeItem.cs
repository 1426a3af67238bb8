/*
 * Bobs the object 0.1 units in local y, ping-ponging through iTween; DeActivate stops the tween.
 */
using UnityEngine;

public class HighlightUpgradeItem : MonoBehaviour {	

void DeActivate ()
{	
	iTween.Stop(gameObject);
}

void Activate ()
{		
	
	
	iTween.MoveBy(gameObject, 
		iTween.Hash("y", 0.1f, 
		"time",0.5f,
		"easetype", "easeOutSine", 
		"islocal", true,
		"looptype", "pingPong"));

}


}
