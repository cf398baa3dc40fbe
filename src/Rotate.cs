using UnityEngine;
/***
		Rotates the object continuously around the y axis
***/
public class Rotate : MonoBehaviour 
{

	Vector3 angle;


	// Use this for initialization
	void Start ()
	{

		// Starts from the current orientation, so any x and z tilt is kept while spinning.
		angle = transform.eulerAngles;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Scaled by frame time, so the spin is 100 degrees per second at any frame rate.
		angle.y += Time.deltaTime * 100;
		transform.eulerAngles = angle;
	}

}
