// The Data scene (loaded additively): the data managers and their tables. The first commit holds no scene or data files:
// these tables are placeholder values made up so that the game can be played.
using System.Collections.Generic;
using UnityEngine;
using A = AssetData.AssetType;
using P = Patch.PatchType;
using T = LandscapeGenerator.TypeTile;

public static partial class Scenes
{
	static void Data()
	{
		AssetDataManager assets = Add<AssetDataManager>("AssetDataManager");
		assets.assetDatas = Assets();
		// One MarketData per asset row, at the same index. The loop gives each slot its own
		// instance.
		assets.marketDatas = new MarketData[assets.assetDatas.Length];
		for (int i = 0; i < assets.marketDatas.Length; i++) assets.marketDatas[i] = new MarketData();
		// Both tile functions fill a 10 by 10 grid. This matches tileNumX and tileNumY set on the
		// board manager in the Demo scene.
		assets.mapDatas = new MapData[] {
			Map("Kalimantan Lowlands", "map.kalimantan.desc", MapData.MapType.BORNEO, KalimantanTile),
			Map("Java Highlands", "map.java.desc", MapData.MapType.JAVA, JavaTile) };

		FundDataManager funds = Add<FundDataManager>("FundDataManager");
		// The number after the reward is both the collective count and the count required of each
		// listed asset type.
		funds.funds = new List<FundData> {
			Fund("Green Investor", "fund.green.desc", 15, false, 1, A.CARBON),
			Fund("Food Basket", "fund.food.desc", 10, true, 2, A.PADDY, A.MAIZE, A.SOYBEAN, A.CATTLE, A.POULTRY),
			Fund("Land Developer", "fund.developer.desc", 20, false, 3, A.COUNT),
			Fund("Nature Host", "fund.nature.desc", 10, true, 1, A.ECOTOURISM, A.HCVF_ECOTOURISM) };
		funds.fundTurns = new List<FundTurnData> {
			FundTurn("Carbon Keeper", "fund.turn.carbon.desc", FundTurnData.FundTurnType.Carbon, A.EMPTY, 3, 10),
			FundTurn("Wildlife Friend", "fund.turn.bio.desc", FundTurnData.FundTurnType.Biodiffersity, A.EMPTY, 5, 10),
			FundTurn("Food Provider", "fund.turn.food.desc", FundTurnData.FundTurnType.Food, A.EMPTY, 7, 10),
			FundTurn("Top Investor", "fund.turn.invest.desc", FundTurnData.FundTurnType.Investment, A.EMPTY, 9, 15),
			FundTurn("Carbon Trader", "fund.turn.redd.desc", FundTurnData.FundTurnType.Investment, A.CARBON, 12, 15) };

		// Spreading on, small: at most 2 levels per axis (bounds in percent of the initial landscape).
		DisasterDataManager disasters = Add<DisasterDataManager>("DisasterDataManager");
		// Three entries for the three values Land sets (carbon, biodiversity, food). Each is 2,
		// the number of bound rows below.
		disasters.dataNum = new int[] { 2, 2, 2 };
		disasters.disasterBoundData = new Landscape.LandscapeData[] { Land(90, 90, 90), Land(75, 75, 75) };
		// Five entries, as many as the disaster popup's image names. Each initial penalty is at or
		// above the minimum at the same index.
		disasters.disasterInitialPenalty = new int[] { 10, 10, 10, 10, 10 };
		disasters.disasterMinimumPenalty = new int[] { 10, 7, 5, 7, 10 };

		ThreatCardManager threats = Add<ThreatCardManager>("ThreatCardManager");
		threats.threatCard = new ThreatCard[] {
			new ThreatCard { title = "Forest Fire", description = "Dry season fire reaches your land.", penaltyCash = 10 },
			new ThreatCard { title = "Flood", description = "The river floods the fields.", penaltyCash = 7 } };
		// Parallel to threatCard: two Forest Fire cards and one Flood, three cards on the deck in
		// all.
		threats.cardNumOnDeck = new int[] { 2, 1 };

		AdvisorDataManager advisors = Add<AdvisorDataManager>("AdvisorDataManager");
		// Each set uses the loop value 10. An advisor's key gets ".short" and ".desc" appended,
		// e.g. "advisor.livelihood.1.short".
		advisors.livehoodSet = Advisors(10,
			Advisor("Ibu Sari", "advisor.livelihood.1", 3, 100, Policy(A.PADDY, -5, 0, false)),
			Advisor("Ibu Sari", "advisor.livelihood.2", 8, 95, Policy(A.FISHERY, -5, 0, false)));
		advisors.welfareSet = Advisors(10,
			Advisor("Pak Budi", "advisor.welfare.1", 4, 0, Policy(A.TOWN_PARK, -5, 0, false)),
			Advisor("Pak Budi", "advisor.welfare.2", 10, 0, Policy(A.COAL_MINE, 5, 0, false)));
		advisors.carbonSet = Advisors(10,
			Advisor("Dr. Hutan", "advisor.carbon.1", 0, 95, Policy(A.LOGGING, 5, 0, false)),
			Advisor("Dr. Hutan", "advisor.carbon.2", 0, 85, Policy(A.LOGGING, 0, 0, true)));
		advisors.biodiffSet = Advisors(10,
			Advisor("Dr. Rimba", "advisor.bio.1", 0, 95, Policy(A.PALM_TREE, 5, 0, false)),
			Advisor("Dr. Rimba", "advisor.bio.2", 0, 85, Policy(A.ACACIA, 0, -3, false)));
		advisors.foodSet = Advisors(10,
			Advisor("Ibu Tani", "advisor.food.1", 0, 95, Policy(A.MAIZE, -5, 0, false)),
			Advisor("Ibu Tani", "advisor.food.2", 0, 85, Policy(A.SOYBEAN, -5, 0, false)));
		advisors.cashSet = Advisors(10,
			Advisor("Pak Uang", "advisor.cash.1", 5, 200, Policy(A.PALM_TREE, 0, -2, false)),
			Advisor("Pak Uang", "advisor.cash.2", 11, 200, Policy(A.COAL_MINE, 0, -3, false)));
		// Advisor() has no parameter for this flag, so it is set after the set is built. Only the
		// second welfare advisor has it.
		advisors.welfareSet.data[1].taxOnTheWorst = true;

		GeneralDataManager general = Add<GeneralDataManager>("GeneralDataManager");
		// Four colours indexed by seat, in the red, blue, green, yellow order of the player tab
		// sprites.
		general.playerStatusColors = new Color[] { new Color(0.85f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.7f, 0.3f), new Color(0.95f, 0.8f, 0.1f) };
		general.playerAssetColors = new Color[] { Color.red, Color.blue, Color.green, Color.yellow };
	}

