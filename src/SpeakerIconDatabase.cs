/*
 * Editor-created asset listing speaker icon sets, each with an ID that GameManager indexes into a
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewSpeakerIconDatabase", menuName = "SpeakerIconDatabase")]
public class SpeakerIconDatabase : ScriptableObject {
    public List<SpeakerIconSet> database;
}

[System.Serializable]
public class SpeakerIconSet {
    public string iconID;
}
