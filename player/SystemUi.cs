// The game scene's wiring for settings and system (J35-J44): its panels and popups, in their plainest working form.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class SystemUi
    {
        public static void Wire(UI_Panel_MainMenu menu, UI_Panel_Settings settings)
        {
        }

        // One sound component per sound type the scripts play.
        public static void WireSound(SoundManager sound)
        {
            Transform root = sound.transform;
            foreach (Sfx_Single type in Enum.GetValues(typeof(Sfx_Single)))
            {
                SfxSingle sfx = Build.Node(type.ToString(), root, typeof(AudioSource)).AddComponent<SfxSingle>();
                sfx.sfxType = type;
                sfx.minPith = 1f;
                sfx.maxPith = 1f;
                sound.sfxSinleSounds.Add(sfx);
            }
            foreach (Sfx_Random type in Enum.GetValues(typeof(Sfx_Random)))
            {
                SfxRandom sfx = Build.Add<SfxRandom>(type.ToString(), root);
                sfx.sfxRandomType = type;
                sfx.clips = new[] { new AudioClip { name = type.ToString() } };
                sound.sfxRandomSounds.Add(sfx);
            }
            foreach (Sfx_Sequence type in Enum.GetValues(typeof(Sfx_Sequence)))
            {
                SfxSeqence sfx = Build.Add<SfxSeqence>(type.ToString(), root);
                sfx.seqenceType = type;
                sfx.seqenceClips = new[] { new AudioClip { name = type.ToString() } };
                sound.sfxSeqences.Add(sfx);
            }
            foreach (Sfx_MainMusic type in Enum.GetValues(typeof(Sfx_MainMusic)))
            {
                SfxMainMusic sfx = Build.Add<SfxMainMusic>(type.ToString(), root);
                sfx.type = type;
                sound.mainMusicClips.Add(sfx);
            }
            foreach (Sfx_Ambient type in Enum.GetValues(typeof(Sfx_Ambient)))
            {
                SfxAmbient sfx = Build.Add<SfxAmbient>(type.ToString(), root);
                sfx.type = type;
                sound.sfxAmbients.Add(sfx);
            }
            sound.coinSequence = Build.Add<SfxCoinSequence>("CoinSequence", root);
            sound.coinSequence.sources = Build.Many(3, i => Build.Add<AudioSource>("coin" + i, sound.coinSequence.transform));
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<QuitPopup>(PopupType.QuitPopup));
            list.Add(Popups.Popup<RateUsPopup>(PopupType.RateUs));
            list.Add(Popups.Popup<MoreGamesPopup>(PopupType.MoreGames, p => p.moreGamesBtnPrefab = Engine.Prefab(() => Build.Node("MoreGamesButton", null, typeof(UI_MoreGamesButton))).GetComponent<UI_MoreGamesButton>()));
            list.Add(Popups.Popup<FacebookGroupPopup>(PopupType.FacebookGroup));
            list.Add(Popups.Popup<ChangeLogPopup>(PopupType.ChangeLog));
            list.Add(Popups.Popup<SimplePopup>(PopupType.SimplePopup));
        }
    }
}