	// type, patch, name, cost, return, duration (tiles passed: ~10 a roll), reinvests, cooldown, carbon, biodiversity, food, max builds, flags
	static AssetData[] Assets()
	{
		// A row is one asset type on one patch type, so a type such as LOGGING appears once per
		// patch where it can be built. The EMPTY rows must stay last.
		return new AssetData[] {
			// mosaic
			Row(A.PALM_TREE, P.MOZAIK, "Oil Palm", 20, 6, 30, 2, 2, 20, 10, 30, 10),
			Row(A.RUBBER_MONOCULTURE, P.MOZAIK, "Rubber Monoculture", 15, 4, 30, 2, 1, 30, 15, 25, 10),
			Row(A.PADDY, P.MOZAIK, "Paddy", 8, 3, 20, 3, 1, 10, 20, 80, 10),
			Row(A.MAIZE, P.MOZAIK, "Maize", 8, 3, 20, 3, 1, 10, 15, 70, 10),
			Row(A.SOYBEAN, P.MOZAIK, "Soybean", 9, 3, 20, 3, 1, 10, 15, 70, 10),
			Row(A.CATTLE, P.MOZAIK, "Cattle", 14, 4, 30, 2, 1, 5, 10, 60, 8),
			Row(A.POULTRY, P.MOZAIK, "Poultry", 10, 3, 20, 2, 1, 5, 10, 60, 8),
			Row(A.COFFEE, P.MOZAIK, "Coffee Agroforest", 12, 4, 30, 2, 1, 60, 40, 40, 8),
			Row(A.COCONUT, P.MOZAIK, "Coconut Agroforest", 12, 4, 30, 2, 1, 60, 40, 45, 8),
			Row(A.JATROPHA, P.MOZAIK, "Jatropha", 10, 3, 30, 2, 1, 30, 20, 20, 8),
			Row(A.TOWN_PARK, P.MOZAIK, "Town Park", 15, 3, 0, 0, 0, 40, 40, 20, 4, rent: true),
			// forest edge
			Row(A.ACACIA, P.FOREST_EDGE, "Acacia", 15, 5, 30, 2, 2, 60, 20, 10, 8),
			Row(A.ALBIZIA, P.FOREST_EDGE, "Sengon", 12, 4, 30, 2, 1, 80, 30, 10, 8),
			Row(A.TEAK, P.FOREST_EDGE, "Teak", 18, 6, 40, 2, 2, 100, 30, 10, 8),
			Row(A.RUBBER_AGROFORREST, P.FOREST_EDGE, "Rubber Agroforest", 14, 4, 30, 2, 1, 110, 50, 25, 8),
			Row(A.LOGGING, P.FOREST_EDGE, "Logging", 10, 7, 20, 1, 3, -40, 10, 10, 6),
			Row(A.ECOTOURISM, P.FOREST_EDGE, "Ecotourism", 15, 3, 0, 0, 0, 140, 55, 20, 4, rent: true),
			Row(A.COFFEE, P.FOREST_EDGE, "Coffee Agroforest", 12, 4, 30, 2, 1, 100, 50, 35, 8),
			// forest core
			Row(A.LOGGING, P.FOREST_CORE, "Logging", 12, 9, 20, 1, 3, -60, 15, 5, 6),
			Row(A.CARBON, P.FOREST_CORE, "REDD+", 20, 5, 40, 3, 0, 320, 95, 10, 6),
			Row(A.ECOTOURISM, P.FOREST_CORE, "Ecotourism", 18, 4, 0, 0, 0, 290, 85, 10, 4, rent: true),
			Row(A.CDM, P.FOREST_CORE, "CDM", 20, 5, 40, 3, 0, 310, 90, 10, 6),
			// HCVF
			Row(A.HCVF_ECOTOURISM, P.HCVF, "HCVF Ecotourism", 20, 5, 0, 0, 0, 310, 100, 10, 4, rent: true),
			Row(A.CARBON, P.HCVF, "REDD+", 22, 6, 40, 3, 0, 340, 100, 10, 6),
			Row(A.LOGGING, P.HCVF, "Logging", 14, 10, 20, 1, 3, -80, 10, 5, 6),
			// wet land (mangrove)
			Row(A.FISHERY, P.WET_LAND, "Fishery", 12, 4, 30, 2, 1, 120, 50, 60, 8),
			Row(A.ECOTOURISM, P.WET_LAND, "Ecotourism", 15, 3, 0, 0, 0, 190, 65, 30, 4, rent: true),
			Row(A.CARBON, P.WET_LAND, "REDD+", 18, 5, 40, 3, 0, 220, 75, 30, 6),
			// peat land
			Row(A.PALM_TREE, P.PEAT_LAND, "Oil Palm", 18, 7, 30, 2, 2, -100, 5, 30, 10),
			Row(A.ACACIA, P.PEAT_LAND, "Acacia", 15, 6, 30, 2, 2, -80, 10, 10, 8),
			Row(A.CARBON, P.PEAT_LAND, "REDD+", 22, 6, 40, 3, 0, 420, 65, 10, 6),
			Row(A.CDM, P.PEAT_LAND, "CDM", 20, 5, 40, 3, 0, 400, 60, 10, 6),
			// special patches
			Row(A.WATER_COMPANY, P.WATER_COMPANY, "Drinking Water", 25, 2, 0, 0, 0, 20, 20, 30, 1, payOnInvest: true),
			Row(A.COAL_MINE, P.COAL_MINE, "Coal Mining", 30, 5, 0, 0, 0, -150, 0, 5, 2, rent: true),
			// one EMPTY per patch type: the land as it is (last: AssetDataManager drops their markets, MarketManager pairs the rest by index)
			Row(A.EMPTY, P.MOZAIK, "Mosaic", 0, 0, 0, 0, 0, 40, 40, 40, 0),
			Row(A.EMPTY, P.FOREST_EDGE, "Forest Edge", 0, 0, 0, 0, 0, 150, 60, 20, 0),
			Row(A.EMPTY, P.FOREST_CORE, "Forest Core", 0, 0, 0, 0, 0, 300, 90, 10, 0),
			Row(A.EMPTY, P.HCVF, "HCVF", 0, 0, 0, 0, 0, 320, 100, 10, 0),
			Row(A.EMPTY, P.WET_LAND, "Mangrove", 0, 0, 0, 0, 0, 200, 70, 30, 0),
			Row(A.EMPTY, P.PEAT_LAND, "Peatland", 0, 0, 0, 0, 0, 400, 60, 10, 0),
			Row(A.EMPTY, P.WATER_COMPANY, "Water Company", 0, 0, 0, 0, 0, 20, 20, 20, 0),
			Row(A.EMPTY, P.COAL_MINE, "Coal Mine", 0, 0, 0, 0, 0, 20, 10, 10, 0),
			Row(A.EMPTY, P.DISASTER, "Disaster", 0, 0, 0, 0, 0, 0, 0, 0, 0) };
	}

