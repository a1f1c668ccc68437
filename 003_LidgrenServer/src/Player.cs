/*
 * Holds one player's game state and carries out that player's actions on the board: cash and loans
 * through the Wallet, messages through the NewsFeed, owned, mortgaged and cooling-down patches,
 * and a per-player landscape influence total. Movement is driven from outside: MoveTo only sets
 * targetPatch, and the board steps the player through VisitPatch for each patch it passes.
 * VisitPatch counts down investments and cooldowns and then hands control to BoardManager.OnVisit,
 * which later calls OnVisitDone; reaching targetPatch there starts landing. The owned list is kept
 * sorted by patch index, and adding or removing an owned patch updates assetValue and rebuilds the
 * influence data. GetSynchInfo and SynchInfo move this state into and out of
 * LidgrenServer.PlayerData, matching owned patches by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{

	public string playerName = string.Empty;
	public int playerIndex;
	public int playerColorIndex;
	public bool isJoinGame = true;
	public bool isBankrupt;
	public bool busy;
	public bool isAI;
	public bool isNetwork;
	public Wallet wallet;
	public NewsFeed newsFeed;
	public int assetValue;
	/// <summary>
	/// Kept sorted by ascending patch index by AddOwnedAsset, so synced lists line up entry by
	/// entry on both ends.
	/// </summary>
	public List<Patch> ownedPatch;
	/// <summary>
	/// Owned patches released while still in cooldown; VisitPatch ticks them down and drops each
	/// one as it finishes.
	/// </summary>
	public List<Patch> cooldownPatches = new List<Patch>();
	/// <summary>
	/// Grown and shrunk by copying into a new array, so it must already be non-null (possibly
	/// empty) before the first mortgage.
	/// </summary>
	public Patch[] mortagedPatch;
	public Landscape.LandscapeData landscapeInfluenceData;

	public BasePlayerInput playerInput;

	public bool ready;
	
	public int avatarType = -1;
	public int currentPatch;
	public int targetPatch;
	private int nextPatch;
	public float moveSpeed = 2;

	public GameObject avatar;
	public GameObject marker;
	public Renderer avatarRenderer;
	public Rotate markerRotator;
	public Billboard markerBilboard;

	public Landscape landscape;
	public Board3D board;
	public bool isMoving;
	public List<Vector3> trackTargets = new List<Vector3>();
	public Vector3 prevTarget;
	public Vector3 nextTarget;
	public float targetDistance;
	public float targetHeight;

	public GUIAuction guiAuction;

	private void Awake()
	{
		// The colour index is copied from playerIndex, so playerIndex must already be set
		// (serialized) before Awake, since both GameManager arrays are indexed by it.
		playerColorIndex = playerIndex;
		avatarType = GameManager.instance.playerAvatarIndexes[playerColorIndex];
		playerName = GameManager.instance.playerNames[playerIndex];

		// Stays null until UpdateInput runs; StartTurn, EndTurn and OnLanding dereference it, so
		// UpdateInput must come first.
		playerInput = null;
		if (wallet == null)
			wallet = GetComponent<Wallet>();
		// A missing Wallet is logged and then added, so later code can use wallet without null
		// checks; the news feed below gets the same fallback.
		if (wallet == null)
		{
			Debug.LogError("Error: " + name + " has no wallet");
			wallet = gameObject.AddComponent<Wallet>();
		}

		if (newsFeed == null)
			newsFeed = GetComponent<NewsFeed>();
		if (newsFeed == null)
		{
			Debug.LogError("Error: " + name + " has no news feed component");
			newsFeed = gameObject.AddComponent<NewsFeed>();
		}

		// The avatar falls back to the first Renderer found on this object or its children.
		if (avatar == null)
		{
			Debug.LogWarning("Avatar variable on player " + name + " not been set yet");
			avatarRenderer = GetComponentInChildren<Renderer>();
			if (avatarRenderer == null) Debug.LogError("Cannot find avatar on " + name);
			else avatar = avatarRenderer.gameObject;
		}
	}

	private void Start()
	{
		// Reading Renderer.materials makes per-renderer material instances; assigning them back
		// means later material edits touch only this avatar.
		avatarRenderer.materials = avatarRenderer.materials;
		// Starting cash is set in Start, after every Awake has run.
		wallet.SetAmmount(Wallet.INITIAL_PLAYER_CASH);

		ShowScaledUpAvatar();
	}

	private void Update()
	{
		// Latches once the board is ready and is never cleared here.
		if (!ready && board.ready) ready = true;
	}

	[ContextMenu("Hide Avatar")]
	public void HideAvatar()
	{
		if (avatarRenderer != null)
			avatarRenderer.enabled = false;
		markerRotator.enabled = false;
		markerBilboard.enabled = true;
		// Each of player indices 0 to 3 gets a fixed marker spot; any other index keeps its
		// current marker position but still gets the scale and rotation below.
		switch (playerIndex)
		{
			case 0:
				marker.transform.localPosition = new Vector3(-5.4f, 6.3f, 3.05f);
				break;
			case 1:
				marker.transform.localPosition = new Vector3(2.6667f, 6.2f, 3.05f);
				break;
			case 2:
				marker.transform.localPosition = new Vector3(5.333f, 6.1f, -2.4f);
				break;
			case 3:
				marker.transform.localPosition = new Vector3(2.6667f, 6.0f, -2.4f);
				break;
			default:
				break;
		}
		marker.transform.localScale = new Vector3(4f, 4f, 4f);
		marker.transform.localEulerAngles = new Vector3(90, 180, 0);
	}

	[ContextMenu("Show Scaled Avatar")]
	public void ShowScaledUpAvatar()
	{
		// Large presentation pose used from Start; the marker sits above the avatar and spins.
		avatar.transform.localScale = Vector3.one * 3.1f;
		avatar.transform.localEulerAngles = new Vector3(0, 180, 0);
		marker.transform.localPosition = new Vector3(0, 6.5f, 0);
		marker.transform.localScale = Vector3.one;
		marker.transform.localEulerAngles = Vector3.zero;
		
		if (avatarRenderer != null)
			avatarRenderer.enabled = true;
		// Bankrupt players keep a still marker.
		if (!isBankrupt)
			markerRotator.enabled = true;
		markerBilboard.enabled = false;
		markerRotator.RefreshAngle();
	}

	[ContextMenu("Show Normalized Avatar")]
	public void ShowNormalizedAvatar()
	{
		// Board-sized pose: 0.3 × 0.7 gives a scale of 0.21, against 3.1 in the scaled-up pose.
		avatar.transform.localScale = Vector3.one * 0.3f * 0.7f;
		avatar.transform.localEulerAngles = Vector3.zero;
		marker.transform.localPosition = new Vector3(0, 0.475f, 0);
		marker.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		marker.transform.localEulerAngles = Vector3.zero;
		
		if (avatarRenderer != null)
			avatarRenderer.enabled = true;
		if (!isBankrupt)
			markerRotator.enabled = true;
		markerBilboard.enabled = false;
		markerRotator.RefreshAngle();
	}

	public void UpdateInput()
	{
		// Priority is network, then AI, then human; if the fallback HumanInput is also absent,
		// playerInput stays null.
		if (isNetwork)
			playerInput = GetComponent<NetworkInput>();
		else if (isAI)
			playerInput = GetComponent<AIInput>();
		else playerInput = GetComponent<HumanInput>();
		if (playerInput == null)
		{
			Debug.LogError(name + " cannot get input according to its status!!! Using default human input");
			playerInput = GetComponent<HumanInput>();
		}
	}
	
	public void VisitPatch(Patch patchToVisit)
	{
		currentPatch = patchToVisit.index;
		// Wraps at the board size: with 40 tiles, index 39 gives next patch 0.
		nextPatch = (currentPatch + 1) % board.boardData.tileNum;
		// Stays busy until OnVisitDone; if this visit is the landing, it stays busy until the
		// landing flow ends.
		busy = true;

		Patch patch = patchToVisit;
		patch.OnVisit();

		int ownedPatchCount = ownedPatch.Count;
		List<Patch> needReinvestPatch = new List<Patch>();
		// Each visit counts down one step for every owned asset that is neither rent nor
		// pay-on-invest. When the countdown reaches 0 it is reloaded by investationDuration
		// (duration 3: 1 → 0 → 3) and the patch is flagged for reinvestment. reinvestCount only
		// goes down while it is positive, and both branches flag the patch.
		for (int i = 0; i < ownedPatchCount; i++)
		{
			Patch _patch = ownedPatch[i];
			if (!_patch.asset.isRent && !_patch.asset.isPayOnInvest)
			{
				_patch.asset.currentInvestationDuration--;
				if (_patch.asset.currentInvestationDuration <= 0)
				{
					_patch.asset.currentInvestationDuration += _patch.asset.investationDuration;
					if (_patch.asset.reinvestCount > 0)
					{
						_patch.asset.reinvestCount -= 1;
						Debug.Log(_patch.asset.name + " maybe need reinvest");
						needReinvestPatch.Add(_patch);
					}
					else
					{
						Debug.Log(_patch.asset.name + " need reinvest");
						needReinvestPatch.Add(_patch);
					}
				}
			}

		}
		
		bool anyPatchReleased = false;
		// Walks backwards so RemoveAt does not skip the entry that shifts into the freed slot; the
		// landscape is recalculated once, only if some patch finished cooling down.
		for (int i = cooldownPatches.Count - 1; i >= 0; i--)
		{
			if (cooldownPatches[i].CoolingDown())
			{
				anyPatchReleased = true;
				cooldownPatches.RemoveAt(i);
			}
		}
		if (anyPatchReleased) landscape.RecalculateLandscapeData();

		BoardManager.instance.OnVisit(patch, needReinvestPatch.ToArray());
	}

	public void OnVisitDone()
	{
		busy = false;
		// busy is cleared first, then set again only on the target patch, where BoardManager takes
		// over the landing.
		if (currentPatch == targetPatch)
		{
			busy = true;
			BoardManager.instance.OnLandingStart();
		}
	}

	public void OnLanding()
	{
		playerInput.OnLanding();
	}
	
	public bool BuildPatch(AssetData asset, int govInf)
	{
		// Total price is the asset cost plus the govInf surcharge, e.g. 100 + 20 = 120. Without
		// enough money, or on a cooling-down patch, it returns false and changes nothing.
		int cost = asset.cost + govInf;
		if (wallet.IsHasMoney(cost))
		{
			Patch p = landscape.patches[currentPatch];
			if (!p.isCooldown)
			{
				// Analytics are sent only for a local human player.
				if (!isAI && !isNetwork)
				{
					GameManager.instance.SendAnalytics("In Game:Actor:Build:Turn:" + BoardManager.instance.gameTurn);
					GameManager.instance.SendAnalytics("In Game:Actor:Build:" + p.type + ":" + asset.type);
				}
				// Builds the asset, turns off the invest button, charges the wallet, then updates
				// the ownership list, the board landscape and this player's influence data.
				p.BuildAsset(this, asset.type);
				BoardManager.instance.buttonInvest.isEnabled = false;
				wallet.PayToBank(cost);
				AddOwnedAsset(p);
				landscape.RecalculateLandscapeData();
				RecalcLandscapeData();
				return true;
			}
			return false;
		}
		return false;
	}
	
	public bool ReleasePatch(Patch patch)
	{
		return ReleasePatch(patch, false);
	}

	public bool ReleasePatch(Patch patch, bool avoidCooldown)
	{
		// Works only on a patch this player owns; a patch left in cooldown is tracked so
		// VisitPatch can count it down.
		if (RemoveOwnedPatch(patch))
		{
			patch.ReleasePatch(avoidCooldown);
			if (patch.isCooldown)
				cooldownPatches.Add(patch);
			landscape.RecalculateLandscapeData();
			RecalcLandscapeData();
			return true;
		}
		return false;
	}
	
	public bool PayDisaster(int ammount)
	{
		// Two localized messages are filled from [PLAYER] and [VALUE]: one goes to this player's
		// feed, the other is broadcast with this player in the passed array. The news is posted
		// before payment, so it appears even if the payment fails; the result is PayToBank's.
		string message = Localization.Get("news.disaster.self");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[VALUE]", string.Empty + ammount);
		newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1));
		message = Localization.Get("news.disaster.other");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[VALUE]", string.Empty + ammount);
		NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1), new Player[] { this });

		return wallet.PayToBank(ammount);
	}
	
	public bool PayRent(Patch patch)
	{
		// Rent comes from AssetOnPolicy.Calculate on the visited asset and goes straight to the
		// owner's wallet. The coroutine starts only after a successful transfer, and the method
		// returns before the coroutine's slow motion and messages run.
		AssetOnPolicy assetOnPolicy = AssetOnPolicy.Calculate(patch.asset);
		if (wallet.Transfer(patch.owner.wallet, assetOnPolicy.finalInvestation, true))
		{
			StartCoroutine(_PayRent(patch, assetOnPolicy));
			return true;
		}
		else
		{
			return false;
		}

	}

	private System.Collections.IEnumerator _PayRent(Patch patch, AssetOnPolicy assetOnPolicy)
	{
		CameraOrbit gameCamera = BoardManager.instance.gameCamera;
		// The current time scale is pushed onto GameManager's stack, and TimeChangeBack at the end
		// restores it.
		GameManager.instance.savedTimeScale.Add(Time.timeScale);

		float time = 0;
		// Eases the time scale from 1 down to 0.01 over about 0.1 s. Dividing deltaTime by the
		// current time scale keeps the step near real time; at time 0.05 the scale is Lerp(1,
		// 0.01, 0.5) ≈ 0.505.
		while (time < 0.1f)
		{
			time += Time.deltaTime / Time.timeScale;
			Time.timeScale = Mathf.Lerp(1, 0.01f, time * 10);
			yield return null;
		}
		Time.timeScale = 0.01f;
		bool prevLocked = gameCamera.isFocucLocked;
		// The camera is unlocked and set to ignore time scale so it keeps moving at the
		// near-frozen time scale; the previous lock is restored at the end.
		gameCamera.isFocucLocked = false;
		gameCamera.isIgnoreTimeScale = true;

		// The payer, the owner and everyone else each get their own localized message, all with
		// the same [PLAYER], [OWNER], [ASSET] and [VALUE] values.
		string message = Localization.Get("news.rent.self");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", patch.owner.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1));
		message = Localization.Get("news.rent.owner");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", patch.owner.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		patch.owner.newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1));
		message = Localization.Get("news.rent.other");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", patch.owner.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1), new Player[] { patch.owner, this });

		// For AI and network payers a popup with a 2 s countdown is shown, and the coroutine waits
		// until it closes before restoring time and camera.
		if (isAI || isNetwork)
		{
			ConfirmationModule module = BoardManager.instance.moduleConfirmation;
			message = Localization.Get("window.popup.rent.message");
			message = message.Replace("[PLAYER]", playerName);
			message = message.Replace("[OWNER]", patch.owner.playerName);
			message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
			message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
			int id = module.ShowMessage(Localization.Get("window.popup.waterrent.title"), message);
			float waitTime = 5f;
			waitTime = 2f;
			module.SetCountdown(waitTime);
			while (!module.IsDone(id)) yield return null;
		}

		gameCamera.isIgnoreTimeScale = false;
		GameManager.instance.TimeChangeBack();
		gameCamera.RemoveTemporaryTarget();
		gameCamera.isFocucLocked = prevLocked;
	}

	public bool PayInvestRent(Patch patch, Patch targetPatch, Player targetPlayer)
	{
		// The amount comes from targetPatch's asset, while [ASSET] names the visited patch's
		// asset. All news is posted before the transfer, and the popup here is not waited on.
		AssetOnPolicy assetOnPolicy = AssetOnPolicy.Calculate(targetPatch.asset);
		
		string message = Localization.Get("news.waterrent.self");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", targetPlayer.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1));
		message = Localization.Get("news.waterrent.owner");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", targetPlayer.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		targetPlayer.newsFeed.AddRecord(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1));
		message = Localization.Get("news.waterrent.other");
		message = message.Replace("[PLAYER]", playerName);
		message = message.Replace("[OWNER]", targetPlayer.playerName);
		message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
		message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
		NewsFeed.BroadcastMessage(new NewsRecord(NewsRecord.NewsSource.PLAYER, message, 1), new Player[] { targetPlayer, this });

		if (isAI || isNetwork)
		{
			message = Localization.Get("window.popup.waterrent.message");
			message = message.Replace("[PLAYER]", playerName);
			message = message.Replace("[OWNER]", targetPlayer.playerName);
			message = message.Replace("[ASSET]", Localization.Get(patch.asset.name));
			message = message.Replace("[VALUE]", string.Empty + assetOnPolicy.finalInvestation);
			BoardManager.instance.moduleConfirmation.ShowMessage(Localization.Get("window.popup.waterrent.title"), message);
			BoardManager.instance.moduleConfirmation.SetCountdown(2f);
		}
		return wallet.Transfer(targetPlayer.wallet, assetOnPolicy.finalInvestation, true);
	}
	
	public void StartTurn()
	{
		// The news feed advances once per turn before input starts; the dice tutorial starts only
		// for non-AI players.
		busy = false;
		newsFeed.Step();
		playerInput.StartTurn();

		if (TutorialManager.Instance.isTutorPlyRollDice)
		{
			if (!isAI)
				TutorialManager.Instance.StartTutorial(TutorialManager.TutorType.PLY_ROLL_DICE);
		}
	}

	public void EndTurn()
	{
		playerInput.EndTurn();
        BoardManager.instance.dice.HideUI();
	}
	
	public void Move(int count)
	{
		// Relative move: with 40 tiles, patch 38 plus 5 gives target 43 % 40 = 3.
		MoveTo(currentPatch + count);
	}
	
	public void MoveTo(int patchIdx)
	{
		// Only sets the target; stepping happens elsewhere through VisitPatch. C#'s % keeps the
		// sign, so a negative index stays negative.
		patchIdx %= board.boardData.tileNum;
		targetPatch = patchIdx;
	}

	public void WarpTo(int patchIdx)
	{
		// Teleports: all three indices are set to the same patch and the transform is placed at
		// once, with no visit or landing triggered.
		patchIdx %= board.boardData.tileNum;
		currentPatch = patchIdx;
		targetPatch = patchIdx;
		nextPatch = patchIdx;
		transform.position = board.getPosition(patchIdx, playerIndex);
	}
	
	public bool SellPatch(Patch patch)
	{
		// The mortgage value is read before the release, and release runs with avoidCooldown set;
		// a patch not owned returns false with no payout.
		int cash = patch.asset.mortage;

		if (ReleasePatch(patch, true))
		{
			if (!isAI && !isNetwork)
			{
				GameManager.instance.SendAnalytics("In Game:Actor:Sell:Turn:" + BoardManager.instance.gameTurn);
				GameManager.instance.SendAnalytics("In Game:Actor:Sell:" + patch.type + ":" + patch.asset.type);
			}
			wallet.ReceiveFromBank(cash);
			RecalcLandscapeData();
			return true;
		}
		return false;
	}
	
	public bool MortagePatch(Patch patch)
	{
		// The patch moves from the owned list to the mortgaged array and the bank pays its
		// mortgage value; the board landscape is not recalculated here.
		if (RemoveOwnedPatch(patch))
		{
			wallet.ReceiveFromBank(patch.asset.mortage);
			AddMortagedAsset(patch);
			RecalcLandscapeData();
			return true;
		}
		return false;
	}

	public bool UnmortagePatch(Patch patch)
	{
		if (RemoveMortagedPatch(patch))
		{
			AddOwnedAsset(patch);
			// Buying back costs the mortgage value plus 10, e.g. 50 → 60.
			wallet.PayToBank(patch.asset.mortage + 10);
			RecalcLandscapeData();
			return true;
		}
		return false;
	}

	public bool ReinvestPatch(Patch patch, int cost, int communityCost)
	{
		if (wallet.IsHasMoney(cost))
		{
			if (!isAI && !isNetwork)
			{
				GameManager.instance.SendAnalytics("In Game:Actor:Reinvest:Turn:" + BoardManager.instance.gameTurn);
				GameManager.instance.SendAnalytics("In Game:Actor:Reinvest:" + patch.type + ":" + patch.asset.type);
			}
			
			// currentInvestationDuration is saved and put back around ReinvestAsset, so
			// reinvesting keeps the running countdown unchanged.
			int prevCurrentInvestationDuration = patch.asset.currentInvestationDuration;
			patch.ReinvestAsset(this, patch.asset.type);
			patch.asset.currentInvestationDuration = prevCurrentInvestationDuration;

			wallet.PayToBank(cost);
			// The community wallet gets communityCost from the bank, separately from the player's
			// payment.
			BoardManager.instance.communityWallet.ReceiveFromBank(communityCost);
			return true;
		}
		Debug.Log("Patch reinvest failed: No money (" + cost + " > " + wallet.cash + ")");
		return false;
	}

	private void AddOwnedAsset(Patch patch)
	{
		int i = 0;
		int cnt = ownedPatch.Count;
		while (i < cnt && ownedPatch[i].index <= patch.index) i++;

		ownedPatch.Insert(i, patch);
		assetValue += patch.asset.assetValue;
		RecalcLandscapeData();
	}
	
	private bool RemoveOwnedPatch(Patch patch)
	{
		int patchCount = ownedPatch.Count;
		int idx = 0;
		// Membership is checked first; an unowned patch is logged and returns false, leaving
		// assetValue alone.
		int realIdx = ownedPatch.IndexOf(patch);

		if (realIdx >= 0)
		{
			ownedPatch.Remove(patch);
			assetValue -= patch.asset.assetValue;
			RecalcLandscapeData();
			return true;
		}
		Debug.LogError("Error: trying to remove unowned patch");
		return false;
	}
	
	public bool TransferOwnedPatch(Player other, Patch patch)
	{
		// Ownership and the sorted list entry move to the other player with no money exchanged,
		// and both players' influence data are rebuilt.
		if (RemoveOwnedPatch(patch))
		{
			other.AddOwnedAsset(patch);
			patch.owner = other;
			RecalcLandscapeData();
			other.RecalcLandscapeData();
			return true;
		}
		else return false;
	}

	private void AddMortagedAsset(Patch patch)
	{
		Patch[] oldArray = mortagedPatch;
		mortagedPatch = new Patch[oldArray.Length + 1];
		int count = oldArray.Length;
		for (int i = 0; i < count; i++)
			mortagedPatch[i] = oldArray[i];
		mortagedPatch[count] = patch;
	}
	
	private bool RemoveMortagedPatch(Patch patch)
	{
		int patchCount = mortagedPatch.Length;
		int idx = 0;
		bool removed = false;
		
		// Linear search for the first matching entry, then a copy that skips it: [A,B,C] removing
		// B finds idx 1 and gives [A,C].
		while (!removed && idx < patchCount)
		{
			if (mortagedPatch[idx] == patch) removed = true;
			else idx++;
		}

		if (removed)
		{
			Patch[] oldArray = mortagedPatch;
			mortagedPatch = new Patch[oldArray.Length - 1];
			patchCount = oldArray.Length;
			int newIdx = 0;
			for (int i = 0; i < patchCount; i++)
			{
				if (idx != i)
				{
					mortagedPatch[newIdx] = oldArray[i];
					newIdx++;
				}
			}
			return true;
		}
		Debug.LogError("Error: trying to remove unmortaged patch");
		return false;
	}
	
	public void RecalcLandscapeData()
	{
		// Rebuilds from scratch with one entry per owned patch. Carbon is stored as the asset's
		// stock minus the empty patch's stock; biodiversity, food security and their ranks are
		// stored as they are.
		landscapeInfluenceData.SetData();
		landscapeInfluenceData.SetAndResetDataCount(ownedPatch.Count);
		for (int i = 0; i < landscapeInfluenceData.dataCount; i++)
		{
			Landscape.LandscapeData oldLandscapeInfluenceData = new Landscape.LandscapeData();
			landscapeInfluenceData.AddData(
				i,
				ownedPatch[i].asset.landscapeData.carbonStock - ownedPatch[i].emptyPatchData.carbonStock,
				ownedPatch[i].asset.landscapeData.biodifersity,
				ownedPatch[i].asset.landscapeData.foodSecurity,
				ownedPatch[i].asset.landscapeData.biodifersityRank,
				ownedPatch[i].asset.landscapeData.foodSecurityRank
			);
		}
	}

	public void SynchInfo(LidgrenServer.PlayerData playerData)
	{
		// Overwrites wallet, assetValue and each owned patch's fields in place by position.
		// playerData.ownedPatch must hold at least ownedPatch.Count entries in the same order, and
		// no patches are added or removed.
		wallet.cash = playerData.walletCash;
		wallet.loanTaken = playerData.walletLoan;
		assetValue = playerData.assetValue;
		
		int i = 0;
		int cnt = ownedPatch.Count;
		while (i < cnt)
		{
			LidgrenServer.PatchData data = playerData.ownedPatch[i];
			ownedPatch[i].type = (Patch.PatchType)data.patchType;
			ownedPatch[i].state = (Patch.PatchState)data.patchState;
			ownedPatch[i].asset.type = (AssetData.AssetType)data.assetType;
			ownedPatch[i].asset.patchType = (Patch.PatchType)data.assetPatchType;
			ownedPatch[i].asset.cost = data.assetCost;
			ownedPatch[i].asset.investation = data.assetInvestation;
			ownedPatch[i].asset.mortage = data.assetMortage;
			ownedPatch[i].asset.assetValue = data.assetValue;
			ownedPatch[i].asset.investationDuration = data.assetInvestationDuration;
			ownedPatch[i].asset.currentInvestationDuration = data.assetCurrentInvestationDuration;
			ownedPatch[i].asset.reinvestCount = data.assetReinvestCount;
			ownedPatch[i].asset.cooldownTurn = data.assetCooldownTurn;
			// Ranks are not carried in the sync data, so they are set to 0 here and to empty lists
			// below.
			ownedPatch[i].asset.landscapeData.SetData(
				data.landscapeDataCarbonStock,
				data.landscapeDataBiodifersity,
				data.landscapeDataFoodSecurity,
				0, 0
			);
			ownedPatch[i].asset.isRent = data.assetIsRent;
			ownedPatch[i].asset.isPayOnInvest = data.assetIsPayOnInvest;
			i++;
		}
		landscapeInfluenceData.SetAndResetDataCount(playerData.landscapeInfDataCount);
		landscapeInfluenceData.SetData(
			playerData.dataCount,
			playerData.arrBiodiff,
			playerData.arrFood,
			new List<int>(),
			new List<int>()
		);
	}
	
	public LidgrenServer.PlayerData GetSynchInfo()
	{
		// The reverse of SynchInfo: patch and asset fields are written in owned-list order, and
		// rank data is not included.
		LidgrenServer.PlayerData playerData = new LidgrenServer.PlayerData();
		playerData.walletCash = wallet.cash;
		playerData.walletLoan = wallet.loanTaken;
		playerData.assetValue = assetValue;

		List<LidgrenServer.PatchData> ownedData = new List<LidgrenServer.PatchData>();
		int i = 0;
		int cnt = ownedPatch.Count;
		while (i < cnt)
		{
			LidgrenServer.PatchData data = new LidgrenServer.PatchData();
			data.patchType = (int)ownedPatch[i].type;
			data.patchState = (int)ownedPatch[i].state;
			data.assetType = (int)ownedPatch[i].asset.type;
			data.assetPatchType = (int)ownedPatch[i].asset.patchType;
			data.assetCost = ownedPatch[i].asset.cost;
			data.assetInvestation = ownedPatch[i].asset.investation;
			data.assetMortage = ownedPatch[i].asset.mortage;
			data.assetValue = ownedPatch[i].asset.assetValue;
			data.assetInvestationDuration = ownedPatch[i].asset.investationDuration;
			data.assetCurrentInvestationDuration = ownedPatch[i].asset.currentInvestationDuration;
			data.assetReinvestCount = ownedPatch[i].asset.reinvestCount;
			data.assetCooldownTurn = ownedPatch[i].asset.cooldownTurn;
			data.landscapeDataCarbonStock = ownedPatch[i].asset.landscapeData.carbonStock;
			data.landscapeDataBiodifersity = ownedPatch[i].asset.landscapeData.biodifersity;
			data.landscapeDataFoodSecurity = ownedPatch[i].asset.landscapeData.foodSecurity;
			data.landscapeDataCount = ownedPatch[i].asset.landscapeData.dataCount;
			data.assetIsRent = ownedPatch[i].asset.isRent;
			data.assetIsPayOnInvest = ownedPatch[i].asset.isPayOnInvest;
			ownedData.Add(data);
			i++;
		}
		playerData.ownedPatch = ownedData;
		playerData.landscapeInfDataCarbonStock = landscapeInfluenceData.carbonStock;
		playerData.landscapeInfDataBiodifersity = landscapeInfluenceData.biodifersity;
		playerData.landscapeInfDataFoodSecurity = landscapeInfluenceData.foodSecurity;
		playerData.landscapeInfDataCount = landscapeInfluenceData.dataCount;
		playerData.arrBiodiff = landscapeInfluenceData.arrBiodiff;
		playerData.arrFood = landscapeInfluenceData.arrFood;
		playerData.dataCount = landscapeInfluenceData.dataCount;
		
		return playerData;
	}
}
