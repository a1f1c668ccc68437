/*
 * Searches rooms using the input field's text whenever this component is enabled or SearchRoom is
 * called.
 */
using UnityEngine;

public class RoomAutoSearch : MonoBehaviour {

    public UIInput inputQuery;

    void OnEnable() {
        SearchRoom();
    }

    public void SearchRoom() {
        LidgrenNetworkManager.instance.SearchRoom(inputQuery.value);
    }

}