	static AssetData Row(A type, P patch, string name, int cost, int ret, int duration, int reinvests, int cooldown,
		float carbon, float bio, float food, int maxBuild, bool rent = false, bool payOnInvest = false)
	{
		AssetData a = new AssetData();
		// The sprite name is the lower-cased enum name, e.g. PALM_TREE gives "palm_tree".
		a.type = type; a.patchType = patch; a.name = name; a.description = name + ".";
		a.spriteName = type.ToString().ToLower();
		// Integer halving, so odd costs round down: a cost of 15 gives a mortgage of 7. The asset
		// value starts equal to the cost.
		a.cost = cost; a.investation = ret; a.mortage = cost / 2; a.assetValue = cost;
		a.investationDuration = duration; a.reinvestCount = reinvests; a.cooldownTurn = cooldown;
		a.isRent = rent; a.isPayOnInvest = payOnInvest;
		// Bare land, carbon (REDD+) and CDM rows are not development assets. Every other type is.
		a.isDevelopmentAsset = type != A.EMPTY && type != A.CARBON && type != A.CDM;
		a.maxBuildCount = maxBuild;
		// The last two landscape values are 0 for every asset.
		a.landscapeData.SetData(carbon, bio, food, 0, 0);
		return a;
	}

	static Landscape.LandscapeData Land(float carbon, float bio, float food)
	{
		Landscape.LandscapeData d = new Landscape.LandscapeData();
		d.SetData(carbon, bio, food, 0, 0);
		return d;
	}

