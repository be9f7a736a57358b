// The game scene's wiring for the run (J5-J19): its panels and popups, in their plainest working form.
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class RunUi
    {
        public static void Wire(UI_Panel_InGame inGame, UI_Panel_Pause pause, UI_Panel_Result result)
        {
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<RevivePopup>(PopupType.Revive));
        }
    }
}
