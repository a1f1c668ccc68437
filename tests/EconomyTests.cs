// The economy jobs: investment returns and reinvest, rent and the water company's share,
// negative cash: loan, sale by auction, bankruptcy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests : HostTest
{
	// From the program's start to the first turn: 40 turns, no tutorial; seats as NewGame's.
	void StartGame(bool multi, params bool[] seats)
	{
		NewGame(multi, 40, false, false, seats);
		PlayUntil(s => Button(s, "Placement/btn_roll") != null, 120);
		Run("click UI Root ingame/Placement/btn_roll");
		PlayUntil(s => Button(s, "PlacementOrder/btn_ok") != null, 20);
		Run("click UI Root ingame/PlacementOrder/btn_ok");
	}

	// Plays on as the players would (close messages, reinvest if he can, raise in auctions, roll, end the turn;
	// never buy) until the condition holds, waiting a frame (or half a second) when nothing waits for a tap;
	// returns the screen then.
	string PlayUntil(Func<string, bool> done, int steps, bool frames = false)
	{
		string[] taps = { "Confirmation/Root/btn_ok", "Disaster/btn_ok", "FundCard/btn_ok", "Reinvest/Panel/btn_reinvest", "Reinvest/Panel/btn_release",
			"UI Root auction/Player", "btn_roll_dice", Hud + "btn_end_turn" };
		return StepUntil(done, steps, s => Click(FirstButton(s, taps)), frames ? "wait 0.03" : "wait 0.5");
	}

	// On a patch for sale: the first listed asset that fits and is affordable is built; false when none.
	bool Buy(string shown, Func<AssetData, bool> fits)
	{
		if (Button(shown, Hud + "UI_Player/btn_invest") == null) return false;
		Run("click " + Hud + "UI_Player/btn_invest");
		BuyModule buy = Board.moduleBuy;
		int i = Array.FindIndex(buy.availableAssets, a => fits(a) && Board.currentPlayer.wallet.cash >= a.cost + 5);
		if (i >= 0) Run("click UI Root invest/Invest/List/Grid/patch element " + i, "click UI Root invest/Invest/btn_build", "wait 2");
		else Run("click UI Root invest/Invest/btn_close");
		return i >= 0;
	}

	[Fact]
	public void ReturnPaidThenReinvestThenRelease()
	{
		UnityEngine.Random.seed = 1;
		StartGame(false, false);
		Player me = Board.players.First(p => !p.isAI);

		// The player builds an investment that pays out after a number of tiles passed and then asks at once.
		Patch patch = null;
		PlayUntil(s =>
		{
			if (Board.currentPlayer == me && Buy(s, a => !a.isRent && !a.isPayOnInvest && a.reinvestCount <= 1))
				patch = Board.landscape.patches[me.currentPatch];
			return patch != null;
		}, 2000);

		// Its run ends while the player moves: the return is paid, then the reinvest panel asks.
		int cash = me.wallet.cash;
		string shown = PlayUntil(s =>
		{
			if (s.Contains("Reinvest/Panel/btn_reinvest")) return true;
			cash = me.wallet.cash;
			return false;
		}, 5000, true);
		int ret = AssetOnPolicy.Calculate(patch.asset).finalInvestation;
		Assert.Equal(cash + ret, me.wallet.cash);
		int cost = AssetData.CalculateReinvestCost(AssetOnPolicy.Calculate(patch.asset).finalCost);
		Assert.Contains("Reinvest/Panel/lbl_desc \"Reinvest " + patch.asset.name + " for þ" + cost + "?\"", shown);
		Assert.Equal(0, patch.asset.reinvestCount);

		// Reinvest: paid for, the patch stays the player's with a fresh reinvest count.
		cash = me.wallet.cash;
		Run("wait 0.1", "click UI Root ingame/Reinvest/Panel/btn_reinvest");
		PlayUntil(s => !Board.moduleInvest.busy, 200, true);
		Assert.Equal(cash - cost, me.wallet.cash);
		Assert.Same(me, patch.owner);
		Assert.Equal(Board.moduleInvest.assetDataOri.reinvestCount, patch.asset.reinvestCount);
		Assert.DoesNotContain("Reinvest/Panel", Run("show"));

		// The next run's end asks again; release gives the patch up and it cools down.
		PlayUntil(s => s.Contains("Reinvest/Panel/btn_release"), 5000);
		Run("click UI Root ingame/Reinvest/Panel/btn_release");
		PlayUntil(s => patch.owner == null, 200, true);
		Assert.DoesNotContain(patch, me.ownedPatch);
		Assert.True(patch.isCooldown);
		Assert.Equal(Patch.PatchState.COOLINGDOWN, patch.state);
		PlayUntil(s => patch.state == Patch.PatchState.EMPTY, 2000);
		Assert.Equal(AssetData.AssetType.EMPTY, patch.asset.type);
	}

	// While the player may build: the token goes to the given patch (as a warp moves it) and the build list is
	// the one landing there gives; the player builds the first listed asset that fits.
	void BuyOn(Patch patch, Func<AssetData, bool> fits)
	{
		Player me = Board.currentPlayer;
		me.WarpTo(patch.index);
		Board.moduleBuy.init(patch, me);
		Assert.True(Buy(Run("show"), fits));
		Assert.Same(me, patch.owner);
	}

	// Plays frame by frame until the watched player's cash changes in a frame that the cause ends; returns each
	// player's change in that frame.
	int[] PlayUntilCashMoves(Player watched, Func<bool> cause)
	{
		int[] before = null, now = null;
		PlayUntil(s =>
		{
			before = now;
			now = Board.players.Select(p => p.wallet.cash).ToArray();
			return before != null && now[watched.playerIndex] != before[watched.playerIndex] && cause();
		}, 5000, true);
		return now.Select((c, i) => c - before[i]).ToArray();
	}

	[Fact]
	public void RentAndWaterShareMoveBetweenWallets()
	{
		UnityEngine.Random.seed = 1;
		StartGame(false, false);
		Player me = Board.players.First(p => !p.isAI), ai = Board.players.First(p => p.isAI && p.isJoinGame);
		Patch[] patches = Board.landscape.patches;
		Func<Patch, bool> free = p => p.owner == null && p.asset.type == AssetData.AssetType.EMPTY && !p.isCooldown && !p.isDisasterOverride && p.type != Patch.PatchType.DISASTER;

		// At his first chance to build, his token is put on the water company and he builds it.
		Patch water = patches.First(p => p.type == Patch.PatchType.WATER_COMPANY && free(p));
		PlayUntil(s => Board.currentPlayer == me && Button(s, Hud + "UI_Player/btn_invest") != null, 2000);
		BuyOn(water, a => a.isPayOnInvest);
		int share = AssetOnPolicy.Calculate(water.asset).finalInvestation;
		Run("click " + Hud + "btn_end_turn");

		// When the computer builds, it pays the water company's owner his share.
		string paid = "You paid " + me.playerName + " þ" + share + " for water.";
		int[] moved = PlayUntilCashMoves(me, () => ai.newsFeed.records.Any(r => r.message == paid));
		Assert.Equal(share, moved[me.playerIndex]);
		PlayUntil(s => s.Contains("Confirmation/Root/lbl_message \"" + ai.playerName + " paid " + me.playerName + " þ" + share + " for water.\""), 100);

		// At his next chance, on a patch the computer will pass (its roll is 3 at least), he builds a rent asset.
		PlayUntil(s => Board.currentPlayer == me && Button(s, Hud + "UI_Player/btn_invest") != null, 2000);
		Patch rent = Enumerable.Range(1, 3).Select(d => patches[(ai.currentPatch + d) % 100])
			.First(p => free(p) && AssetDataManager.instance.assetDatas.Any(a => a.patchType == p.type && a.isRent));
		BuyOn(rent, a => a.isRent);
		int value = AssetOnPolicy.Calculate(rent.asset).finalInvestation;
		Run("click " + Hud + "btn_end_turn");

		// Passing it, the computer pays the rent from its wallet into his.
		moved = PlayUntilCashMoves(me, () => ai.currentPatch == rent.index);
		Assert.Equal(value, moved[me.playerIndex]);
		Assert.Equal(-value, moved[ai.playerIndex]);
		PlayUntil(s => s.Contains("Confirmation/Root/lbl_message \"" + ai.playerName + " paid " + me.playerName + " þ" + value + " for " + rent.asset.name + ".\""), 100);
	}

	const string Action = "UI Root ingame/PlayerAction/Panel/";

	// At the start of the player's turn his cash is made negative (paid to the bank, as a penalty is); he rolls
	// and, landing, is asked how to cover it (if returns on the way did not cover it; else on a later turn).
	string GoNegative(Player me, int debt)
	{
		for (int turn = 0; turn < 5; turn++)
		{
			PlayUntil(s => Board.currentPlayer == me && Button(s, "btn_roll_dice") != null, 3000);
			me.wallet.PayToBank(me.wallet.cash + debt);
			string shown = PlayUntil(s => s.Contains(Action + "lbl_message \"Your cash is dropped below 0!") || Board.currentPlayer != me, 500);
			if (Board.currentPlayer == me) return shown;
		}
		throw new Exception("cash never below zero at landing");
	}

	[Fact]
	public void NegativeCashLoanThenBankruptcyEndsTheSeat()
	{
		UnityEngine.Random.seed = 1;
		StartGame(false, false, false);
		Player me = Board.players.First(p => !p.isAI);

		// He builds at his first chance; later his cash is below zero: loan, sale or bankruptcy.
		Patch patch = null;
		PlayUntil(s =>
		{
			if (Board.currentPlayer == me && Buy(s, a => true)) patch = Board.landscape.patches[me.currentPatch];
			return patch != null;
		}, 2000);
		string shown = GoNegative(me, 30);
		int debt = -me.wallet.cash;
		Assert.Contains(Action + "btn_left/Label \"Loan\"", shown);
		Assert.Contains(Action + "btn_right/Label \"Sell Asset\"", shown);
		Assert.Contains(Action + "btn_middle/Label \"Declare Bancrupt\"", shown);
		Assert.Equal(me.ownedPatch.Count > 0, Button(shown, Action + "btn_right") != null);

		// The loan: the cash short, or a round 50 or 100 on top; the debt grows by a tenth.
		shown = Run("click " + Action + "btn_left", "show");
		int round = debt < 50 ? 50 : debt < 100 ? 100 : debt;
		Assert.Contains(Action + "lbl_message \"Choose your loan option\"", shown);
		Assert.Contains(Action + "btn_left/Label \"" + round + "Þ\"", shown);
		Assert.Contains(Action + "btn_right/Label \"" + debt + "Þ\"", shown);
		Run("click " + Action + "btn_left", "wait 1");
		Assert.Equal(round - debt, me.wallet.cash);
		Assert.Equal((int)(round * 1.1f), me.wallet.loanTaken);
		Assert.Equal(BoardManager.BoardState.PLAYER_LANDING, Board.boardState); // the turn goes on

		// Below zero again: he declares bankruptcy and confirms; his seat is out of the game, which goes on.
		GoNegative(me, 40);
		Patch[] owned = me.ownedPatch.ToArray();
		shown = Run("click " + Action + "btn_middle", "wait 0.1", "show");
		Assert.Contains("Confirmation/Root/lbl_message \"Are you sure you want to declare your bankruptcy?\"", shown);
		Run("click UI Root ingame/Confirmation/Root/btn_yes", "wait 1");
		Assert.True(me.isBankrupt);
		Assert.False(Board.forcedEndGame);
		Assert.Empty(me.ownedPatch);
		Assert.All(owned, p => Assert.Null(p.owner));
		GUIPlayerStatus status = Board.guiPlayerStatusAll.First(g => g.player == me);
		Assert.True(status.photoGray.gameObject.activeSelf);
		Assert.False(status.photo.gameObject.activeSelf);
		PlayUntil(s => Board.currentPlayer != me, 100);
		List<Player> played = new List<Player>();
		int turn = Board.gameTurn;
		PlayUntil(s =>
		{
			if (!Board.isGovernmentTurn && !played.Contains(Board.currentPlayer)) played.Add(Board.currentPlayer);
			return Board.gameTurn > turn + 1;
		}, 3000);
		Assert.Equal(2, played.Count);
		Assert.DoesNotContain(me, played);
	}

	[Fact]
	public void SellAtAuctionOnePlayerSkipsOneRaisesComputerSkips()
	{
		UnityEngine.Random.seed = 1;
		StartGame(true, true, true, false);
		Player[] humans = Board.players.Where(p => p.isJoinGame && !p.isAI).ToArray();
		Player seller = humans[0], skipper = humans[1], raiser = humans[2], ai = Board.players.First(p => p.isAI && p.isJoinGame);
		// He builds two assets that can be reinvested more than once (so they are not released on the way).
		PlayUntil(s => { if (Board.currentPlayer == seller) Buy(s, x => x.reinvestCount > 1); return seller.ownedPatch.Count > 1; }, 5000);
		// His assets panel: the second patch selected, the details show that patch.
		string shown = Run("click " + Hud + "UI_Player/btn_assets", "wait 0.5", "click UI Root asset/List/Grid/patch element 1", "show");
		Assert.Equal("" + seller.ownedPatch[1].index, Label(shown, "UI Root asset/lbl_patch"));
		Assert.Equal(seller.ownedPatch[1].asset.name, Label(shown, "UI Root asset/lbl_name"));
		Run("click UI Root asset/btn_close");

		// Below zero, he offers all his patches but the last; the sale at their mortgage value would just cover the debt.
		Patch[] sold = seller.ownedPatch.Take(seller.ownedPatch.Count - 1).ToArray();
		int mortgages = sold.Sum(p => p.asset.mortage);
		shown = GoNegative(seller, mortgages);
		int cash = seller.wallet.cash;
		shown = Run("click " + Action + "btn_right", "wait 0.1", "show"); // the first one comes selected
		for (int i = 0; i < sold.Length; i++)
			if (shown.Contains("UI Root sell/List/Grid/patch element " + i + "/selected [ ]")) Run("click UI Root sell/List/Grid/patch element " + i);
		shown = Run("wait 0.1", "show");
		Assert.Contains("UI Root sell/lbl_sell_value \"" + mortgages + "\"", shown);
		Assert.Contains("UI Root sell/lbl_balance \"" + (cash + mortgages) + "\"", shown);

		// The auction starts at that value; the other players bid, the computer skips at once.
		shown = Run("click UI Root sell/btn_auction", "show");
		Func<Player, string> seat = p => "UI Root auction/Player" + (p.playerIndex + 1) + "/";
		Assert.DoesNotContain("UI Root sell/", shown);
		Assert.Contains("UI Root auction/lbl_price \"" + mortgages + "\"", shown);
		Assert.All(new[] { skipper, raiser }, p => Assert.Contains(seat(p) + "btn_raise [button]", shown));
		Assert.DoesNotContain(seat(seller) + "btn_", shown);
		Assert.DoesNotContain(seat(ai) + "btn_", shown);
		Assert.Contains(seat(ai) + "baloon/lbl_info \"Skip\"", shown);

		// One raises by a tenth: the computer skips again, yet the auction waits for the other, who then skips;
		// the raiser gets the patches and pays the seller.
		int price = mortgages + Math.Max(mortgages / 10, 1), raiserCash = raiser.wallet.cash, skipperCash = skipper.wallet.cash;
		shown = Run("click " + seat(raiser) + "btn_raise", "wait 1.5", "show");
		Assert.Contains("UI Root auction/lbl_price \"" + price + "\"", shown);
		Assert.Contains("UI Root auction/lbl_last_raiser \"" + raiser.playerName + "\"", shown);
		Assert.Contains(seat(skipper) + "btn_raise [button]", shown);
		Run("click " + seat(skipper) + "btn_skip");
		shown = PlayUntil(s => s.Contains("Confirmation/Root/lbl_title \"Auction Closed\""), 20);
		Assert.Contains("Confirmation/Root/lbl_message \"Sold to " + raiser.playerName + " for þ" + price + ".\"", shown);
		Assert.Equal(cash + price, seller.wallet.cash);
		Assert.Equal(raiserCash - price, raiser.wallet.cash);
		Assert.Equal(skipperCash, skipper.wallet.cash);
		Assert.Single(seller.ownedPatch); // only the auctioned ones change hands
		Assert.All(sold, p => Assert.Same(raiser, p.owner));
		Assert.All(sold, p => Assert.Contains(p, raiser.ownedPatch));

		// The seller's turn goes on; the assets panel lists the patches on the raiser's tab.
		shown = Run("click UI Root ingame/Confirmation/Root/btn_ok", "wait 0.5", "click " + Hud + "UI_Player/btn_assets", "wait 0.5",
			"click UI Root asset/tab_player" + (raiser.playerIndex + 1), "show");
		Assert.Equal(BoardManager.BoardState.PLAYER_LANDING, Board.boardState);
		foreach (Patch p in sold) Assert.Matches("UI Root asset/List/Grid/patch element \\d+/lbl_patch \"" + (p.index + 1) + "\"", shown); // numbered from 1
	}

	[Fact]
	public void AuctionBidderShortOfGoldCountsOnce()
	{
		UnityEngine.Random.seed = 1;
		StartGame(true, true, true, true);
		Player seller = Board.players[0], first = Board.players[1], second = Board.players[2], poor = Board.players[3];
		// Four players; the first builds an asset that is not released on the way.
		PlayUntil(s => { if (Board.currentPlayer == seller) Buy(s, x => x.reinvestCount > 1); return seller.ownedPatch.Count > 0; }, 5000);

		// Below zero, he auctions his patch; one bidder has just the price after one raise.
		int mortgage = seller.ownedPatch[0].asset.mortage;
		GoNegative(seller, mortgage);
		poor.wallet.PayToBank(poor.wallet.cash - (int)(mortgage + Mathf.Max(mortgage / 10f, 1)));
		Func<Player, string> seat = p => "UI Root auction/Player" + (p.playerIndex + 1) + "/";
		Run("click " + Action + "btn_right", "wait 0.1", "click UI Root sell/List/Grid/patch element 0", "click UI Root sell/btn_auction");

		// Two others raise in turn: after the first he is short of gold, which counts once, so the first may still raise.
		string shown = Run("click " + seat(first) + "btn_raise", "wait 1.5", "click " + seat(second) + "btn_raise", "wait 1.5", "show");
		Assert.Contains("UI Root auction/lbl_last_raiser \"" + second.playerName + "\"", shown);
		Assert.Contains(seat(first) + "btn_raise [button]", shown);
	}

	[Fact]
	public void ComputerBelowZeroLoansSellsThenGoesBankruptAndTheGameEnds()
	{
		UnityEngine.Random.seed = 1;
		StartGame(false, false);
		Player me = Board.players.First(p => !p.isAI), ai = Board.players.First(p => p.isAI && p.isJoinGame);
		PlayUntil(s => ai.ownedPatch.Count > 0, 3000);

		// From now on the computer starts each turn losing all its cash and 120 more. Below zero it loans the
		// shortfall (the debt counts a tenth more); with 100 owed it auctions its patches (the player raises and
		// gets them), then, with nothing left, it goes bankrupt and, one player left, the game ends.
		int loan = 0;
		Patch[] auctioned = null;
		PlayUntil(s =>
		{
			if (Board.currentPlayer == ai && Board.boardState == BoardManager.BoardState.PLAYER_INGAME && ai.wallet.cash >= 0 && !ai.isBankrupt)
				ai.wallet.PayToBank(ai.wallet.cash + 120);
			if (loan == 0 && ai.wallet.loanTaken > 0) loan = ai.wallet.loanTaken;
			if (auctioned == null && s.Contains("UI Root auction/lbl_price")) auctioned = ai.ownedPatch.ToArray();
			return ai.isBankrupt;
		}, 5000);
		Assert.Equal(132, loan);
		Assert.NotEmpty(auctioned);
		Assert.All(auctioned, p => Assert.Same(me, p.owner));
		Assert.Empty(ai.ownedPatch);
		Assert.True(Board.forcedEndGame);
		PlayUntil(s => Application.loadedLevelName == "Result Screen", 100);
	}

	[Fact]
	public void ComputerBelowZeroAuctionsOnlyWhatCoversTheDebt()
	{
		UnityEngine.Random.seed = 1;
		StartGame(false, false);
		Player ai = Board.players.First(p => p.isAI && p.isJoinGame);

		// Owning two patches or more, the computer starts its turns below zero: first by 120, which it loans; then by
		// less than its first patch's mortgage, which that patch alone covers, so only that one is auctioned.
		Patch[] owned = null;
		PlayUntil(s =>
		{
			if (Board.currentPlayer == ai && Board.boardState == BoardManager.BoardState.PLAYER_INGAME && ai.wallet.cash >= 0 && ai.ownedPatch.Count > 1)
				ai.wallet.PayToBank(ai.wallet.cash + (ai.wallet.loanTaken < 100 ? 120 : ai.ownedPatch[0].asset.mortage - 1));
			if (s.Contains("UI Root auction/lbl_price")) owned = ai.ownedPatch.ToArray();
			return owned != null;
		}, 5000);
		Assert.True(owned.Length > 1); // more than the one auctioned
		Assert.Equal(new[] { owned[0] }, Board.moduleSellInvestment.guiAuction.uiPatchList.patches);
	}
}
