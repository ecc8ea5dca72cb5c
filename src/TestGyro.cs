using UnityEngine;

/// <summary>
/// Only logs once at start whether the gyroscope is enabled.
/// </summary>
public class TestGyro : MonoBehaviour 
{
	protected bool canUseGyro;

	// Use this for initialization
	void Start () 
	{
		canUseGyro = Input.gyro.enabled;

		Debug.Log ("=================== TEST GYROOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO ===============");


		Debug.Log ("gyro enabled ? " + canUseGyro);


	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
