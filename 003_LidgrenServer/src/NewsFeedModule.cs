/*
 * Mirrors a NewsFeed in a scrolling marquee. Update polls the record count and rebuilds the
 * message list when it changes, and each time the marquee finishes it steps the feed forward. With
 * no feed or no records, a single empty message is shown.
 */
using UnityEngine;

public class NewsFeedModule : MonoBehaviour {
  public NewsFeed activeNewsFeed;
  public GUIMarqueText marqueText;
  public int lastMessageNum = 0;

  void Start() {
    marqueText.onDone.Add(new EventDelegate(OnDone));
  }

  void Update() {
    if (activeNewsFeed != null) {
      // Any change in count triggers a refresh, but edits that keep the same count do not.
      if (lastMessageNum != activeNewsFeed.records.Count) {
        Refresh();
      }
    }
  }

  public void OnDone() {
    if (activeNewsFeed != null) {
      activeNewsFeed.Step();
    }
  }

  private void Refresh() {
    if (activeNewsFeed != null) {
      marqueText.gameObject.SetActive(true);

      lastMessageNum = activeNewsFeed.records.Count;
      if (lastMessageNum > 0) {
        string[] messages = new string[lastMessageNum];
        for (int i = 0; i < lastMessageNum; i++) {
          messages[i] = activeNewsFeed.records[i].message;
        }
        marqueText.ShowMessage(messages);
      } else {
        marqueText.ShowMessage(new string[] {string.Empty});
      }
    } else {
      marqueText.ShowMessage(new string[] {string.Empty});
    }
  }

  public void Init(NewsFeed newsFeed) {
    activeNewsFeed = newsFeed;
    Refresh();
  }
}
