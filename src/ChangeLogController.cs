/*
 * Shows the change log popup once per new app version: the last version seen is kept in
 * PlayerPrefs, and the popup opens when the running version differs from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeLogController : MSingleton<ChangeLogController>
{
    private const string LAST_VERSION_PREFS_KEY = "ChangeLogVersion";

    public List<ChangeLogData> changeLog = new List<ChangeLogData>();

    public void CheckChangeLog()
    {
        if (PlayerPrefs.GetString(LAST_VERSION_PREFS_KEY, string.Empty) == Application.version)
        {
            return;
        }

        PlayerPrefs.SetString(LAST_VERSION_PREFS_KEY, Application.version);

        if (changeLog.Count > 0)
        {
            MSingleton<PopupManager>.Instance.CreatePopup(PribeNex.PopupType.ChangeLog, new ChangeLogPopupData(changeLog));
        }
    }
}
