/*
 * Relays fade-in and fade-out end events to the assigned GatyaSubPanel director.
 */
using UnityEngine;

public class GatyaUIEventTrigger : MonoBehaviour {

	[SerializeField] GatyaSubPanel
		director = null;

	public void OnEndFadeIn(){
		this.director.OnEndFadeIn();
	}
	
	public void OnEndFadeOut(){
		this.director.OnEndFadeOut();
	}
}
