/*
 * One promoted game in the more-games list: shows its banner; a click opens its store page and
 * reports the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MoreGamesButton : MonoBehaviour
{
    public Image bannerImage;

    private string _url;
    private string _gameName;

    public void Init(Sprite banner, string url, string name)
    {
        bannerImage.sprite = banner;
        _url = url;
        _gameName = name;
    }

    public void OnClick()
    {
        Application.OpenURL(_url);
        PribeNex.CoreAnalytics.CrossPlatformClick(_gameName);
    }
}
