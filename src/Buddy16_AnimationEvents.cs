/*
 * Hides the ball renderer's object when a run starts and shows it again on return to the main
 * screen; both subscriptions are removed on destroy.
 */
using UnityEngine;

using PribeNex;

public class Buddy16_AnimationEvents : MonoBehaviour {
	public MeshRenderer ball;
	
	void Awake() {
		GlobalMessenger.OnStartRun += OnStartRun;
		GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
	}

	void OnStartRun() {
		this.ball.gameObject.SetActive(false);
	}
	void OnResetAndLoadMainScreen() {
		this.ball.gameObject.SetActive(true);
	}

	void OnDestroy() {
		GlobalMessenger.OnStartRun -= OnStartRun;
		GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
	}

}
