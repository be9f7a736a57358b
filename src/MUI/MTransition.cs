/*
 * Plays Show or Hide on the attached Animator and keeps isInTransition true until OnTransitionDone
 * is called; views poll this flag to wait for each transition to end.
 */
using UnityEngine;

namespace MUI{
	public class MTransition : MonoBehaviour {
		Animator _animator;
		[HideInInspector]
		public bool isInTransition;
		public virtual void Awake(){
			_animator = GetComponent<Animator>();
		}
		public virtual void Show(){
			isInTransition = true;
			_animator.Play("Show",0,0f);
		}

		public virtual void Hide(){
			isInTransition = true;
			_animator.Play("Hide",0,0f);
		}

		public void OnTransitionDone(){
			isInTransition = false;
		}
	}
}
