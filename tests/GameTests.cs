// The game scene's jobs: a single-player game to the end, a human turn, the pause menu,
// views and panels, pass-and-play and the tutorial.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
	// From the program's start to the first turn: 15 turns, the tutorial on or off, seats as NewGame's, then the roll
	// for start positions.
	void StartGame(bool multi, bool tutorial, params bool[] seats)
	{
		NewGame(multi, 15, tutorial, false, seats);
		RollForStart(10);
	}

	// What the player does when the game waits for a tap: close hints and messages, roll, skip an auction, take a
	// loan, leave a run-out investment, then buy (when asked and rich enough) or pass. False when nothing waits.
	bool Tap(string shown, bool buy)
	{
		string[] order = { "(Clone)/btn_next", "Confirmation/Root/btn_ok", "Confirmation/Root/btn_yes", "Disaster/btn_ok", "Reinvest/Panel/btn_release",
			"FundCard/btn_ok", "PlayerAction/Panel/btn_left", "PlayerAction/Panel/btn_middle", "/btn_skip", "btn_roll_dice" };
		if (Click(FirstButton(shown, order))) return true;
		if (buy && Button(shown, Hud + "UI_Player/btn_invest") != null && Board.currentPlayer.wallet.cash > 60)
		{
			Run("click " + Hud + "UI_Player/btn_invest", "click UI Root invest/Invest/btn_build");
			return true;
		}
		if (Button(shown, Hud + "btn_end_turn") == null) return false;
		Run("click " + Hud + "btn_end_turn");
		return true;
	}

	// Plays on (tapping what waits, else waiting a second) until the condition holds; returns the screen then.
	string PlayUntil(Func<string, bool> done, int steps, bool buy = false)
	{
		return StepUntil(done, steps, s => Tap(s, buy), "wait 1");
	}

	[Fact]
	public void SinglePlayerGameToTheEndThenResults()
	{
		StartGame(false, false, false, false);
		GameManager gm = GameManager.instance;
		Assert.True(gm.isSinglePlayer);
		Assert.Equal(15, gm.gameTurn);
		Assert.True(Board.government.isAI);
		Assert.Equal(new[] { false, true, true }, Board.players.Take(3).Select(p => p.isAI).OrderBy(a => a));

		bool lastTurn = false, hint = false;
		int govTurns = 0;
		HashSet<int> govRounds = new HashSet<int>();
		PlayUntil(shown =>
		{
			if (Application.loadedLevelName != "Demo") return true;
			lastTurn |= shown.Contains(Hud + "lbl_turn \"Last Turn\"");
			hint |= shown.Contains("tutor_");
			if (Board.isGovernmentTurn && Board.boardState == BoardManager.BoardState.PLAYER_INGAME) govTurns++;
			if (Board.isGovernmentTurn) govRounds.Add(Board.gameTurn);
			return false;
		}, 6000, true);
		Assert.True(lastTurn);
		Assert.False(hint);
		Assert.True(govTurns > 0);
		Assert.Contains(gm.gameTurn, govRounds); // the government's turn after the last seat of the final round is played too

		// Results: a row per player with its score, the winner, and the government's goal grades.
		Assert.Equal("Result Screen", Application.loadedLevelName);
		string result = Run("show");
		int best = ResultManager.totalScores.Take(3).Max();
		string winner = ResultManager.names[Array.IndexOf(ResultManager.totalScores, best)];
		Assert.Contains("UI Root result/lbl_winner \"" + winner + " WIN!\"", result);
		for (int i = 0; i < 3; i++)
		{
			Assert.Contains("UI Root result/Player" + (i + 1) + "/lbl_name \"" + ResultManager.names[i] + "\"", result);
			Assert.Contains("UI Root result/Player" + (i + 1) + "/lbl_total \"" + ResultManager.totalScores[i] + "\"", result);
			Assert.Equal(ResultManager.cashes[i] + ResultManager.assets[i] - ResultManager.loans[i] + ResultManager.carbons[i]
				+ ResultManager.biodiffs[i] + ResultManager.foods[i], ResultManager.totalScores[i]);
		}
		Assert.Contains("UI Root result/Player4/lbl_name \"\"", result);
		Assert.Contains("UI Root result/Government/carbon/lbl_value \"" + ResultManager.govGoalValues[2] + "/" + ResultManager.govGoalTargets[2] + "\"", result);
		Assert.Matches("UI Root result/Government/lbl_result \"(Poor|Fair|Good) Government\"", result);
		Assert.Matches("UI Root result/Government/food/lbl_grade \"(Achieved|Fair|Not Achieved)\"", result);

		Run("click UI Root result/btn_main_menu", "wait 1");
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void HumanTurnRollTripleMoveBuyAndEndTurn()
	{
		UnityEngine.Random.seed = 1234;
		StartGame(false, false, false);
		Player me = Board.players.First(p => !p.isAI);
		string shown = PlayUntil(s => Board.currentPlayer == me && Button(s, "btn_roll_dice") != null, 200);

		// The roll: three physics dice settle; three fours are a triple, so the turn goes on after the move.
		int start = me.currentPatch;
		UnityEngine.Random.seed = 9;
		Run("click " + Button(shown, "btn_roll_dice"));
		shown = WaitFor(Hud + "btn_end_turn [button]", 60);
		DiceModule dice = Board.dice;
		Assert.Equal(new[] { 4, 4, 4 }, dice.dices.Select(d => d.value));
		Assert.Equal(12, dice.diceResult);
		Assert.Contains(Hud + "lbl_dice_total \"12\"", shown);
		Assert.True(dice.isRollAgain);
		Assert.Equal((start + 12) % 100, me.currentPatch);
		Assert.Contains(Hud + "btn_end_turn/texture_extra_turn/Label \"Extra Turn\"", shown);

		// Buy the second investment of the list here if this patch is for sale, else on a later landing.
		bool bought = TryBuy(me, shown);

		// The extra turn: the same player rolls again (a second roll never gives another), then the turn passes on.
		Run("click " + Hud + "btn_end_turn");
		shown = WaitFor("btn_roll_dice [button]", 10);
		Assert.Same(me, Board.currentPlayer);
		Run("click " + Button(shown, "btn_roll_dice"));
		shown = WaitFor(Hud + "btn_end_turn [button]", 60);
		Assert.Equal(2, dice.rollCount);
		Assert.False(dice.isRollAgain);
		Assert.Contains(Hud + "btn_end_turn/texture_pass/Label \"Pass\"", shown);
		bought = bought || TryBuy(me, shown);
		Run("click " + Hud + "btn_end_turn", "wait 3");
		Assert.NotSame(me, Board.currentPlayer);
		for (int turn = 0; !bought && turn < 5; turn++)
			bought = TryBuy(me, PlayUntil(s => Board.currentPlayer == me && Button(s, Hud + "btn_end_turn") != null, 300));
		Assert.True(bought);
	}

	// On a patch for sale: open the list, choose its second investment, build; the patch is the player's and paid for.
	bool TryBuy(Player me, string shown)
	{
		if (Button(shown, Hud + "UI_Player/btn_invest") == null) return false;
		FundDataManager funds = FundDataManager.instance; // a fund card the purchase earns pays out at once
		Func<int> awards = () => funds.funds.Where((f, i) => funds.isTakens[i] && funds.takers[i] == me).Sum(f => f.rewardCash);
		int cash = me.wallet.cash - awards();
		shown = Run("click " + Hud + "UI_Player/btn_invest", "click UI Root invest/Invest/List/Grid/patch element 1", "show");
		AssetData asset = Board.moduleBuy.availableAssets[1];
		Assert.Contains("UI Root invest/Invest/Detail/lbl_name \"" + asset.name + "\"", shown);
		Run("click UI Root invest/Invest/btn_build", "wait 3");
		Patch patch = Board.landscape.patches[me.currentPatch];
		Assert.Same(me, patch.owner);
		Assert.Equal(asset.type, patch.asset.type);
		Assert.Contains(patch, me.ownedPatch);
		Assert.Equal(cash - asset.cost + awards(), me.wallet.cash);
		return true;
	}

	[Fact]
	public void PauseMenuResumeOptionsQuit()
	{
		StartGame(false, false, false);
		PlayUntil(s => Button(s, "btn_roll_dice") != null, 300);

		string shown = Run("key Escape", "show");
		Assert.Contains("UI Root ingame/GameMenu/lbl_title \"Paused\"", shown);
		Assert.Equal(0f, Time.timeScale);
		float played = Board.gameTime;
		Run("wait 3");
		Assert.Equal(played, Board.gameTime);

		shown = Run("click UI Root ingame/GameMenu/btn_resume", "wait 1", "show");
		Assert.DoesNotContain("UI Root ingame/GameMenu", shown);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Board.gameTime > played);

		shown = Run("key Escape", "click UI Root ingame/GameMenu/btn_options", "show");
		Assert.Contains("UI Root ingame/Options/tgl_move_instant [x]", shown);
		shown = Run("click UI Root ingame/Options/tgl_move_fast", "click UI Root ingame/Options/btn_confirm", "show");
		Assert.Equal(GameManager.MOVE_SPEED.FAST, GameManager.instance.moveSpeed);
		Assert.Contains("UI Root ingame/GameMenu/btn_quit [button]", shown);

		Run("click UI Root ingame/GameMenu/btn_quit", "wait 2");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	// Quit from the pause menu while a hint holds the game (time stopped): the next game runs at normal speed and shows
	// its hints.
	[Fact]
	public void QuitWhileAHintHoldsTheGameThenTheNextGameRuns()
	{
		StartGame(false, true, false);
		WaitFor("tutor_PlyGoal(Clone)/bubble/lbl_tutor \"", 10);
		Run("key Escape", "click UI Root ingame/GameMenu/btn_quit", "wait 2");
		Assert.Equal("Main Menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_next", "wait 0.1", "click UI Root/AvatarSingle/Seat2/btn_add_computer",
			"click UI Root/AvatarSingle/btn_start");
		RollForStart(10);
		WaitFor("tutor_PlyGoal(Clone)/bubble/lbl_tutor \"", 10);
	}

	// Quit from the pause menu under the government's New Policy message (its tweens held by slowed time): the next
	// game's first walk ends.
	[Fact]
	public void QuitUnderANewPolicyMessageThenTheNextGameWalks()
	{
		StartGame(false, false, false);
		PlayUntil(s => s.Contains("UI Root ingame/Confirmation/Root/lbl_title \"New Policy\""), 600);
		Run("key Escape", "click UI Root ingame/GameMenu/btn_quit", "wait 2");
		Run("click UI Root/Menu/btn_single", "click UI Root/MapSingle/btn_next", "wait 0.1", "click UI Root/AvatarSingle/Seat2/btn_add_computer",
			"click UI Root/AvatarSingle/btn_start");
		RollForStart(10);
		bool walking = false;
		PlayUntil(s => (walking |= Board.boardState == BoardManager.BoardState.PLAYER_WALKING) && Board.boardState != BoardManager.BoardState.PLAYER_WALKING, 60);
	}

	[Fact]
	public void ViewsPatchFocusPanelsAndNews()
	{
		StartGame(false, false, false);
		string shown = PlayUntil(s => Button(s, "btn_roll_dice") != null && s.Contains(" built "), 300);
		Assert.Matches("NewsTicker/lbl_news_1 \"[^\"]+ built [^\"]+ on patch \\d+", shown);

		// Player panels follow the wallets.
		foreach (Player p in Board.players.Where(p => p.isJoinGame))
		{
			GUIPlayerStatus status = Board.guiPlayerStatusAll[p.playerIndex];
			Assert.Equal(p.playerName, status.labelName.text);
			Assert.Equal("" + p.wallet.cash, status.labelCash.text);
		}

		// Views: the bird view shows the legend of the map's land, zooming in hides it.
		CameraManager cam = Board.cameraManager;
		Assert.Equal(1, cam.currentIdx);
		shown = Run("click " + Hud + "Camera/btn_view", "show");
		Assert.Equal(2, cam.currentIdx);
		Assert.Contains(Hud + "Legend/item 1/Label \"", shown);
		shown = Run("click " + Hud + "Camera/btn_zoom_in", "show");
		Assert.Equal(1, cam.currentIdx);
		Assert.DoesNotContain(Hud + "Legend", shown);
		Run("click " + Hud + "Camera/btn_zoom_out", "click " + Hud + "Camera/btn_zoom_out");
		Assert.Equal(3, cam.currentIdx); // the government's view is skipped only while players play

		// A tapped patch takes the camera; the return button gives it back.
		Transform patch = GameObject.Find("Landscape/Container Patch/patch 42").transform;
		shown = Run("click Landscape/Container Patch/patch 42", "show");
		Assert.Same(patch, Board.gameCamera.target);
		Assert.Contains(Hud + "Camera/btn_return [button]", shown);
		Run("click " + Hud + "Camera/btn_return");
		Assert.NotSame(patch, Board.gameCamera.target);

		// The overview: a player's numbers, then the landscape graphs with a point per turn.
		shown = Run("click " + Hud + "UI_Player/btn_overview", "show");
		Player current = Board.currentPlayer;
		Assert.Contains("UI Root ingame/PlayerOverview/View/Player/lbl_name \"" + current.playerName + "\"", shown);
		Assert.Contains("UI Root ingame/PlayerOverview/View/Player/lbl_cash \"" + current.wallet.cash + "\"", shown);
		Run("click UI Root ingame/PlayerOverview/View/tab_landscape");
		WMG_Axis_Graph graph = GameObject.Find("UI Root ingame/PlayerOverview/View/Landscape/graph_landscape").GetComponent<WMG_Axis_Graph>();
		Assert.Equal(5, graph.lineSeries.Count);
		Assert.All(graph.lineSeries, s => Assert.Equal(Board.gameTurn, s.GetComponent<WMG_Series>().pointValues.Count));
		Assert.Equal(5, Run("show").Split('\n').Count(l => l.StartsWith("UI Root ingame/PlayerOverview/View/Landscape/graph_landscape/")
			&& l.Split(':')[1].Trim(' ', ']').Split(' ').Length == Board.gameTurn));
		shown = Run("click UI Root ingame/PlayerOverview/View/btn_close", "show");
		Assert.DoesNotContain("PlayerOverview/View", shown);
	}

	[Fact]
	public void PassAndPlayTwoHumansTakeTurns()
	{
		StartGame(true, false, true);
		Assert.True(GameManager.instance.isMultiplayer);
		Player[] humans = Board.players.Where(p => p.isJoinGame).ToArray();
		Assert.Equal(2, humans.Length);
		Assert.All(humans, p => Assert.False(p.isAI));

		// Each seat's own roll button comes up in turn on the one screen.
		List<Player> rolled = new List<Player>();
		PlayUntil(s =>
		{
			string roll = Button(s, "btn_roll_dice");
			if (roll != null && (rolled.Count == 0 || rolled[rolled.Count - 1] != Board.currentPlayer || Board.dice.rollCount > 0))
			{
				Assert.Equal(Hud + "PlayerStatus/Player" + (Array.IndexOf(Board.guiPlayerStatusAll, Board.guiPlayerStatusAll.First(g => g != null && g.player == Board.currentPlayer)) + 1) + "/btn_roll_dice", roll);
				if (Board.dice.rollCount == 0) rolled.Add(Board.currentPlayer);
			}
			return rolled.Count >= 4;
		}, 600);
		Assert.Equal(humans.Distinct(), rolled.Distinct().OrderBy(p => Array.IndexOf(humans, p)));
		Assert.NotSame(rolled[0], rolled[1]);
	}

	[Fact]
	public void TutorialHintsPauseOnFirstOccasionsOnly()
	{
		StartGame(false, true, false);

		// The goal hint comes first and holds the game until it is closed.
		WaitFor("tutor_PlyGoal(Clone)/bubble/lbl_tutor \"", 10); // a tap counts once the hint is up
		Assert.Equal(0f, Time.timeScale);
		Run("wait 5");
		Assert.Equal(BoardManager.BoardState.PLAYER_SETUP, Board.boardState);
		Run("click tutor_PlyGoal(Clone)/btn_next", "wait 1");
		Assert.DoesNotContain("tutor_PlyGoal", Run("show"));
		Assert.True(Time.timeScale > 0f);
		Assert.False(TutorialManager.Instance.isTutorPlyGoal);

		// The roll hint on the player's first turn; then a whole round without it.
		Player me = Board.players.First(p => !p.isAI);
		PlayUntil(s => s.Contains("tutor_PlyRollDice(Clone)/bubble/lbl_tutor \""), 300);
		Assert.Same(me, Board.currentPlayer);
		Assert.Equal(0f, Time.timeScale);
		Run("click tutor_PlyRollDice(Clone)/btn_next", "wait 1");
		Assert.Equal(0, PlayerPrefs.GetInt("key_is_tutorial_player_roll_dice", 1));
		int turn = Board.gameTurn;
		List<string> hints = new List<string>();
		PlayUntil(s =>
		{
			string hint = s.Split('\n').FirstOrDefault(l => l.StartsWith("tutor_"));
			if (hint != null && !hints.Contains(hint)) hints.Add(hint);
			return Board.gameTurn > turn && Board.currentPlayer == me && Button(s, "btn_roll_dice") != null;
		}, 600);
		Assert.DoesNotContain(hints, h => h.StartsWith("tutor_PlyRollDice"));
	}
}
