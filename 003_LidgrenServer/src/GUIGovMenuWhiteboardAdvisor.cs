/*
 * Shows one advisor's name and short description on a button and reports clicks with its index; a
 * null advisor blanks both labels.
 */
using UnityEngine;

public class GUIGovMenuWhiteboardAdvisor : MonoBehaviour
{
    public delegate void OnClicked(int index);

    public int index;
    public UIButton button;
    public UILabel labelName;
    public UILabel labelDesc;
    public OnClicked onClickEvent;

    AdvisorDataManager.AdvisorData data;

    void Start()
    {
        button.onClick.Add (new EventDelegate(Clicked));
    }

    void Update()
    {

    }

    public void Initialize(AdvisorDataManager.AdvisorData request)
    {
        data = request;
        Refresh();
    }

    public void Refresh()
    {
        if (data == null)
        {
            labelName.text = string.Empty;
            labelDesc.text = string.Empty;
        }
        else
        {
            labelName.text = data.advisorName;
            // shortDesc is used as a localization key, not as display text.
            labelDesc.text = Localization.Get(data.shortDesc);
        }
    }

    public void Clicked()
    {
        if (onClickEvent != null)
        {
            // Clicks are ignored until a handler has been assigned.
            onClickEvent(index);
        }
    }
}
