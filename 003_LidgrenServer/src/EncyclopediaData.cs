/*
 * Asset for one encyclopedia entry: a title plus bodies, each pairing an image name with
 * description text keyed by language.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EncyclopediaData : ScriptableObject {
    
    [System.Serializable]
    public class InformationBody
    {
        public string imgName = string.Empty;
        
        //multi-lang text
        public Dictionary<string, string> descMultiLang = new Dictionary<string, string>();
    }
    
    public string title = string.Empty;
    
    public InformationBody[] bodies
    ;
    public int bodiesSize;
}