	// A 10x10 map asset; tile(x, z) gives the tile type.
	static MapData Map(string name, string description, MapData.MapType type, System.Func<int, int, T> tile)
	{
		MapData map = new MapData();
		map.name = name; map.mapName = name; map.mapDescription = description; map.type = type;
		// Init comes before the loop, which indexes data[x].tiles[z] for x and z from 0 to 9.
		map.Init();
		for (int x = 0; x < 10; x++)
			for (int z = 0; z < 10; z++)
			{
				MapData.Tile t = map.data[x].tiles[z];
				t.tileType = tile(x, z);
				t.isPeatland = t.tileType == T.TILE_PEAT_LAND;
				// Forest core and HCVA tiles stand higher, 0.2 against 0.05 for every other type.
				t.height = t.tileType == T.TILE_FOREST_CORE || t.tileType == T.TILE_HCVA ? 0.2f : 0.05f;
				t.overrideTile = new GameObject[0];
			}
		return map;
	}

	// Rings from the coast inwards: mangrove and mosaic, forest edge, peat, forest core, HCVF in the middle.
	static T KalimantanTile(int x, int z)
	{
		// The special tiles are tested before the rings, so they replace whatever ring they fall
		// on. For example, (9, 2) would otherwise be mosaic.
		if (x == 0 && z == 5) return T.TILE_WATER_COMPANY;
		if ((x == 9 && z == 2) || (x == 4 && z == 9)) return T.TILE_COAL_MINE;
		// Distance to the nearest edge, from 0 to 4. For (3, 7), min(3, 7, 6, 2) = 2, which is
		// peat since x < 5. Ring 4 is the central 2 by 2 block.
		int ring = Mathf.Min(Mathf.Min(x, z), Mathf.Min(9 - x, 9 - z));
		// Only the z = 0 side of the outer ring is mangrove. The other three sides are mosaic.
		if (ring == 0) return z == 0 ? T.TILE_WET_LAND : T.TILE_MOZAIK;
		if (ring == 1) return T.TILE_FOREST_EDGE;
		if (ring == 2) return x < 5 ? T.TILE_PEAT_LAND : T.TILE_FOREST_CORE;
		return ring == 3 ? T.TILE_FOREST_CORE : T.TILE_HCVA;
	}

