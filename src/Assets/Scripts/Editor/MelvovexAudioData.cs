/*
 * A ScriptableObject that stores the sound templates and the list of trigger names the manager
 * loads. triggerOptionsUpd builds a list with "none" first, then the stored triggers. OnEnable
 * makes sure the lists exist and caches that list and an array of it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class MelvovexAudioData : ScriptableObject {

    /// <summary>
    /// Current template format; LoadData upgrades sounds that carry any other version through
    /// CheckVersion.
    /// </summary>
    public const int version = 1;

    [SerializeField] public List<MelvovexAudioSound> sounds;

    [SerializeField] public List<string> triggers;

    [NonSerialized] private string[] triggerOptions;
    [NonSerialized] private List<string> triggerOptionsList;

    /// <summary>
    /// Default trigger that every new sound starts with, and always the first option.
    /// </summary>
    public const string noneTrigger = "none";

    /// <summary>
    /// Builds a new list on each read, so edits to the result never reach triggers. For example,
    /// triggers ["hit","jump"] yields ["none","hit","jump"].
    /// </summary>
    public List<string> triggerOptionsUpd
    {
        get{
            List<string> temp = new List<string>();
            temp.Add(noneTrigger);
            for (int i = 0; i < triggers.Count; i++)
            {
                temp.Add(triggers[i]);
            }
            return temp;
        }
    }

    private bool unlockTriggers;
    private string tempTrigger = string.Empty;
    private int curWidth;
    private GUIStyle soundName;
    private GUIStyle propertyToggle;



    public void OnEnable()
    {
        // A fresh asset gets empty lists; triggers is created only together with sounds.
        if (sounds == null)
        {
            sounds = new List<MelvovexAudioSound>();
            triggers = new List<string>();
        }

        UpdateTriggerOptions();
    }

    private void UpdateTriggerOptions()
    {
        triggerOptionsList = triggerOptionsUpd;
        triggerOptions = triggerOptionsList.ToArray();
    }
}
