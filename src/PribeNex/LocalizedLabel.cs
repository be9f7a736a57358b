/*
 * Keeps a UI Text in step with the current language. It sets the text from Language.Get by id, and
 * when an entry matches the language it applies that entry's font and sizing. It refreshes on
 * every enable and on each Language.onLanguageChanged while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace PribeNex
{
    public class LocalizedLabel : MonoBehaviour
    {
        private Text _label;
        public string id;
        public List<LabelLocalizedData> data;

        void Awake()
        {
            _label = GetComponent<Text>();
        }

        /// <summary>
        /// Refreshing here picks up language changes made while the label was disabled and
        /// unsubscribed.
        /// </summary>
        void OnEnable()
        {
            Language.onLanguageChanged += Refresh;
            Refresh();
        }

        private void OnDisable()
        {
            Language.onLanguageChanged -= Refresh;
        }

        void Refresh()
        {
            // An empty id leaves the existing text and only restyles it.
            if (!string.IsNullOrEmpty(id))
            {
                _label.text = Language.Get(id);
            }

            // Expects at most one entry per language; with no match, the current font and sizes
            // stay.
            var localization = data.SingleOrDefault(k => k.language == Language.CurrentLanguage());
            if (localization != null)
            {
                _label.font = localization.font;
                _label.fontSize = localization.fontSize;
                _label.resizeTextMinSize = localization.min;
                _label.resizeTextMaxSize = localization.max;
                _label.lineSpacing = localization.lineSpacing;
            }
        }

        void OnDestroy()
        {
            Language.onLanguageChanged -= Refresh;
        }
    }


    [Serializable]
    public class LabelLocalizedData
    {
        public LanguageCode             language;
        public Font font;
        public int                      fontSize;
        public int                      min;
        public int                      max;
        public float                    lineSpacing = 1f;
    }

}
