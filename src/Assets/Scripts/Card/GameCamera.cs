/*
 * Runs once on start: if the screen is too narrow to show devWidth world units across, it enlarges
 * the orthographic size until it does and scales the optional background up by the same factor.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour{
	
	public float devWidth = 12.8f;
	public Transform background;
	void Start(){
		UpdateOrtho();
	}
	
	void Update(){
	}

	
	private void UpdateOrtho(){
		var h = Screen.height;
		var ortho = GetComponent<Camera>().orthographicSize;
		var aspect = Screen.width * 1f / Screen.height;
		var width = ortho * 2 * aspect;
		if (width < devWidth) {
			var r = devWidth / (2 * aspect);
			if (background != null) {
				background.localScale *= r / ortho;
			}
			
			ortho = devWidth / (2 * aspect);
			GetComponent<Camera>().orthographicSize = ortho;			
		}
	}

}
