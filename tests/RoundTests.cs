// The round's jobs: fund cards and round awards, disasters, market and policy effects.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : HostTest
{
	// Popups seen while playing (title: message), and the human's cash before the last tap.
	readonly List<string> popups = new List<string>();
	int cashBefore;

	// From the program's start to the first turn: instant moves, 15 turns, no tutorial; seat 1 is the player, then computers.
	Player StartGame(int seed, int computers)
	{
		UnityEngine.Random.seed = seed;
		NewGame(false, 15, false, false, new bool[computers]);
		RollForStart(60);
		return Board.players.First(p => !p.isAI);
	}

	// What the player does when the game waits: close messages and popups, release a run-out investment, take a loan,
	// skip an auction, roll, open the investments (when rich enough) and build the first one offered, or pass.
	// Plays on until the condition holds.
	string PlayUntil(Func<string, bool> done, int rich = 60, int steps = 1500)
	{
		string[] order = { "Confirmation/Root/btn_ok", "Confirmation/Root/btn_yes", "Disaster/btn_ok", "Reinvest/Panel/btn_release",
			"FundCard/btn_ok", "Invest/btn_build", "Invest/btn_close", "PlayerAction/Panel/btn_left", "PlayerAction/Panel/btn_middle",
			"/btn_skip", "btn_roll_dice" };
		for (int i = 0; i < steps; i++)
		{
			string shown = Run("show");
			if (Application.loadedLevelName != "Demo") break;
			string title = Label(shown, "UI Root ingame/Confirmation/Root/lbl_title");
			if (title != null && (popups.Count == 0 || !popups[popups.Count - 1].StartsWith(title + ": ")))
				popups.Add(title + ": " + Label(shown, "UI Root ingame/Confirmation/Root/lbl_message"));
			if (done(shown)) return shown;
			cashBefore = Board.players.First(p => !p.isAI).wallet.cash;
			string path = FirstButton(shown, order);
			if (path != null) Run("click " + path);
			else if (Button(shown, Hud + "UI_Player/btn_invest") != null && Board.currentPlayer.wallet.cash > rich)
				Run("click " + Hud + "UI_Player/btn_invest");
			else if (Button(shown, Hud + "btn_end_turn") != null) Run("click " + Hud + "btn_end_turn");
			else Run("wait 1");
		}
		throw new Exception("not reached; popups:\n" + string.Join("\n", popups) + "\n" + Run("show"));
	}

	[Fact]
	public void FundCardAndRoundAwardPaidAndShown()
	{
		Player me = StartGame(3, 1);
		FundDataManager funds = FundDataManager.instance;

		// The round award: when round 3 begins, Carbon Keeper pays the player with the most carbon stock.
		Dictionary<Player, int> cash = null;
		Dictionary<Player, float> carbon = null;
		PlayUntil(s =>
		{
			if (Board.isGovernmentTurn)
			{
				cash = Board.players.Where(p => p.isJoinGame).ToDictionary(p => p, p => p.wallet.cash);
				carbon = Board.players.Where(p => p.isJoinGame).ToDictionary(p => p, p => p.landscapeInfluenceData.carbonStock);
			}
			return Board.gameTurn == 3;
		});
		FundTurnData keeper = funds.fundTurns[0];
		Assert.Equal("Carbon Keeper", keeper.title);
		Assert.True(funds.isFundTurnTakens[0]);
		Player winner = funds.fundTurnTakers[0];
		Assert.Equal(carbon.Values.Max(), carbon[winner]);
		Assert.Equal(cash[winner] + keeper.rewardCash, winner.wallet.cash);
		Assert.All(cash.Keys.Where(p => p != winner), p => Assert.Equal(cash[p], p.wallet.cash));
		string news = (winner == me ? "You" : winner.playerName) + " won Carbon Keeper: þ" + keeper.rewardCash + ".";
		Assert.Contains(me.newsFeed.records, r => r.message == news);

		// A fund card: the player's purchase meets a fund's rule; the card pays at once and says so.
		string shown = PlayUntil(s => s.Contains("UI Root ingame/Confirmation/Root/lbl_title \"Award\""), 25);
		string message = Label(shown, "UI Root ingame/Confirmation/Root/lbl_message");
		FundData fund = funds.funds.Single(f => message == me.playerName + " won " + f.title + ": þ" + f.rewardCash + ".");
		Assert.Contains("UI Root ingame/FundCard/btn_ok [button]", shown);
		Assert.Same(me, funds.takers[funds.funds.IndexOf(fund)]);
		bool any = fund.investReq.Contains(AssetData.AssetType.COUNT);
		int owned = me.ownedPatch.Count(p => any || fund.investReq.Contains(p.asset.type));
		Assert.True(owned >= (fund.isCollectiveNum ? fund.investReqCollectiveNum : fund.investReqNum[0]));
		Assert.Same(me, Board.landscape.patches[me.currentPatch].owner);
		int price = Board.moduleBuy.availableAssetResult[Board.moduleBuy.activeIdx].finalCost;
		Assert.Equal(cashBefore - price + fund.rewardCash, me.wallet.cash);
		Run("click UI Root ingame/Confirmation/Root/btn_ok", "click UI Root ingame/FundCard/btn_ok");
		PlayUntil(s => Button(s, Hud + "btn_end_turn") != null);

		// The award list: both awards claimed, with their takers.
		Run("click " + Hud + "UI_Player/btn_awards", "wait 0.1");
		foreach (var award in new[] { Tuple.Create(fund.title, me), Tuple.Create(keeper.title, winner) })
		{
			shown = Run("show");
			// The n-th item's label reads ".../award(Clone)/Label#n": its button is ".../award(Clone)#n".
			string item = shown.Split('\n').Single(l => l.StartsWith("UI Root ingame/Awards/") && l.EndsWith("\"" + award.Item1 + "\""));
			string n = item.Substring(0, item.IndexOf(" \"")).Split("/Label")[1];
			shown = Run("click UI Root ingame/Awards/Scroll/Grid/award(Clone)" + n, "show");
			Assert.Contains("UI Root ingame/Awards/lbl_title \"" + award.Item1 + "\"", shown);
			Assert.Contains("UI Root ingame/Awards/lbl_taker \"" + award.Item2.playerName + "\"", shown);
			Assert.Contains("UI Root ingame/Awards/lbl_claimed \"Claimed\"", shown);
			Assert.Equal("ico_award_claimed", Board.moduleAward.items.Single(i => i.label.text == award.Item1).icoTrophy.spriteName);
		}

		// A tie: in the government's turn before round 7 the computer hands patches to the player (as an auction does) until
		// the player, first in seat order, owns more, and their landscape values are made equal. The tie-break gives Food
		// Provider to the player, who owns more.
		Player ai = Board.players.Single(p => p.isJoinGame && p.isAI);
		Assert.True(Array.IndexOf(Board.players, me) < Array.IndexOf(Board.players, ai));
		PlayUntil(s =>
		{
			if (Board.isGovernmentTurn && Board.gameTurn == 6)
			{
				while (me.ownedPatch.Count <= ai.ownedPatch.Count) ai.TransferOwnedPatch(me, ai.ownedPatch[0]);
				ai.landscapeInfluenceData.SetData(me.landscapeInfluenceData);
			}
			return Board.gameTurn == 7;
		});
		Assert.Equal("Food Provider", funds.fundTurns[2].title);
		Assert.Same(me, funds.fundTurnTakers[2]);
	}

	[Fact]
	public void DisasterPenaltyPopupAndSpreading()
	{
		Player me = StartGame(9, 3);

		// Once the spreading has marked patches, the player lands on a disaster: its popup and penalty, paid at once.
		Landscape land = Board.landscape;
		float[] fell = null; // carbon, biodiversity and food in percent of the start when the first patches were marked
		string shown = PlayUntil(s =>
		{
			if (fell == null && land.disasterPatches.Count > 0)
				fell = new[] { 100f * land.data.carbonStock / land.initialData.carbonStock, 100f * land.data.biodifersity / land.initialData.biodifersity,
					100f * land.data.foodSecurity / land.initialData.foodSecurity };
			return s.Contains("UI Root ingame/Disaster/lbl_title") && Board.currentPlayer == me && fell != null;
		});
		DisasterModule disaster = Board.moduleDisaster;
		Patch patch = Board.landscape.patches[me.currentPatch];
		Assert.Same(patch, disaster.patch);
		string type = disaster.type.ToString().ToLower();
		Assert.Contains("UI Root ingame/Disaster/lbl_title \"" + Localization.Get("disaster." + type + ".title") + "\"", shown);
		Assert.Contains("UI Root ingame/Disaster/lbl_desc \"" + Localization.Get("disaster." + type + ".desc") + "\"", shown);
		Assert.Equal(type, disaster.popUpDisaster.spriteImage.mainTexture.name);
		int penalty = disaster.penalty, least = DisasterDataManager.instance.disasterMinimumPenalty[(int)disaster.type];
		Assert.True(me.ownedPatch.Count < 4 ? penalty == least : penalty >= least); // a surcharge from four patches on
		Assert.Contains("UI Root ingame/Disaster/lbl_penalty \"Penalty þ " + penalty + "\"", shown);
		Assert.Equal(cashBefore - penalty, me.wallet.cash);
		Assert.Contains(me.newsFeed.records, r => r.message == "You paid þ" + penalty + " for a disaster.");
		Assert.Contains(patch.disasterSirenes, s => s.activeSelf);

		// Spreading: the landscape fell below a bound, so empty land patches were marked as disasters and show it.
		Assert.True(patch.isDisasterOverride);
		Assert.Equal(land.currentDisasterLevel, land.disasterPatches.Count);
		Landscape.LandscapeData bound = DisasterDataManager.instance.disasterBoundData[0];
		Assert.True(fell[0] < bound.carbonStock || fell[1] < bound.biodifersity || fell[2] < bound.foodSecurity);
		Assert.All(land.disasterPatches, p => Assert.True(p.isDisasterOverride && p.owner == null));
		Assert.All(land.disasterPatches.Where(p => p != patch), p => Assert.True(p.disasterMarks[0].activeSelf));

		// OK closes the popup; the turn goes on.
		shown = Run("click UI Root ingame/Disaster/btn_ok", "show");
		Assert.DoesNotContain("UI Root ingame/Disaster/", shown);
		WaitFor(Hud + "btn_end_turn [button]", 60);

		// No free land left: every patch cools down and the landscape falls below every bound, so the level rises beyond
		// what can be marked. The spreading marks nothing more and returns (a search that never ends fails after 10 s).
		int marked = land.disasterPatches.Count;
		foreach (Patch p in land.patches) p.isCooldown = true;
		foreach (Landscape.LandscapeData b in DisasterDataManager.instance.disasterBoundData) b.SetData(1000, 1000, 1000, 0, 0);
		Assert.True(System.Threading.Tasks.Task.Run(land.RecalculateLandscapeData).Wait(10000), "the spreading never returned");
		Assert.Equal(marked, land.disasterPatches.Count);
		Assert.Equal(land.currentDisasterLevel, land.disasterPatches.Count);
	}

	[Fact]
	public void MarketAndPolicyChangesShowEachRound()
	{
		Player me = StartGame(1, 1);
		List<GovernmentPolicy> policies = PolicyManager.Instance.activePolicies;

		// The government's new policy is announced as the next round begins; the panel of active policies counts its turns down.
		string shown = PlayUntil(s => s.Contains("UI Root ingame/Confirmation/Root/lbl_title \"New Policy\""));
		GovernmentPolicy policy = policies[0];
		string item = Hud + "ActivePolicy/List/item 1/";
		Assert.Contains(AssetData.GetAssetTypeName(policy.assetType), Label(shown, "UI Root ingame/Confirmation/Root/lbl_message"));
		Assert.Contains(item + "lbl_asset \"" + AssetData.GetAssetTypeName(policy.assetType) + "\"", shown);
		int turn = Board.gameTurn, left = policy.turnDuration;
		Assert.Contains(item + "lbl_turn \"" + left + " Turns\"", shown);
		shown = PlayUntil(s => Board.gameTurn > turn && Board.boardState == BoardManager.BoardState.PLAYER_INGAME);
		Assert.Same(policy, policies[0]);
		Assert.Equal(left - 1, policy.turnDuration);
		Assert.Contains(item + "lbl_turn \"" + (left - 1) + " Turn" + (left > 2 ? "s" : "") + "\"", shown);

		// A market change announced at a round's start shows in the price of the investments offered to the player.
		shown = PlayUntil(s => Board.currentPlayer == me && s.Contains("UI Root invest/Invest/btn_build")
			&& Board.moduleBuy.availableAssets.Any(a => a.marketDataReference.isActivated));
		BuyModule buy = Board.moduleBuy;
		int k = Array.FindIndex(buy.availableAssets, a => a.marketDataReference.isActivated);
		AssetData asset = buy.availableAssets[k];
		MarketData market = asset.marketDataReference;
		Assert.Empty(PolicyManager.Instance.GetPolicyByAsset(asset.type));
		bool cost = market.costStatus != 0;
		int sign = cost ? market.costStatus : market.investStatus, from = cost ? asset.cost : asset.investation;
		MarketData.MarketCondition change = cost ? (sign > 0 ? market.costInc : market.costDec) : (sign > 0 ? market.investInc : market.investDec);
		int amount = Math.Max(1, (int)(change.valueActive * from / 100f));
		Assert.Contains(popups, p => p.StartsWith("Market News: ") && p.Contains(AssetData.GetAssetTypeName(asset.type)) && p.Contains(" " + amount));
		string element = "UI Root invest/Invest/List/Grid/patch element " + k + "/";
		Assert.Equal(0, buy.availableAssetResult[k].payOnInvestCost);
		Assert.Contains(element + (cost ? "lbl_cost \"" : "lbl_return \"") + (from + sign * amount) + (sign > 0 ? "Ý" : "Ü") + "\"", shown);

		// A change set off by the landscape (on a random-enabled condition) lasts while the condition holds and ends when
		// it stops; a condition on the landscape's change keeps its percentage when it is checked.
		float carbon = Board.landscape.data.carbonStock;
		MarketData held = new MarketData();
		held.costInc.isOnLandscape = true;
		held.costInc.isLandscapeAffected = new[] { true, false, false };
		held.costInc.isLandscapeIncValue[0] = true;
		held.costInc.landscapeCondition.SetData(carbon - 1, 0, 0, 0, 0);
		held.Calculate();
		Assert.Equal(1, held.costStatus);
		held.costInc.landscapeCondition.SetData(carbon + 1, 0, 0, 0, 0);
		held.Calculate();
		Assert.Equal(0, held.costStatus);
		held.costInc.isDelta = true;
		held.costInc.landscapeCondition.SetData(5, 0, 0, 0, 0);
		held.Calculate();
		Assert.Equal(5, held.costInc.landscapeCondition.carbonStock);
	}
}
