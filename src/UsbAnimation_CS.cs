using UnityEngine;
/// <summary>
/// The plug: turns over, goes into the port (or not, the wrong way up) and is replaced by a new one.
/// </summary>
public class UsbAnimation_CS : MonoBehaviour {
	public GameController_CS gameController;
	private float rotationAnimSpeed;
	private float nextAnimSpeed;
	private bool stateOk;
	private bool ready = true;
	private bool inserted;

	public void SetRotationAnimSpeed(float speed){
		rotationAnimSpeed = speed;
	}

	public void SetNextAnimSpeed(float speed){
		nextAnimSpeed = speed;
	}

	public void SetStateOk(){
		stateOk = true;
		transform.localEulerAngles = new Vector3 (0, 0, 0);
	}

	public bool StateOk(){
		return stateOk;
	}

	public bool IsReady(){
		return ready;
	}

	public bool IsInserted(){
		return inserted;
	}

	public void RotateL(){
		Rotate (-180);
	}

	public void RotateR(){
		Rotate (180);
	}

	public void RotateTutorial(){
		Turn (180);
	}

	void Rotate(float angle){
		Turn (angle);
		ready = false;
		Invoke ("SetReady", rotationAnimSpeed);
	}

	void Turn(float angle){
		// A plug has two sides: every half turn swaps the right one and the wrong one.
		stateOk = !stateOk;
		transform.localEulerAngles = new Vector3 (0, transform.localEulerAngles.y + angle, 0);
	}

	public void InsertTrue(float speed){
		Insert (1);
	}

	public void InsertFalse(float speed){
		// The wrong way up it only reaches the port.
		Insert (0.5f);
	}

	void Insert(float y){
		inserted = true;
		ready = false;
		transform.localPosition = new Vector3 (0, y, 0);
	}

	public void Next(){
		NewPlug ();
		Invoke ("SetReady", nextAnimSpeed);
	}

	public void NextLost(){
		NewPlug ();
		Invoke ("SetReadyLost", nextAnimSpeed);
	}

	void NewPlug(){
		ready = false;
		transform.localPosition = new Vector3 (0, 0, 0);
		stateOk = Random.Range (0, 2) == 0;
		transform.localEulerAngles = new Vector3 (0, stateOk ? 0 : 180, 0);
	}

	void SetReady(){
		inserted = false;
		ready = true;
	}

	void SetReadyLost(){
		SetReady ();
		gameController.SetMainOn ();
	}
}
