/*
 * Holds six advisor sets filled in the inspector and gives access to the scene's instance through
 * a static accessor. Awake stamps each advisor with its position inside its set and with the set's
 * position in a fixed order, so an advisor can be identified by that pair. Start then publishes
 * the instance and keeps its object alive across scene loads.
 */
using UnityEngine;

public class AdvisorDataManager : MonoBehaviour
{
    public AdvisorSet livehoodSet;
    public AdvisorSet welfareSet;
    public AdvisorSet carbonSet;
    public AdvisorSet biodiffSet;
    public AdvisorSet foodSet;
    public AdvisorSet cashSet;

    [System.Serializable]
    public class AdvisorData
    {
        public int idSet;
        public int id;
        public string advisorName;
        public string shortDesc;
        public string description;
        public int constrainValue;
        public int triggerCondition;
        public GovernmentPolicy[] policies;
        public int csrOnTheRichesPercentage;
        public bool taxOnTheWorst;
        public bool taken;
    }

    [System.Serializable]
    public class AdvisorSet
    {
        public AdvisorData[] data;
        public int triggerLoop;
    }

    private static AdvisorDataManager _instance = null;
    /// <summary>
    /// Returns null, after logging a warning, until Start has run, so a call made from another
    /// script's Awake gets nothing.
    /// </summary>
    public static AdvisorDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.LogWarning("AdvisorDataManager not initialized, run initial scene for complete data");
            }
            return _instance;
        }
    }

    void Awake()
    {
        // The order of this array fixes idSet: livehood is 0, welfare 1, carbon 2, biodiff 3, food
        // 4 and cash 5. Reordering it renumbers every advisor.
        AdvisorSet[] arrSet = new AdvisorSet[] {
            livehoodSet, welfareSet, carbonSet,
            biodiffSet, foodSet, cashSet
        };
        for (int i = 0; i < arrSet.Length; i++)
        {
            AdvisorSet set = arrSet[i];
            // id is the advisor's index inside its own set, so ids restart at 0 in each set and
            // are unique only together with idSet.
            for (int j = 0; j < set.data.Length; j++)
            {
                AdvisorData advisor = set.data[j];
                advisor.id = j;
                advisor.idSet = i;
            }
        }
    }

	// Use this for initialization
	void Start () {
        _instance = this;

		GameObject.DontDestroyOnLoad (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
