/*
 * Runs a scrolling news ticker with two labels that leapfrog across the parent widget. ShowMessage
 * joins its arguments with " - " and falls back to defaultMessage when the result is empty. Any
 * non-empty text scrolls, and Update wraps each label behind the other, firing onDone once every
 * runningNumber wraps. Only an empty message leaves the ticker still, and TimedMarque then fires
 * onDone every runningTimer seconds. News flashes take priority: each one shows in labelNewsFlash
 * for newsFlashDelay, and the interrupted message is shown again once the queue drains.
 * RefreshDefaultMessage rebuilds defaultMessage from market price changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMarqueText : MonoBehaviour
{
    public UIWidget parent;
    public UILabel label1;
    public UILabel label2;
    public UILabel labelNewsFlash;

    public float speed;
    public bool running;
    public bool moveLeft = true;
    public float runningTimer = 3;

    public bool forcedRunning;
    public int runningNumber = 3;
    public int currentProgress;

    public List<EventDelegate> onDone;

    public string message;
    public string defaultMessage;
    /// <summary>
    /// Holds the message to restore after the news flashes, or messages that arrived while flashes
    /// were queued.
    /// </summary>
    string[] pendingMessages;

    /// <summary>
    /// Time left for the news flash on screen. The ticker only scrolls while this is zero or below
    /// and the flash queue is empty.
    /// </summary>
    float currentDelay;

    public string newsFlash;
    public Queue<string> queuedNewsFlash;
    public float newsFlashDelay = 3f;

    string[] patchCodes;

    void Awake()
    {
        labelNewsFlash.text = string.Empty;
        currentDelay = 0f;

        queuedNewsFlash = new Queue<string>();
        pendingMessages = new string[0];
        // Suffixes indexed by the integer value of an asset's patch type. Only indices 1, 2 and 5
        // add text, and a patch type value of 10 or more would fall outside the array.
        patchCodes = new string[10];
        patchCodes[0] = string.Empty;
        patchCodes[1] = " (FE)";
        patchCodes[2] = " (FC)";
        patchCodes[3] = string.Empty;
        patchCodes[4] = string.Empty;
        patchCodes[5] = " (PL)";
        patchCodes[6] = string.Empty;
        patchCodes[7] = string.Empty;
        patchCodes[8] = string.Empty;
        patchCodes[9] = string.Empty;
    }

    void Start()
    {
        label1.text = string.Empty;
        label2.text = string.Empty;
        BoardManager.instance.onEnterEventTrigger[(int)BoardManager.BoardState.PLAYER_PREPARE_START].events.Add(new EventDelegate(RefreshDefaultMessage));
    }

    public void ShowNewsFlash(string news)
    {
        // The first flash in an empty queue saves the current message for later, stops the timed
        // callback and clears the ticker labels. Flashes that arrive later are only queued.
        if (queuedNewsFlash.Count == 0)
        {
            pendingMessages = new string[1];
            pendingMessages[0] = message;
            StopCoroutine("TimedMarque");
            label1.text = string.Empty;
            label2.text = string.Empty;
        }
        queuedNewsFlash.Enqueue(news);
    }

    public void ShowMessage(params string[] messages)
    {
        // While flashes are queued, the ticker is left alone and the messages are stored as
        // pending, to be shown when the queue empties.
        if (queuedNewsFlash.Count == 0)
        {
            message = string.Empty;
            for (int i = 0; i < messages.Length; i++)
            {
                if (i != 0) message += " - ";
                message += messages[i];
            }

            if (message == string.Empty) message = defaultMessage;

            label1.overflowMethod = UILabel.Overflow.ResizeFreely;
            label2.overflowMethod = UILabel.Overflow.ResizeFreely;

            label1.text = message;
            label2.text = string.Empty;
            running = false;
            forcedRunning = false;

            // A message narrower than the parent is forced to scroll. Both labels are clamped to
            // the parent width and carry the same text, so one copy follows the other.
            if (label1.width < parent.width)
            {
                forcedRunning = true;
                label1.overflowMethod = UILabel.Overflow.ClampContent;
                label2.overflowMethod = UILabel.Overflow.ClampContent;
                label2.text = message;
                label1.width = parent.width;
                label2.width = parent.width;
            }

            // A forced label now has exactly the parent's width, so this branch covers every
            // non-empty message. Only an empty message ends up not running.
            if (message.Length > 0 && label1.width >= parent.width)
            {
                running = true;
                if (forcedRunning) label2.text = message;
                else label2.text = " - " + message + " - ";
                // The first label starts 10 units in. The second starts right after it at
                // label1.width, so the two read as one continuous strip.
                label1.transform.localPosition = Vector3.right * 10f;
                label2.transform.localPosition = Vector3.right * label1.width;
            }
            else
            {
                label2.text = string.Empty;
                label1.transform.localPosition = Vector3.right * 10f;
            }

            currentProgress = 0;
            StopCoroutine("TimedMarque");
            // The timed callback only runs when nothing scrolls. Otherwise onDone comes from
            // Progress as the labels wrap.
            if (!running) StartCoroutine("TimedMarque");
        }
        else pendingMessages = messages;
    }

    System.Collections.IEnumerator TimedMarque()
    {
        // Loops until scrolling starts, calling onDone every runningTimer seconds. For example,
        // with 3 seconds it fires at 3, 6, 9 and so on.
        while (!running)
        {
            yield return new WaitForSeconds(runningTimer);
            EventDelegate.Execute(onDone);
        }
    }

    public void Hide()
    {
        running = false;
        label1.text = label2.text = string.Empty;
    }

    public void RefreshDefaultMessage()
    {
        StartCoroutine(RefreshDefaultMessageInternal());
    }

    System.Collections.IEnumerator RefreshDefaultMessageInternal()
    {
        // Waits one frame, then reads the market data.
        yield return null;
        string newDefaultMessage = string.Empty;
        MarketManager.ActiveMarketData[] marketDatas = BoardManager.instance.marketManager.activeMarketDatas.ToArray();

        string separator = "  -  ";

        for (int i = 0; i < marketDatas.Length; i++)
        {
            AssetData assetReference = marketDatas[i].asset;
            MarketData data = assetReference.marketDataReference;
            // Cost entries use the cost status and return entries use the invest status. A status
            // of 1 or -1 adds an entry and any other value adds nothing. Rising costs and falling
            // returns share one colour tag, and the opposite cases share the other.
            if (marketDatas[i].isCost)
            {
                // The amount is valueActive percent of the asset's base cost, truncated to an
                // integer. A valueActive of 20 on a cost of 150 shows 30.
                if (data.costStatus == 1) newDefaultMessage += Localization.Get(assetReference.marketName) + patchCodes[(int)assetReference.patchType] + " cost þ [ff0000]Ý" + (int)(data.costInc.valueActive * assetReference.cost / 100f) + "[-]" + separator;
                else if (data.costStatus == -1) newDefaultMessage += Localization.Get(assetReference.marketName) + patchCodes[(int)assetReference.patchType] + " cost þ [00ff00]Ü" + (int)(data.costDec.valueActive * assetReference.cost / 100f) + "[-]" + separator;
            }
            else
            {
                if (data.investStatus == 1) newDefaultMessage += Localization.Get(assetReference.marketName) + patchCodes[(int)assetReference.patchType] + " return þ [00ff00]Ý" + (int)(data.investInc.valueActive * assetReference.investation / 100f) + "[-]" + separator;
                else if (data.investStatus == -1) newDefaultMessage += Localization.Get(assetReference.marketName) + patchCodes[(int)assetReference.patchType] + " return þ [ff0000]Ü" + (int)(data.investDec.valueActive * assetReference.investation / 100f) + "[-]" + separator;
            }
        }
        // Removes the trailing five-character separator left by the last entry.
        if (newDefaultMessage.Length > 0) newDefaultMessage = newDefaultMessage.Remove(newDefaultMessage.Length - separator.Length);

        // The new summary is used only when the ticker shows nothing or the old default. Otherwise
        // it is discarded and defaultMessage keeps its old text.
        if (message.Length == 0 || message == defaultMessage)
        {
            defaultMessage = newDefaultMessage;
            ShowMessage();
        }
    }

    void Update()
    {
        // Time.unscaledDeltaTime keeps both the scrolling and the flash countdown moving even when
        // the game's time scale is zero.
        if (queuedNewsFlash.Count == 0 && currentDelay <= 0f)
        {
            if (running)
            {
                // The step is speed units per second, negated when moving left. A speed of 50 at
                // 0.02 s moves 1 unit.
                Vector3 value = Vector3.right * speed * ((moveLeft) ? -1 : 1) * Time.unscaledDeltaTime;
                label1.transform.localPosition += value;
                label2.transform.localPosition += value;
                if (moveLeft)
                {
                    // When a label has fully left the left edge, it jumps to the right end of the
                    // other label and counts one wrap.
                    if (label1.transform.localPosition.x < -label1.width)
                    {
                        label1.transform.localPosition = Vector3.right * (label2.transform.localPosition.x + label2.width);
                        Progress();
                    }
                    if (label2.transform.localPosition.x < -label2.width)
                    {
                        label2.transform.localPosition = Vector3.right * (label1.transform.localPosition.x + label1.width);
                        Progress();
                    }
                }
                else
                {
                    // Moving right, a label that passes the parent's width jumps in front of the
                    // other label.
                    if (label1.transform.localPosition.x > parent.width)
                    {
                        label1.transform.localPosition = Vector3.right * (label2.transform.localPosition.x - label1.width);
                        Progress();
                    }
                    if (label2.transform.localPosition.x > parent.width)
                    {
                        label2.transform.localPosition = Vector3.right * (label1.transform.localPosition.x - label2.width);
                        Progress();
                    }
                }

            }
        }
        else
        {
            // This branch runs while flashes are queued or the last flash is still counting down.
            // A first flash with zero delay is shown on the first frame.
            currentDelay -= Time.unscaledDeltaTime;
            if (currentDelay < 0f)
            {
                // Once the queue is empty and the last flash has timed out, the flash text is
                // cleared and the saved messages play again.
                if (queuedNewsFlash.Count == 0)
                {
                    labelNewsFlash.text = string.Empty;
                    ShowMessage(pendingMessages);
                    pendingMessages = new string[0];
                }
                else
                {
                    currentDelay = newsFlashDelay;
                    labelNewsFlash.text = queuedNewsFlash.Dequeue();
                }
            }
        }
    }

    void Progress()
    {
        currentProgress++;
        // Every runningNumber wraps fire onDone once. With 3, the third wrap fires it and the
        // count goes back to 0.
        if (currentProgress >= runningNumber)
        {
            currentProgress -= runningNumber;
            EventDelegate.Execute(onDone);
        }
    }
}
