/*
 * A single award row. Its button calls Clicked, which passes the row to onClickCallback. Focus
 * changes play focusTweens forward, and unfocus plays them in reverse.
 */
using UnityEngine;

public class GUIAwardItem : MonoBehaviour
{
  public UIButton button;
  public UILabel label;
  public UISprite icoTrophy;
  public UITweener[] focusTweens;

  /// <summary>
  /// Signature of the click callback that the owning list attaches.
  /// </summary>
  public delegate void OnClickDelegate(GUIAwardItem item);

  public OnClickDelegate onClickCallback;
  public bool isFocused;
  public int index;
  public bool isTurnFund;

  private void Start ()
  {
    if (button == null)
    {
      Debug.LogError("Please setup button GUIAwardItem variable on " + name);
    }

    button.onClick.Add(new EventDelegate(Clicked));

    // Applies a focus state set before Start.
    if (isFocused)
    {
      Focused();
    }
  }

  public void Initialize(string title)
  {
    label.text = Localization.Get(title);
  }

  public void SetFocus ()
  {
    SetFocus(true);
  }

  public void SetFocus (bool shouldFocus)
  {
    SetFocus(shouldFocus, false);
  }

  /// <summary>
  /// Tweens play only when the focus state changes, unless force is set, so repeated SetFocus(true)
  /// calls do not replay them.
  /// </summary>
  public void SetFocus (bool shouldFocus, bool force)
  {
    if (shouldFocus)
    {
      if (force || !isFocused)
      {
        Focused();
      }
    }
    else
    {
      if (force || isFocused)
      {
        UnFocused();
      }
    }
  }

  void Focused ()
  {
    isFocused = true;
    for (int i = 0; i < focusTweens.Length; i++)
    {
      focusTweens[i].PlayForward();
    }
  }
  void UnFocused ()
  {
    isFocused = false;
    for (int i = 0; i < focusTweens.Length; i++)
    {
      focusTweens[i].PlayReverse();
    }
  }

  public void Clicked ()
  {
    onClickCallback(this);
  }
}
