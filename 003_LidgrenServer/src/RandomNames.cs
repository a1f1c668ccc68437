/*
 * Loads two name lists from text assets in Awake, one name per line with empty lines dropped, and
 * returns a random entry from either list.
 */
using UnityEngine;

public class RandomNames : MonoBehaviour
{
    [SerializeField]
    private TextAsset maleNamesRaw;
    [SerializeField]
    private TextAsset femaleNamesRaw;

    private string[] maleNames;
    private string[] femaleNames;

    char[] charDelimiter = new char[] { '\r', '\n' };

    private void Awake()
    {
        maleNames = maleNamesRaw.text.Split(charDelimiter, System.StringSplitOptions.RemoveEmptyEntries);
        femaleNames = femaleNamesRaw.text.Split(charDelimiter, System.StringSplitOptions.RemoveEmptyEntries);
    }
    
    public string GetMaleName()
    {
        // The integer Random.Range excludes its upper bound, so idx stays within 0..Length-1; an
        // empty list makes the lookup throw.
        int idx = Random.Range(0, maleNames.Length);
        return maleNames[idx];
    }
    
    public string GetFemaleName()
    {
        int idx = Random.Range(0, femaleNames.Length);
        return femaleNames[idx];
    }
}
