/*
 * Celebrates a new high score. Init plays applause and fills in the rank and the number of players
 * beaten, using the singular text when that number is exactly 1. Once the popup is shown, it adds
 * a long bloom effect, starts the main animation, plays a prize sound and reveals the close button
 * two seconds later through Invoke. Closing hides the button and the animation again before hiding
 * the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup_NewHighscore : BasePopup
{
    public Text rankText, statsText;
    public GameObject mainAnimation;
    public GameObject closeBtn;

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Aplause);
        base.Init(initData, popupManager);

        MessagePopup_NewHighscoreData d = initData as MessagePopup_NewHighscoreData;
        rankText.text = d.rank.ToString();
        statsText.text = string.Format((d.rankProgress == 1) ? Language.Get("__BEAT_PLAYER") : Language.Get("__BEAT_PLAYERS"), d.rankProgress);
    }

    public override void OnShowed()
    {
        base.OnShowed();
        MSingleton<Fasade>.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Long);
        mainAnimation.SetActive(true);
        Invoke("EnableCloseBtn", 2);
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.MysteryBoxPrize);
    }


    private void EnableCloseBtn()
    {
        closeBtn.SetActive(true);
    }

    public void OnClick()
    {
        closeBtn.SetActive(false);
        mainAnimation.SetActive(false);
        HidePopup();
    }
}
