// The popup prefabs that PopupManager finds by PopupType, each with Show and Hide clips whose
// events call OnShowed and OnHided, plus the waiting screen and the tooltip.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds the prefabs that PopupManager keeps: the waiting screen, the tooltip and one prefab
    /// per popup type.
    /// </summary>
    public static class Popups
    {
        /// <summary>
        /// Sets the two single prefabs first, then appends to the list read from
        /// manager.popupPrefabs: three popups here, then each UI area's AddPopups in the order
        /// below.
        /// </summary>
        public static void Wire(PopupManager manager)
        {
            manager.waitingPopupPrefab = Engine.Prefab(() => Labelled("WaitingPopup"));
            manager.tooltipPrefab = Engine.Prefab(() => Labelled("Tooltip"));
            List<BasePopup> list = manager.popupPrefabs;
            list.Add(Popup<ErrorPopup>(PopupType.Error));
            list.Add(Popup<SetNamePopup>(PopupType.SetName, p => p.inputField = Build.Add<InputField>("inputField", p.transform)));
            list.Add(Popup<UpdatePopup>(PopupType.Update));
            RunUi.AddPopups(list);
            ProgressUi.AddPopups(list);
            ShopUi.AddPopups(list);
            SocialUi.AddPopups(list);
            SystemUi.AddPopups(list);
        }

        /// <summary>
        /// Builds a prefab named after the type (PopupType.Error gives "ErrorPopup") with a Show
        /// clip (0.3 s, event OnShowed) and a Hide clip (0.25 s, event OnHided), then adds T. The
        /// component is captured inside the factory, so the returned value is non-null only if
        /// Engine.Prefab runs the factory before it returns.
        /// </summary>
        public static T Popup<T>(PopupType type, Action<T> wire = null) where T : BasePopup
        {
            T popup = null;
            Engine.Prefab(() =>
            {
                GameObject go = new GameObject(type + "Popup");
                Build.Animator(go, Build.Clip("Show", 0.3f, "OnShowed"), Build.Clip("Hide", 0.25f, "OnHided"));
                popup = go.AddComponent<T>();
                popup.Type = type;
                // The optional callback runs after Type is set, so it can add children under
                // popup.transform; a null callback is skipped.
                wire?.Invoke(popup);
                return go;
            });
            return popup;
        }

        /// <summary>
        /// An object with a single child named "label", used for both the waiting popup and the
        /// tooltip.
        /// </summary>
        private static GameObject Labelled(string name)
        {
            GameObject go = new GameObject(name);
            Build.Label("label", go.transform);
            return go;
        }
    }
}
