/*
 * While show is set, lists a landscape's carbon, biodiversity and food figures on each IMGUI pass,
 * in three blocks: initial values, current values and deltas.
 */
using UnityEngine;

public class LandscapeDataViewer : MonoBehaviour
{

    public bool show;
    public Landscape landscape;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnGUI()
    {
        if (show)
        {
            // The skin comes from GUIManager on every pass, so GUIManager.instance and landscape
            // must be set before show is turned on.
            GUI.skin = GUIManager.instance.guiSkin;

            GUILayout.Label("Initial Data");
            GUILayout.Label("Carbon: " + landscape.initialData.carbonStock);
            GUILayout.Label("Biodiff: " + landscape.initialData.biodifersity);
            GUILayout.Label("Food: " + landscape.initialData.foodSecurity);
            GUILayout.Space(20);

            GUILayout.Label("Current Data");
            GUILayout.Label("Carbon: " + landscape.data.carbonStock);
            // Current and delta rows add the rank in brackets, while the initial block shows
            // values only.
            GUILayout.Label("Biodiff: " + landscape.data.biodifersity + "(" + landscape.data.biodifersityRank + ")");
            GUILayout.Label("Food: " + landscape.data.foodSecurity + "(" + landscape.data.foodSecurityRank + ")");
            GUILayout.Space(20);

            GUILayout.Label("Delta Data");
            GUILayout.Label("Carbon: " + landscape.deltaData.carbonStock);
            GUILayout.Label("Biodiff: " + landscape.deltaData.biodifersity + "(" + landscape.deltaData.biodifersityRank + ")");
            GUILayout.Label("Food: " + landscape.deltaData.foodSecurity + "(" + landscape.deltaData.foodSecurityRank + ")");
            GUILayout.Space(20);
        }
    }
}
