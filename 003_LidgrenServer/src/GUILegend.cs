/*
 * Shows a map legend that lists only the patch types present on the map. It is visible only at
 * zoom index 2. Start hides it and clears every slot, subscribes to zoom changes, and rebuilds it
 * after map generation. Init packs the enabled entries into the first slots in order and hides the
 * rest.
 */
using UnityEngine;

public class GUILegend : MonoBehaviour
{
    public UISprite[] sprites;
    public UILabel[] labels;
    public string[] texts;
    public Color[] colors;

    void Start()
    {
        Hide();
        // An all-false array hides every slot until the map is generated.
        Init(new bool[8]);
        BoardManager.instance.cameraManager.onZoomChangeCallback += ZoomChanged;
        BoardManager.instance.onExitEventTrigger[(int)BoardManager.BoardState.MAP_GENERATION].events.Add(new EventDelegate(MapGenerated));
    }

    public void MapGenerated()
    {
        Patch[] patches = BoardManager.instance.landscape.patches;
        // Toggle indices run parallel to texts and colors. Init reads toggles[i] for each entry in
        // texts, so texts must not hold more entries than this array.
        bool[] toggles = new bool[7];

        for (int i = 0; i < patches.Length; i++)
            switch (patches[i].type)
            {
                case Patch.PatchType.MOZAIK: toggles[0] = true; break;
                case Patch.PatchType.FOREST_EDGE: toggles[1] = true; break;
                case Patch.PatchType.FOREST_CORE: toggles[2] = true; break;
                case Patch.PatchType.HCVF: toggles[3] = true; break;
                case Patch.PatchType.PEAT_LAND: toggles[4] = true; break;
                // Wet land produces one of two legend entries depending on whether the patch is
                // investable.
                case Patch.PatchType.WET_LAND:
                    if (patches[i].isInvestable) toggles[5] = true;
                    else toggles[6] = true;
                    break;
            }

        Init(toggles);
    }

    public void ZoomChanged(int index)
    {
        // Only zoom index 2 shows the legend; every other zoom level hides it.
        if (index == 2) Show();
        else Hide();
    }

    public void Init(bool[] toggles)
    {
        // j counts filled slots separately from the entry index. With toggles {true, false, true},
        // entry 0 goes to slot 0 and entry 2 to slot 1.
        int j = 0;
        for (int i = 0; i < texts.Length; i++)
        {
            if (toggles[i])
            {
                sprites[j].alpha = 1;
                sprites[j].color = colors[i];
                labels[j].text = Localization.Get(texts[i]);
                j++;
            }
        }

        // Slots after the last filled one fade to zero alpha and lose their text.
        for (int i = j; i < sprites.Length; i++)
        {
            sprites[i].alpha = 0;
            labels[i].text = string.Empty;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {

    }
}
