/*
 * Holds a reference to the government, taking it from the board manager at start when none is
 * assigned in the inspector.
 */
using UnityEngine;

public class AdvisorModule : MonoBehaviour
{
    public Government government;

    #region --> Unity Method
    void Start()
    {
        if (government == null) government = BoardManager.instance.government;
    }

    void Update()
    {
    }
    #endregion

    #region --> Public Method
    public void Init() { 
    
    }
    #endregion
}