	// Farmland in the west, forest on the eastern slopes, a wet river valley through the middle.
	static T JavaTile(int x, int z)
	{
		if (x == 5 && z == 0) return T.TILE_WATER_COMPANY;
		if ((x == 9 && z == 9) || (x == 0 && z == 9)) return T.TILE_COAL_MINE;
		// The valley row is tested before the column bands, so it crosses every column.
		if (z == 4) return T.TILE_WET_LAND;
		if (x < 4) return T.TILE_MOZAIK;
		if (x < 6) return T.TILE_FOREST_EDGE;
		// A peat strip along x = 9 south of the valley. The rest of x >= 6 is HCVA for z 7 to 9
		// and forest core otherwise.
		if (x == 9 && z < 4) return T.TILE_PEAT_LAND;
		return z > 6 ? T.TILE_HCVA : T.TILE_FOREST_CORE;
	}

	static FundData Fund(string title, string description, int reward, bool collective, int num, params A[] types)
	{
		FundData f = new FundData();
		f.title = title; f.description = description; f.notification = title; f.rewardCash = reward;
		f.isCollectiveNum = collective; f.investReqCollectiveNum = num;
		f.investReq = new List<A>(types);
		// One required count per listed type keeps investReqNum parallel to investReq. Food Basket
		// gets five entries of 2.
		foreach (A t in types) f.investReqNum.Add(num);
		return f;
	}

	static FundTurnData FundTurn(string title, string description, FundTurnData.FundTurnType type, A asset, int turn, int reward)
	{
		FundTurnData f = new FundTurnData();
		f.title = title; f.description = description; f.notification = title;
		f.type = type; f.assetType = asset; f.turn = turn; f.rewardCash = reward;
		return f;
	}

	static AdvisorDataManager.AdvisorSet Advisors(int triggerLoop, params AdvisorDataManager.AdvisorData[] data)
	{
		return new AdvisorDataManager.AdvisorSet { triggerLoop = triggerLoop, data = data };
	}

	static AdvisorDataManager.AdvisorData Advisor(string name, string key, int turn, int constrain, GovernmentPolicy policy)
	{
		return new AdvisorDataManager.AdvisorData { advisorName = name, shortDesc = key + ".short", description = key + ".desc",
			triggerCondition = turn, constrainValue = constrain, policies = new GovernmentPolicy[] { policy } };
	}

	// buyPrice > 0 tax, < 0 subsidy; returnInvest < 0 income tax; a ban; each for 3 turns.
	static GovernmentPolicy Policy(A type, int buyPrice, int returnInvest, bool ban)
	{
		GovernmentPolicy p = new GovernmentPolicy();
		// Every policy built here lasts 3 turns, whatever its kind.
		p.assetType = type; p.buyPrice = buyPrice; p.returnInvest = returnInvest; p.isBan = ban; p.turnDuration = 3;
		return p;
	}
}
