/*
 * Manages UI panels keyed by a panel type, with at most one current panel. Awake collects the
 * referenced views and hides them all. SwitchPanel then hides the current panel, waits for its
 * transition to end and shows the requested one over later frames.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MUI{
	public abstract class MController<T>: MBaseController{
		public List<MView<T>> panels = new List<MView<T>>();
		public T defaultPanel;
		public MBaseView[] ViewReferences;
		public override MBaseView CurrentView { get{ return _currentView; } set{ _currentView = value; } }
		MBaseView _currentView;
		public virtual void Awake(){
			foreach(MBaseView view in ViewReferences){
				panels.Add(view as MView<T>);
				view.HideImmediately();
			}
			_currentView = null;
		}

		public virtual void SwitchPanel(T panelToOpen){
			MBaseView view = GetPanel(panelToOpen);
			if(_currentView == view)
				return;
			StopCoroutine("SwitchPanelOverTime");
			StartCoroutine("SwitchPanelOverTime", view);
		}

		IEnumerator SwitchPanelOverTime(MBaseView newView){
			if(_currentView != null){
				_currentView.Hide();
				while(_currentView.isInTransition){
					yield return null;
				}
				_currentView = null;
			}
			_currentView = newView;
			_currentView.Show();
			while(_currentView.isInTransition){
				yield return null;
			}
		}

		MView<T> GetPanel(T panelType){
			// SingleOrDefault returns null when no panel has the type and throws when two panels
			// share it.
			return panels.SingleOrDefault(o=>EqualityComparer<T>.Default.Equals(o.Type, panelType));
		}

		public override MBaseView HideCurrentPanel(){
			StopCoroutine("SwitchPanelOverTime");
			if(_currentView != null){
				_currentView.Hide();
				MBaseView hiddenView = _currentView;
				_currentView = null;
				return hiddenView;
			}
			return null;
		}

		public override MBaseView ShowDefaultPanel(){
			// The returned panel may still be fading in, since the switch runs over later frames.
			SwitchPanel(defaultPanel);
			return GetPanel(defaultPanel);
		}
	}
	public abstract class MBaseController : MonoBehaviour {
		public bool showDefaultPanel;
		public abstract MBaseView ShowDefaultPanel();
		public abstract MBaseView HideCurrentPanel();
		public abstract MBaseView CurrentView {get;set;}
	}
}
