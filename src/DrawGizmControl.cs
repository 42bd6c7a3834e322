/*
 * Draws a yellow sphere of radius 10 here when selected.
 */
using UnityEngine;

public class DrawGizmControl : MonoBehaviour {

	
	private void OnDrawGizmosSelected(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position,10);
	}
}
