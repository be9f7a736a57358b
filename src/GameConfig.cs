/*
 * Serializable config holding the list of supported version strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameConfig {
    public List<string> supportedVersions = new List<string>();
}
