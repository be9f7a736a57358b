/*
 * Shows a cross-promotion video advert from CrossPromotionManager each time the object is enabled,
 * keeping it invisible and non-interactive until the video is prepared. Clicking opens the store
 * link for the current platform; disabling pauses the video and hides it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using PribeNex;

namespace CallaFen
{
	public class VideoAdPlayer : MonoBehaviour {
		
		VideoPlayer _videoPlayer;
		CanvasGroup _canvasGroup;
		Button _button;
		MoreGamesEntry _adData;
		Animator _animator;

		void Awake ()
		{
			_videoPlayer = GetComponent<VideoPlayer> ();
			_canvasGroup = GetComponent<CanvasGroup> ();
			_button = GetComponent<Button> ();
			_button.onClick.AddListener (OnAdClick);
			_animator = GetComponent<Animator>();
			_videoPlayer.source = VideoSource.Url;
		}

		public void OnAdClick()
		{
			// Any platform other than Android gets the iOS link.
			string url = Application.platform == RuntimePlatform.Android ? _adData.playstoreUrl : _adData.iosUrl;
			Application.OpenURL(url);
		}

		void OnEnable () {
			if(MSingleton<CrossPromotionManager>.Instance == null){
				_canvasGroup.alpha = 0f;
				_canvasGroup.interactable = false;
				return;
			}
			MoreGamesEntry data = MSingleton<CrossPromotionManager>.Instance.GetNextVideoAd ();
			if(data == null){
				_canvasGroup.alpha = 0f;
				_canvasGroup.interactable = false;
				return;
			}
			if(data != _adData){
				_adData = data;
			}
			_videoPlayer.clip = _adData.videoAd;
			// OnDisable removes this handler, so each enable adds PlayVideo only once.
			_videoPlayer.prepareCompleted += PlayVideo;
			_videoPlayer.Prepare ();
		}

		void PlayVideo (VideoPlayer source) {
			_videoPlayer.Play();
			_canvasGroup.alpha = 1f;
			_canvasGroup.interactable = true;
			_animator.Play("ShowAd",0,0f);
		}

		void OnDisable(){
			_videoPlayer.Pause();
			_videoPlayer.prepareCompleted -= PlayVideo;
			_canvasGroup.alpha = 0f;
			_canvasGroup.interactable = false;
		}
	}
}
