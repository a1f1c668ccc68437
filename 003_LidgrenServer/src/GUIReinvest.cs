/*
 * Asks whether to reinvest in a patch. Initialize fills and shows the panel and clears isDone, and
 * either button sets isDone and result before hiding it, so a caller can wait on isDone and then
 * read result. Online, a 15-second countdown in Update presses Release when it runs out.
 */
using UnityEngine;

public class GUIReinvest : MonoBehaviour 
{
	public GUIPatchDetailData patchDetail;
	public UILabel labelDesc;
	public UIButton buttonReinvest;
	public UIButton buttonRelease;
	public UIButton buttonClose;
	
	public bool isDone;
	public bool result;
	
	private float countdown;
	private string releaseText;
	private UILabel releaseLabel;
	
	void Awake()
	{
		// Starts as done so nothing looks pending before the first Initialize.
		isDone = true;
	}
	
	void Start()
	{
		buttonReinvest.onClick.Add(new EventDelegate(Reinvest));
		buttonRelease.onClick.Add(new EventDelegate(Release));
		
		if(buttonClose != null)
		{
			buttonClose.onClick.Add(new EventDelegate(Release));
		}
	}
	
	void Update()
	{
		if(GameManager.instance.isOnlinePlay && !isDone && countdown > 0)
		{
			// Unscaled time keeps the countdown running whatever the time scale; the shown number
			// is truncated, so 14.7 reads 14.
			countdown -= Time.unscaledDeltaTime;
			releaseLabel.text = releaseText + " ("+(int)countdown+")";
			if(countdown <= 0)
			{
				buttonRelease.Click();
			}
		}
	}
	
	public void Reinvest()
	{
		isDone = true;
		result = true;
		gameObject.SetActive(false);
	}
	
	public void Release()
	{
		isDone = true;
		result = false;
		gameObject.SetActive(false);
	}
	
	public void Initialize(Patch patch, int reinvestCost)
	{
		patchDetail.Initialize(patch.asset);
		
		string message = Localization.Get("window.reinvest.desc");
		message = message.Replace ("[name]", patch.asset.name);
		message = message.Replace ("[price]", ""+reinvestCost);
		labelDesc.text = message;
		buttonReinvest.isEnabled = BoardManager.instance.currentPlayer.wallet.IsHasMoney(reinvestCost);
		
		gameObject.SetActive(true);
		
		isDone = false;
		
		if(GameManager.instance.isOnlinePlay)
		{
			countdown = 15;
			if(releaseLabel == null)
			{
				releaseLabel = buttonRelease.GetComponentInChildren<UILabel>();
				// The button's original caption is saved once, on the first Initialize, so the
				// countdown suffix is not stacked.
				releaseText = releaseLabel.text;
			}
		}
	}
}
