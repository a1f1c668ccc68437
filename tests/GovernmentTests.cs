// The government's jobs: its human turn, its computer turn, and a player's policy suggestion.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GovernmentTests : HostTest
{
	const string Menu = "UI Root ingame/GovMenu/";
	const string Yes = "UI Root ingame/Confirmation/Root/btn_yes";

	static List<GovernmentPolicy> Active { get { return PolicyManager.Instance.activePolicies; } }

	// From the program's start to the first turn (15 turns, no tutorial; the government's seat and the others as NewGame's).
	void StartGame(bool multi, bool humanGov, params bool[] seats)
	{
		NewGame(multi, 15, false, humanGov, seats);
		if (multi || !humanGov) // a human seat rolls for the start positions; computers alone roll by themselves
			RollForStart(10);
		WaitFor(Hud + "lbl_turn \"Turn 1/15\"", 60);
	}

	// Plays on until the condition holds: the player closes messages, releases run-out investments, skips auctions,
	// takes a loan, rolls and passes (never buys); else a tenth of a second passes. Returns the screen then.
	string PlayUntil(Func<string, bool> done, int steps)
	{
		string[] taps = { "Confirmation/Root/btn_ok", "Disaster/btn_ok", "FundCard/btn_ok", "Reinvest/Panel/btn_release",
			"PlayerAction/Panel/btn_left", "/btn_skip", "btn_roll_dice", Hud + "btn_end_turn" };
		return StepUntil(done, steps, s =>
		{
			bool human = !Board.isGovernmentTurn && !Board.currentPlayer.isAI;
			return Click(FirstButton(s, taps.Where(t => human || !t.Contains("btn_end_turn")), true));
		}, "wait 0.1");
	}

	// Add Policy: the investment, the kind, then the form's steps and Apply; the government confirms. Returns the investment's name.
	string AddPolicy(int investment, string kind, string form, int amountUps, int durationUps)
	{
		string element = Menu + "Investments/List/Grid/patch element " + investment, shown = Run("click " + Menu + "btn_add_policy", "wait 0.1", "show");
		string name = shown.Split('\n').First(l => l.StartsWith(element + "/lbl_name \"")).Substring(element.Length + 11).TrimEnd('"');
		Assert.Contains(Menu + "PolicyTypes/asset_all/lbl_name \"" + name + "\"", Run("click " + element, "wait 0.1", "show"));
		Run("click " + Menu + "PolicyTypes/btn_" + kind, "wait 0.1");
		for (int i = 0; i < amountUps; i++) Run("click " + Menu + form + "/btn_amount_up");
		for (int i = 0; i < durationUps; i++) Run("click " + Menu + form + "/btn_duration_up");
		Assert.Contains("UI Root ingame/Confirmation/Root/lbl_title \"New Policy\"", Run("click " + Menu + form + "/btn_apply", "wait 0.1", "show"));
		Run("click " + Yes, "wait 0.1");
		return name;
	}

	// The whiteboard card whose name label reads the text: the card's path and its description.
	static string[] Card(string shown, string name)
	{
		string card = Menu + "Whiteboard/Grid/card(Clone)", line = shown.Split('\n').First(l => l.StartsWith(card + "/lbl_name") && l.EndsWith("\"" + name + "\""));
		string n = line.Substring((card + "/lbl_name").Length, line.IndexOf(" \"") - (card + "/lbl_name").Length); // "" or "#1", "#2" ...
		return new[] { card + n, shown.Split('\n').First(l => l.StartsWith(card + "/lbl_desc" + n + " ")).Substring((card + "/lbl_desc" + n + " ").Length) };
	}

	[Fact]
	public void HumanGovernmentSetsAndLiftsPoliciesReadsGoalsTakesAdviceEndsTurn()
	{
		StartGame(false, true, false, false);
		Government gov = Board.government;
		Assert.False(gov.isAI);

		// The government takes its turn early: its menu comes once the current seat has played.
		Run("click " + Hud + "btn_gov_turn");
		string shown = WaitFor(Menu + "btn_add_policy [button]", 60);
		Run("wait 0.1");
		Assert.True(Board.isGovernmentTurn);
		Assert.Contains(Hud + "lbl_player_turn \"Government Turn\"", shown);
		Assert.Contains(Hud + "UI_Gov/GovStatus/lbl_cash \"200\"", shown);
		Assert.Contains(Menu + "Policies/lbl_empty 1 \"Empty slot\"", shown);

		// The goals come up a moment later, each as value/target; closed, they come back with the goal button.
		shown = WaitFor(Hud + "GovGoal/Panel/btn_close [button]", 5);
		Assert.Contains(Hud + "GovGoal/Panel/carbon/Label \"" + gov.goalValueCarbon + "/" + gov.goalTargetCarbon + "\"", shown);
		Assert.Contains(Hud + "GovGoal/Panel/livelihood/Label \"" + gov.goalValueLivelihood + "/0\"", shown);
		Assert.DoesNotContain("GovGoal/Panel", Run("click " + Hud + "GovGoal/Panel/btn_close", "show"));
		Assert.Contains(Hud + "GovGoal/Panel/food/Label \"" + gov.goalValueFood + "/" + gov.goalTargetFood + "\"", Run("click " + Hud + "UI_Gov/btn_goal", "show"));
		Run("click " + Hud + "GovGoal/Panel/btn_close");

		// One policy of each kind, each on its own investment: the fifth fills the list and hides Add Policy.
		string[] names = { AddPolicy(0, "tax", "AddTax", 1, 1), AddPolicy(1, "subsidy", "AddSubsidy", 0, 0), AddPolicy(2, "income_tax", "AddIncomeTax", 2, 0),
			AddPolicy(3, "ban", "AddBan", 0, 2), AddPolicy(4, "csr", "AddCSR", 0, 0) };
		Assert.Equal(names, Active.Select(p => AssetData.GetAssetTypeName(p.assetType)));
		Assert.Equal(new[] { 10, -5, 0, 0, 5 }, Active.Select(p => p.buyPrice));
		Assert.Equal(-15, Active[2].returnInvest);
		Assert.True(Active[3].isBan);
		Assert.True(Active[4].isCSR);
		Assert.Equal(new[] { 5, 1, 1, 3, 1 }, Active.Select(p => p.turnDuration));
		shown = Run("show");
		Assert.Contains(Menu + "Policies/policy 1/lbl_desc \"Tax\"", shown);
		Assert.Contains(Menu + "Policies/policy 1/lbl_value \" 10%\"", shown);
		Assert.Contains(Menu + "Policies/policy 1/lbl_turn \"5 Turns\"", shown);
		Assert.Contains(Menu + "Policies/policy 4/lbl_desc \"Ban\"", shown);
		Assert.Contains(Menu + "Policies/policy 5/lbl_desc \"CSR\"", shown);
		Assert.DoesNotContain(Menu + "btn_add_policy", shown);

		// Lifting the subsidy (after a confirmation) frees a slot.
		shown = Run("click " + Menu + "Policies/policy 2/btn_remove", "wait 0.1", "show");
		Assert.Contains("UI Root ingame/Confirmation/Root/lbl_title \"Delete policy\"", shown);
		shown = Run("click " + Yes, "wait 0.1", "show");
		Assert.Equal(4, Active.Count);
		Assert.DoesNotContain(Active, p => p.isSubsidy);
		Assert.Contains(Menu + "btn_add_policy [button]", shown);

		// End Turn hands the board to the next seat.
		shown = Run("click " + Hud + "btn_end_turn", "wait 2", "show");
		Assert.False(Board.isGovernmentTurn);
		Assert.True(Board.currentPlayer.isAI);
		Assert.DoesNotContain(Menu, shown);

		// From now on the government plays after the last seat of each round, and each of its turns counts the policies
		// down. In round 4 an advisor is waiting on the whiteboard; his advice (here a percentage) becomes a policy once accepted.
		AdvisorDataManager.instance.welfareSet.data[0].policies[0].isPercentage = true;
		for (int round = 1; ; round++)
		{
			PlayUntil(s => s.Contains(Menu + "btn_whiteboard [button]"), 600);
			Assert.Equal(round, Board.gameTurn);
			if (round == 4) break;
			Run("click " + Hud + "btn_end_turn", "wait 2");
		}
		Assert.Equal(new[] { 1 }, Active.Select(p => p.turnDuration)); // the tax: 5 turns less its 4 rounds; the rest ran out
		shown = Run("click " + Menu + "btn_whiteboard", "wait 0.1", "show");
		string[] card = Card(shown, "Pak Budi");
		Assert.Equal("\"Request subsidy for  all Town Park\"", card[1]);
		shown = Run("click " + card[0], "wait 0.1", "show");
		Assert.Contains("UI Root ingame/Confirmation/Root/lbl_title \"Pak Budi\"", shown);
		Assert.EndsWith(": 5% (3 turns)", Label(shown, "UI Root ingame/Confirmation/Root/lbl_message"));
		shown = Run("click " + Yes, "wait 0.1", "show");
		Assert.Contains(Active, p => p.assetType == AssetData.AssetType.TOWN_PARK && p.buyPrice == -5 && p.isPercentage);
		Assert.DoesNotContain("\"Pak Budi\"", shown);
	}

	[Fact]
	public void ComputerGovernmentAddsAndLiftsPoliciesByItsRules()
	{
		UnityEngine.Random.seed = 7;
		StartGame(false, false, false, false);
		Assert.True(Board.government.isAI);
		GovAIInput ai = (GovAIInput)Board.government.playerInput;
		Assert.Equal(1, ai.govType); // every rule is tried on every turn
		int threshold = GameManager.instance.playerNumber * 100 + 200;

		// Each government turn: what the rules saw decides which of their policies stand afterwards.
		int added = 0, lifted = 0;
		Dictionary<GovernmentPolicy, int> before = null;
		PlayUntil(s =>
		{
			if (Board.isGovernmentTurn && before == null) before = Active.ToDictionary(p => p, p => p.turnDuration);
			if (Board.isGovernmentTurn || before == null) return false;
			Assert.Equal(ai.income < threshold, ai.rule1Policy != null && Active.Contains(ai.rule1Policy));
			Assert.Equal(ai.communityWelfare < 0.2f * ai.actorTotalIncome, ai.rule2Policy != null && Active.Contains(ai.rule2Policy));
			float bio = Board.landscape.data.biodifersity;
			Assert.Equal(bio > 20 && bio <= 40, ai.rule4PolicyA1 != null && Active.Contains(ai.rule4PolicyA1) && Active.Contains(ai.rule4PolicyA2));
			if (ai.rule1Policy != null) Assert.True(ai.rule1Policy.isSubsidy && ai.rule1Policy.buyPrice == -10 && ai.rule1Policy.isPercentage); // 10 % off
			if (ai.rule2Policy != null) Assert.True(ai.rule2Policy.isCSR && ai.rule2Policy.buyPrice == 10 && ai.rule2Policy.isPercentage); // 10 % to the community
			added += Active.Count(p => !before.ContainsKey(p));
			lifted += before.Count(p => p.Value != 1 && !Active.Contains(p.Key)); // gone before running out
			before = null;
			return added > 0 && lifted > 0;
		}, 3000);
		Assert.True(Active.All(p => p.turnDuration >= 1 && p.turnDuration <= 5));

		// The policies in force show on the board.
		string shown = Run("wait 1.5", "show");
		for (int i = 0; i < Active.Count; i++)
			Assert.Contains(Hud + "ActivePolicy/List/item " + (i + 1) + "/lbl_asset \"" + AssetData.GetAssetTypeName(Active[i].assetType) + "\"", shown);

		// Food security below 20 with biodiversity above 20 on every patch (set again while the seats play, as their
		// investments recount the landscape): rule 5 subsidises one more food crop each turn, not all five at once.
		Landscape.LandscapeData land = Board.landscape.data;
		for (int turn = 1; turn <= 2; turn++)
		{
			PlayUntil(s =>
			{
				for (int i = 0; i < land.dataCount; i++) land.AddData(i, 0, 50 - land.arrBiodiff[i], 10 - land.arrFood[i], 0, 0);
				return Board.isGovernmentTurn;
			}, 3000);
			PlayUntil(s => !Board.isGovernmentTurn, 3000);
			GovernmentPolicy[] food = { ai.rule5PolicyA1, ai.rule5PolicyA2, ai.rule5PolicyA3, ai.rule5PolicyA4, ai.rule5PolicyA5 };
			Assert.Equal(turn, food.Count(p => p != null && Active.Contains(p)));
		}
	}

	[Fact]
	public void PlayerSuggestsAPolicyTheGovernmentSeesAndEnactsIt()
	{
		StartGame(true, true, false);
		Player me = Board.players.First(p => p.isJoinGame && !p.isAI);

		// On landing, the player suggests banning logging: the list of investments, Logging, Ban.
		PlayUntil(s => Board.currentPlayer == me && s.Contains(Hud + "UI_Player/btn_suggest_policy [button]"), 600);
		string shown = Run("click " + Hud + "UI_Player/btn_suggest_policy", "show");
		Assert.Contains("UI Root suggest/AddSuggestion/btn_add [button]", shown);
		shown = Run("click UI Root suggest/AddSuggestion/btn_add", "wait 0.1", "show");
		string logging = shown.Split('\n').First(l => l.StartsWith("UI Root suggest/Investments/List/Grid/patch element") && l.EndsWith("/lbl_name \"Logging\""));
		shown = Run("click " + logging.Substring(0, logging.IndexOf("/lbl_name")), "show");
		Assert.Contains("UI Root suggest/Options/asset_all/lbl_name \"Logging\"", shown);
		shown = Run("click UI Root suggest/Options/btn_ban", "show");
		Assert.Contains("UI Root suggest/Suggestion/lbl_name \"Logging\"", shown);
		Assert.Contains("UI Root suggest/Suggestion/lbl_type \"Ban\"", shown);
		Assert.DoesNotContain("UI Root suggest/Options", shown);
		WhiteboardModule.WhiteboardData request = Board.moduleWhiteboard.playerRequests[me.playerIndex];
		Assert.True(request.isBan);
		Assert.Equal(AssetData.AssetType.LOGGING, request.data.type);
		Run("click UI Root suggest/btn_close", "click " + Hud + "btn_end_turn");

		// The government's whiteboard holds the request under the player's name; a tap opens the ban form for it.
		PlayUntil(s => s.Contains(Menu + "btn_whiteboard [button]"), 600);
		shown = Run("wait 0.1", "click " + Menu + "btn_whiteboard", "wait 0.1", "show");
		string[] card = Card(shown, me.playerName);
		Assert.Equal("\"Request ban for  all Logging\"", card[1]);
		shown = Run("click " + card[0], "wait 0.1", "show");
		Assert.Contains(Menu + "AddBan/btn_apply [button]", shown);
		Run("click " + Menu + "AddBan/btn_apply", "wait 0.1", "click " + Yes, "wait 0.1");
		Assert.Contains(Active, p => p.isBan && p.assetType == AssetData.AssetType.LOGGING);

		// Enacted, the request leaves the whiteboard.
		shown = Run("click " + Menu + "btn_whiteboard", "wait 0.1", "show");
		Assert.Null(Board.moduleWhiteboard.playerRequests[me.playerIndex]);
		Assert.DoesNotContain(Menu + "Whiteboard/Grid/card", shown);
		Assert.Contains(Menu + "Whiteboard/lbl_empty \"No requests\"", shown);
	}

	// Each new policy is announced once, when the next round starts, even after an older, announced one was lifted
	// (the new flags must follow the removal).
	[Fact]
	public void ANewPolicyIsAnnouncedOnceAfterAnOlderOneIsLifted()
	{
		StartGame(false, true, false, false);
		List<string> announced = new List<string>();
		Func<string, bool> govTurn = s =>
		{
			if (Label(s, "UI Root ingame/Confirmation/Root/lbl_title") == "New Policy")
				announced.Add(Label(s, "UI Root ingame/Confirmation/Root/lbl_message"));
			return s.Contains(Menu + "btn_whiteboard [button]");
		};
		PlayUntil(govTurn, 600);
		Run("wait 0.1");
		string x = AddPolicy(0, "tax", "AddTax", 0, 1);
		Run("click " + Hud + "btn_end_turn", "wait 2");
		PlayUntil(govTurn, 600);
		Assert.Equal(new[] { "Tax of 1 on " + x + "." }, announced);
		Run("wait 0.1");

		// Round 2: a new tax on another investment, then the old one is lifted; round 3 announces only the new one.
		announced.Clear();
		string y = AddPolicy(1, "tax", "AddTax", 0, 1);
		Run("click " + Menu + "Policies/policy 1/btn_remove", "wait 0.1", "click " + Yes, "wait 0.1");
		Run("click " + Hud + "btn_end_turn", "wait 2");
		PlayUntil(govTurn, 600);
		Assert.Equal(3, Board.gameTurn);
		Assert.Equal(new[] { "Tax of 1 on " + y + "." }, announced);
	}
}
