/*
 * Shows or hides its game object and writes a given string into the name label.
 */
using UnityEngine;

public class NGCatName : MonoBehaviour {
	public UILabel Name;
	
	public void Activate(){
		gameObject.SetActive(true);
	}
	
	public void Refresh(string name){
		Name.text = name;
	}
	
	public void Deactivate(){
		gameObject.SetActive(false);
	}
}
