/*
 * Builds the map selection list at runtime. It removes the grid's placeholder children and creates
 * one toggle per map, plus a "Random" entry at index 0. Each button gets a UIButtonMapItem
 * carrying its preview image name and description key. Button i stands for map i-1. CheckValue
 * turns the selected toggle back into GameManager.mapIdx, using -1 for random, and copies it to
 * the network room when online.
 */
using UnityEngine;
using System.Collections;

public class GUIMapSelection : MonoBehaviour
{
    public UIScrollView scrollButton;
    public UITexture imgMap;
    public UIGrid gridButton;
    public GameObject buttonPrefab;
    public UILabel labelDescription;
    public UIToggle[] mapButtons;
    public UIButton btnNext;

    public bool isOnline;

    void Start()
    {
        //Destroy default maps
        int count = gridButton.transform.childCount;
        // Destroy takes effect at the end of the frame, so the children still exist while the loop
        // runs by index.
        for (int i = count - 1; i >= 0; i--) Destroy(gridButton.transform.GetChild(i).gameObject);

        //Load maps
        count = AssetDataManager.instance.mapDatas.Length + 1;
        // One button more than the number of maps, for the "Random" entry at index 0.
        mapButtons = new UIToggle[count];
        for (int i = 0; i < count; i++)
        {
            //Create button
            GameObject btn = CreateButton(i);
            mapButtons[i] = btn.GetComponent<UIToggle>();

            btn.GetComponent<UIButton>().onClick.Add(new EventDelegate(RefreshData));

            UILabel[] labels = btn.GetComponentsInChildren<UILabel>();
            for (int j = 0; j < labels.Length; j++)
            {
                if (i > 0) labels[j].text = Localization.Get(AssetDataManager.instance.mapDatas[i - 1].mapName);
                else labels[j].text = "Random";
            }



            //Set map and description
            btn.AddComponent<UIDragScrollView>();
            UIButtonMapItem arg = btn.AddComponent<UIButtonMapItem>();
            arg.guiSelectMap = this;
            arg.imgMap = imgMap;
            arg.labelDescription = labelDescription;

            if (i > 0)
            {
                arg.mapDescriptionKey = AssetDataManager.instance.mapDatas[i - 1].mapDescription;
                // The preview image name is the first space-separated word of the map name, so
                // "Forest Hill" becomes "Forest".
                arg.mapImgName = AssetDataManager.instance.mapDatas[i - 1].mapName.Split(new char[] { ' ' })[0];
            }
            else
            {
                arg.mapDescriptionKey = " ? ? ? ";
                arg.mapImgName = null;
            }
        }

        RefreshData();

        // Random starts selected, and its OnClick runs so the preview and description match that
        // choice.
        mapButtons[0].value = true;
        mapButtons[0].GetComponent<UIButtonMapItem>().OnClick();
        // Resetting the scroll view waits one frame after the buttons are created.
        StartCoroutine(ResetPosition());
    }

    System.Collections.IEnumerator ResetPosition()
    {
        yield return null;
        scrollButton.ResetPosition();
    }

    GameObject CreateButton(int idx)
    {
        GameObject button = Instantiate(buttonPrefab) as GameObject;
        button.transform.parent = gridButton.transform;
        // Buttons stack downward by cellHeight. Index 2 with a cellHeight of 50 sits at y = -100.
        button.transform.localPosition = -Vector3.up * gridButton.cellHeight * idx;
        button.transform.localScale = Vector3.one;

        return button;
    }

    void OnEnable()
    {
        RefreshData();
    }

    public void RefreshData()
    {
        StartCoroutine(CheckValue());
    }

    public void UnloadResource(string mapImgName)
    {
        // Adding 1 turns mapIdx back into a button index, so random (-1) maps to button 0. The
        // previously selected item's asset is unloaded unless it uses the same image name.
        UIButtonMapItem btnMapItem = mapButtons[GameManager.instance.mapIdx + 1].GetComponent<UIButtonMapItem>();
        if (btnMapItem.mapImgName != mapImgName)
        {
            btnMapItem.UnloadAsset();
        }
    }

    System.Collections.IEnumerator CheckValue()
    {
        // Waits one frame before reading the toggles.
        yield return 0;
        GameManager.instance.mapIdx = -1;
        int i = 0;
        // The first toggle that is on wins, and its button index is stored temporarily.
        while ((GameManager.instance.mapIdx == -1) && (i < mapButtons.Length))
        {
            if (mapButtons[i].value) GameManager.instance.mapIdx = i;
            i++;
        }

        // The decrement turns the button index into a map index: button 0 becomes -1 (random) and
        // button 3 becomes map 2. If no toggle is on, -1 becomes -2.
        GameManager.instance.mapIdx--;

        if (isOnline)
        {
            // Online, the chosen map index is also written to the current room.
            LidgrenNetworkManager.instance.currentRoom.map = GameManager.instance.mapIdx;
        }
    }

    void Update()
    {

    }
}
