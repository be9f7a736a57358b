/*
 * Applies the current language's text and font settings to a sibling UI Text and reapplies them on
 * every language change while enabled. Fonts are loaded from Resources once and shared by all
 * labels through static fields. Per-language size, resize range and line spacing come from the
 * serialized data list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LocalizedLabel : MonoBehaviour
{
	private Text _label;
	public string id;
	public List<LabelLocalizedData> data;
	private static bool initialized;
	private static Font defaultFont, thFont, ruFont;

	private void Awake()
	{
		if (!initialized)
		{
			defaultFont = Resources.Load("DefaultFont") as Font;
			thFont = Resources.Load("thFont") as Font;
			ruFont = Resources.Load("ruFont") as Font;
			initialized = true;
		}

		// Requires a Text component on the same GameObject, because Refresh writes to it without a
		// check.
		_label = GetComponent<Text>();

		// Five entries are expected, one per language; a mismatch is only logged and the label
		// still works with what it has.
		if (data.Count != 5)
		{
			Debug.LogError("Missing translation data! " + gameObject.name);
		}
	}

	private void OnEnable()
	{
		GlobalMessenger.OnLanguageChanged += Refresh;
		Refresh();
	}

	private void OnDisable()
	{
		GlobalMessenger.OnLanguageChanged -= Refresh;
	}

	private void Refresh()
	{
		if (!String.IsNullOrEmpty(id))
		{
			_label.text = Language.Get(id);
		}

		// SingleOrDefault throws if two entries share the current language. With no matching
		// entry, the text is still set but font and sizing stay as they were.
		var currentData = data.SingleOrDefault(k => k.language == Language.CurrentLanguage());

		if (currentData != null)
		{
			// The font is picked by language alone from the shared static fonts.
			if (Language.CurrentLanguage() == LanguageCode.TH)
			{
				_label.font = thFont;
			}
			else if (Language.CurrentLanguage() == LanguageCode.RU)
			{
				_label.font = ruFont;
			}
			else
			{
				_label.font = defaultFont;
			}

			_label.fontSize = currentData.fontSize;
			_label.resizeTextMinSize = currentData.min;
			_label.resizeTextMaxSize = currentData.max;
			_label.lineSpacing = currentData.lineSpacing;
		}
	}

	private void OnDestroy()
	{
		GlobalMessenger.OnLanguageChanged -= Refresh;
	}
}

[Serializable]
public class LabelLocalizedData
{
	public LanguageCode language;
	public Font font;
	public int fontSize;
	public int min;
	public int max;
	public float lineSpacing = 1.0f;
}
