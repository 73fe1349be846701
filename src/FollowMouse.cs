using UnityEngine;

public class FollowMouse : MonoBehaviour {
	
	/// <summary>
	/// Hides the system cursor while enabled so only this object shows the pointer.
	/// </summary>
	void OnEnable(){
		Cursor.visible = false;
	}

	void OnDisable(){
		Cursor.visible = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Screen pixel coordinates are used directly as the position.
		this.transform.position = Input.mousePosition;
	}
	
}
