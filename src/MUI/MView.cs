/*
 * Base for a UI panel that fades its CanvasGroup in real time and chains extra MTransition
 * animations. Showing activates the object, fades alpha to 1, then plays each extra transition in
 * turn; hiding plays those first, then fades to 0 and deactivates. isInTransition stays true for
 * the whole sequence so controllers can wait on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MUI{
	[RequireComponent (typeof(CanvasGroup))]
	public abstract class MView<T>: MBaseView
	{
		public abstract T Type { get; }
		/// <summary>
		/// Durations are in real seconds, so fades still run while Time.timeScale is 0.
		/// </summary>
		public float fadeinTime = .15f;

		public float fadeOutTime = 0.05f;

		private CanvasGroup _canvasGroup;
		public List<MTransition> additionalTransitions = new List<MTransition>();
		
		public virtual void Awake(){
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		public override void Show(){
			gameObject.SetActive(true);
			isInTransition = true;
			StartCoroutine("ShowOverTime");
		}

		public IEnumerator ShowOverTime(){
			yield return StartCoroutine("ShowAnimation");
			OnShowed();
			isInTransition = false;
		}

		IEnumerator ShowAnimation(){
			float startTime = Time.realtimeSinceStartup;
			float startAlpha = _canvasGroup.alpha;
			float targetAlpha = 1f;
			while(Time.realtimeSinceStartup < startTime + fadeinTime){
				// Lerps from the starting alpha; with fadeinTime 0.15, 0.075 s after starting from
				// alpha 0 gives 0.5.
				_canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime)/fadeinTime);
				yield return null;
			}
			_canvasGroup.alpha = targetAlpha;
			_canvasGroup.interactable = true;
			foreach(MTransition animatedObject in additionalTransitions){
				animatedObject.Show();
				// Each extra transition must finish before the next starts, so they play one after
				// another.
				while(animatedObject.isInTransition){
					yield return null;
				}
			}
		}

		public override void OnShowed(){
		}

		public override void Hide(){
			// An inactive object can start no coroutine, so it is hidden at once.
			if(!gameObject.activeInHierarchy){
				HideImmediately();
				return;
			}
			isInTransition = true;
			StartCoroutine("HideOverTime");
		}

		public IEnumerator HideOverTime(){
			yield return StartCoroutine("HideAnimation");
			OnHided();
		}

		IEnumerator HideAnimation(){
			_canvasGroup.interactable = false;
			foreach(MTransition animatedObject in additionalTransitions){
				animatedObject.Hide();
				while(animatedObject.isInTransition){
					yield return null;
				}
			}
			float startTime = Time.realtimeSinceStartup;
			float startAlpha = _canvasGroup.alpha;
			float targetAlpha = 0f;
			while(Time.realtimeSinceStartup < startTime + fadeOutTime){
				_canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.realtimeSinceStartup - startTime)/fadeOutTime);
				yield return null;
			}
			_canvasGroup.alpha = targetAlpha;
			_canvasGroup.interactable = false;
		}
		
		public override void OnHided(){
			gameObject.SetActive(false);
			isInTransition = false;
		}

		public override void HideImmediately()
		{
			if(_canvasGroup == null)
				_canvasGroup = GetComponent<CanvasGroup>();
			_canvasGroup.alpha = 0f;
			_canvasGroup.interactable = false;
			isInTransition = false;
			// Stops any show or hide sequence still running, so it cannot change alpha or state
			// after a forced hide.
			StopAllCoroutines();
			gameObject.SetActive(false);
		}
	}

	public abstract class MBaseView: MonoBehaviour{
		[HideInInspector]
		public bool isInTransition;
		public abstract void Show();
		public abstract void OnShowed();
		public abstract void Hide();
		public abstract void OnHided();
		public abstract void HideImmediately();
	}
}
