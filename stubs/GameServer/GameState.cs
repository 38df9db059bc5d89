// Stand-in for the game's servers: the state they keep (one account, the catalogues, the free gift, the rating tables and
// the active offers, from data.json) and the REST methods that read and change it, including ad states, the commit of
// store purchases and skin and weapon upgrades. Entities are {entityType (name), entityId, entityCount}; money is the
// "Money" entity whose id is the money type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class GameState
    {
        private const string Money = "Money";
        private const int RealMoney = 2;
        private const int RewardedVideo = 1;

        private readonly object gate = new object();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Dictionary<int, int> adsClaimed = new Dictionary<int, int>();
        private readonly HashSet<string> committedPurchases = new HashSet<string>();
        private readonly Random random = new Random();
        private readonly DateTime started = DateTime.UtcNow;
        private DateTime nextFreeGift = DateTime.MinValue;
        private JsonArray lastFreeGift;
        private (int Experience, int SoftMoney)? lastRound;

        public JsonObject Data { get; }

        public GameState(JsonObject data) { Data = data; }

        private JsonObject Account => Data["account"].AsObject();
        private JsonArray Inventory => Account["inventory"].AsArray();
        private JsonObject Catalogue(string method) => Data["static"]?[method]?.AsObject();

        public bool IsValidToken(string token)
        {
            lock (gate) return !string.IsNullOrEmpty(token) && tokens.Contains(token);
        }

        // What the account holds of a kind and id.
        public int Count(string type, int id)
        {
            lock (gate) return Inventory.Where(i => (string)i["entityType"] == Kind(type) && (int)i["entityId"] == id).Select(i => (int)i["entityCount"]).FirstOrDefault();
        }

        // The older screens (the slot machine) name money CURRENCY: it is the same money.
        private static string Kind(string type) => type == "CURRENCY" ? "Money" : type;

        private void Add(string type, int id, int count)
        {
            type = Kind(type);
            JsonNode item = Inventory.FirstOrDefault(i => (string)i["entityType"] == type && (int)i["entityId"] == id);
            if (item == null) Inventory.Add(new JsonObject { ["entityType"] = type, ["entityId"] = id, ["entityCount"] = count });
            else item["entityCount"] = (int)item["entityCount"] + count;
        }

        private void AddReward(int id)
        {
            JsonNode reward = Reward(id);
            if (reward != null) Add((string)reward["entityType"], (int)reward["entityId"], (int)reward["entityCount"]);
        }

        private void AddAll(JsonArray entities, int times = 1)
        {
            foreach (JsonNode e in entities ?? new JsonArray()) Add((string)e["entityType"], (int)e["entityId"], (int)e["entityCount"] * times);
        }

        private JsonNode Reward(int id) => Catalogue("GetRewardsData")?["rewards"]?.AsArray().FirstOrDefault(r => (int)r["id"] == id);

        // A countdown in the data file runs from the server's start; a negative one is none.
        private int Left(JsonNode seconds) => (int)seconds < 0 ? (int)seconds : Math.Max(0, (int)seconds - (int)(DateTime.UtcNow - started).TotalSeconds);

        private bool CanPay(JsonArray price) => (price ?? new JsonArray()).All(p => Count((string)p["entityType"], (int)p["entityId"]) >= (int)p["entityCount"]);

        private JsonNode Refuse(out int errorCode, out string errorMessage, int code, string message)
        {
            errorCode = code;
            errorMessage = message;
            return null;
        }

        private static int Int(Dictionary<string, string> parameters, string name) =>
            int.TryParse(parameters.GetValueOrDefault(name), out int value) ? value : 0;

        // A round's rewards reach the account: experience and soft money (kept for the rewarded video that triples them),
        // rating points, a box, and the victory bonus (a win counts towards it; the last win of the bonus gives its reward
        // and starts it again). Returns the bonus after the round: {rewardId, currentWins, possibleWins}.
        public JsonObject FinishRound(int experience, int softMoney, int ratingPoints, int lootboxId, bool win)
        {
            lock (gate)
            {
                AddRoundProfit(experience, softMoney);
                lastRound = (experience, softMoney);
                Account["rankPoints"] = (int)Account["rankPoints"] + ratingPoints;
                if (lootboxId > 0) Add("Lootbox", lootboxId, 1);

                JsonObject bonus = Data["gameServer"]["victoryBonus"].AsObject();
                if ((int)bonus["currentWins"] >= (int)bonus["possibleWins"]) bonus["currentWins"] = 0;
                if (win)
                {
                    bonus["currentWins"] = (int)bonus["currentWins"] + 1;
                    if ((int)bonus["currentWins"] == (int)bonus["possibleWins"]) AddReward((int)bonus["rewardId"]);
                }
                return (JsonObject)bonus.DeepClone();
            }
        }

        // Experience (each level passed brings its level-up rewards and its box, and the next level needs as much more
        // as this one did) and soft money.
        private void AddRoundProfit(int experience, int softMoney)
        {
            Account["experience"] = (int)Account["experience"] + experience;
            while ((int)Account["experience"] >= (int)Account["next_lvl_exp"])
            {
                int step = (int)Account["next_lvl_exp"] - (int)Account["cur_lvl_exp"];
                int level = (int)Account["level"] + 1;
                Account["level"] = level;
                Account["cur_lvl_exp"] = Account["next_lvl_exp"].GetValue<int>();
                Account["next_lvl_exp"] = (int)Account["cur_lvl_exp"] + step;
                JsonNode rewards = Catalogue("GetGameData")?["levelUpRewards"]?.AsArray().FirstOrDefault(r => (int)r["level"] == level);
                foreach (JsonNode id in rewards?["rewardsIds"]?.AsArray() ?? new JsonArray()) AddReward((int)id);
                int box = Catalogue("GetExperienceData")?["levels"]?.AsArray().FirstOrDefault(l => (int)l["level"] == level)?["BoxId"]?.GetValue<int>() ?? -1;
                if (box > 0) Add("Lootbox", box, 1);
            }
            Add(Money, 0, softMoney);
        }

        // The answer to a REST method, or null with an error code and message.
        public JsonNode Handle(string method, Dictionary<string, string> parameters, out int errorCode, out string errorMessage)
        {
            errorCode = 0;
            errorMessage = null;
            lock (gate)
            {
                switch (method)
                {
                    case "Auth":
                        string token = Guid.NewGuid().ToString("N");
                        tokens.Add(token);
                        return new JsonObject { ["access_token"] = token, ["id"] = Account["id"]?.DeepClone() };
                    case "GetAccount":
                        return Account.DeepClone();
                    case "GetSettings":
                        JsonNode settings = Data["settings"].DeepClone();
                        settings["platform"] = Int(parameters, "platform");
                        return settings;
                    case "PurchaseItem":
                        return Purchase(Int(parameters, "id"), Math.Max(1, Int(parameters, "count")), out errorCode, out errorMessage);
                    case "ClaimReward":
                        foreach (string id in (parameters.GetValueOrDefault("ids") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
                        {
                            JsonNode reward = Reward(int.Parse(id));
                            if (reward == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown reward " + id);
                            AddAll(new JsonArray(reward.DeepClone()));
                        }
                        return Account.DeepClone();
                    case "GetAdsReward":
                        return AdsReward(Int(parameters, "ad_type"), out errorCode, out errorMessage);
                    case "GetAdsStates":
                        return AdsStates();
                    case "CommitAndroidInAppPurchase":
                        return CommitInAppPurchase(parameters.GetValueOrDefault("product_id"), parameters.GetValueOrDefault("purchase_token"), out errorCode, out errorMessage);
                    case "SpinSlotMachine":
                        return Spin(Int(parameters, "id"), parameters.GetValueOrDefault("respin") == "True", out errorCode, out errorMessage);
                    case "GetRating":
                    case "GetMyRating":
                        return Rating(parameters.GetValueOrDefault("type"), method == "GetMyRating", out errorCode, out errorMessage);
                    case "FinishRating":
                        return FinishRating(parameters.GetValueOrDefault("type"), out errorCode, out errorMessage);
                    case "GetActiveOffersData":
                        return ActiveOffers();
                    case "AcceptOffer":
                        JsonArray offers = Data["activeOffers"].AsArray();
                        JsonNode offer = offers.FirstOrDefault(o => (int)o["id"] == Int(parameters, "id") && Left(o["secondsLeft"]) > 0);
                        if (offer == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No active offer " + Int(parameters, "id"));
                        offers.Remove(offer);
                        return ActiveOffers();
                    case "FreeGift":
                        return new JsonObject { ["cooldownSeconds"] = FreeGiftCooldown() };
                    case "FreeGiftReward":
                        return OpenFreeGift();
                    case "FreeGiftDoubleReward":
                        if (lastFreeGift == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No gift to double");
                        AddAll(lastFreeGift);
                        lastFreeGift = null;
                        return Account.DeepClone();
                    case "GetTutorialData":
                        return Account["tutorial"].DeepClone();
                    case "TutorialComplete":
                        return CompleteTutorial(parameters.GetValueOrDefault("type"), parameters.GetValueOrDefault("state"));
                    case "UpgradeSkin":
                        return UpgradeSkin(Int(parameters, "id"), out errorCode, out errorMessage);
                    case "UpgradeWeapon":
                        return UpgradeWeapon(Int(parameters, "id"), out errorCode, out errorMessage);
                    case "LootboxOpen":
                        return OpenLootbox(Int(parameters, "id"), out errorCode, out errorMessage);
                }
                // Catalogues are answered as the data file holds them.
                if (Catalogue(method) is JsonObject catalogue)
                    return catalogue.DeepClone();
            }
            return Refuse(out errorCode, out errorMessage, StandInServer.NotFoundError, "Unknown method " + method);
        }

        // A shop item from any shop: enough money of its type, and the price times count is taken and the rewards
        // times count are added; not enough, a refusal. Real-money items are sold by the store, not here.
        private JsonNode Purchase(int id, int count, out int errorCode, out string errorMessage)
        {
            JsonNode item = Data["static"].AsObject().Where(c => c.Key.EndsWith("ShopData"))
                .SelectMany(c => c.Value["items"]?.AsArray() ?? new JsonArray()).FirstOrDefault(i => (int)i["id"] == id);
            if (item == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown shop item " + id);
            int moneyType = (int)item["moneyType"], price = (int)(double)item["price"] * count;
            if (moneyType == RealMoney) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Sold by the store");
            if (Count(Money, moneyType) < price) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Not enough money");
            Add(Money, moneyType, -price);
            AddAll(item["rewards"]?.AsArray(), count);
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // The reward of the ad's configuration, up to its limit; the rewarded video (1) after a round triples that round:
        // twice its experience and soft money, once.
        private JsonNode AdsReward(int adType, out int errorCode, out string errorMessage)
        {
            JsonNode config = Catalogue("GetAdsData")?["adsConfig"]?.AsArray().FirstOrDefault(c => (int)c["id"] == adType);
            if (config == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No reward for ad " + adType);
            int claimed = adsClaimed.GetValueOrDefault(adType);
            if (claimed >= (int)config["limit"]) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Ad limit reached");
            adsClaimed[adType] = claimed + 1;
            if (adType == RewardedVideo && lastRound != null)
            {
                AddRoundProfit(lastRound.Value.Experience * 2, lastRound.Value.SoftMoney * 2);
                lastRound = null;
            }
            else AddAll(config["rewards"]?.AsArray());
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // Each ad's state: offered (while under its limit, at its chance in percent), rewards claimed, limit, rewards.
        private JsonNode AdsStates()
        {
            var states = new JsonArray();
            foreach (JsonNode config in Catalogue("GetAdsData")?["adsConfig"]?.AsArray() ?? new JsonArray())
            {
                int claimed = adsClaimed.GetValueOrDefault((int)config["id"]), limit = (int)config["limit"];
                states.Add(new JsonObject
                {
                    ["id"] = (int)config["id"],
                    ["state"] = claimed < limit && random.Next(100) < (int)config["chance"],
                    ["requests"] = claimed,
                    ["maxRequests"] = limit,
                    ["rewards"] = config["rewards"]?.DeepClone(),
                });
            }
            return new JsonObject { ["adsStates"] = states };
        }

        // A store purchase of a product in the in-app catalogue gives the product's rewards, once a purchase token.
        private JsonNode CommitInAppPurchase(string productId, string token, out int errorCode, out string errorMessage)
        {
            JsonNode product = Catalogue("GetInAppPurchaseData")?["inAppPurchaseProducts"]?.AsArray().FirstOrDefault(p => (string)p["androidStoreProductId"] == productId);
            if (product == null || string.IsNullOrEmpty(token)) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown purchase " + productId);
            if (committedPurchases.Add(token))
                foreach (JsonNode id in product["rewardProfitIds"]?.AsArray() ?? new JsonArray())
                    AddAll(new JsonArray(Catalogue("GetRewardsData")["rewards"].AsArray().First(r => (int)r["id"] == (int)id).DeepClone()));
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // Takes the spin (or respin) price and gives a slot picked by weight.
        private JsonNode Spin(int machineId, bool respin, out int errorCode, out string errorMessage)
        {
            JsonNode machine = Catalogue("GetSlotMachinesData")?["slotMachineConfigs"]?.AsArray().FirstOrDefault(m => (int)m["id"] == machineId);
            if (machine == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown slot machine " + machineId);
            JsonArray price = machine[respin ? "respinPrice" : "spinPrice"]?.AsArray();
            if (!CanPay(price)) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Not enough to spin");
            foreach (JsonNode p in price ?? new JsonArray()) Add((string)p["entityType"], (int)p["entityId"], -(int)p["entityCount"]);
            JsonArray slots = machine["slots"].AsArray();
            int roll = random.Next(Math.Max(1, slots.Sum(s => (int)s["slotWeight"])));
            JsonNode slot = slots.First(s => (roll -= (int)s["slotWeight"]) < 0 || s == slots.Last());
            AddAll(slot["rewards"]?.AsArray());
            errorCode = 0;
            errorMessage = null;
            return new JsonObject { ["slot"] = slot.DeepClone() };
        }

        // A rating table (with mineOnly, only the account's row), its countdown running.
        private JsonNode Rating(string type, bool mineOnly, out int errorCode, out string errorMessage)
        {
            JsonNode rating = Data["ratings"]?[type ?? string.Empty];
            if (rating == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown rating " + type);
            JsonObject answer = rating.DeepClone().AsObject();
            answer["countdownInSeconds"] = Left(rating["countdownInSeconds"]);
            if (mineOnly) answer["ratingItems"] = new JsonArray(rating["ratingItems"].AsArray().Where(i => (bool?)i["me"] == true).Select(i => i.DeepClone()).ToArray());
            errorCode = 0;
            errorMessage = null;
            return answer;
        }

        // A finished tournament: the rewards of the account's place are added and its row leaves the table.
        private JsonNode FinishRating(string type, out int errorCode, out string errorMessage)
        {
            JsonNode rating = Data["ratings"]?[type ?? string.Empty];
            if (rating == null || Left(rating["countdownInSeconds"]) != 0) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No finished rating " + type);
            JsonArray items = rating["ratingItems"].AsArray();
            JsonNode mine = items.FirstOrDefault(i => (bool?)i["me"] == true);
            if (mine == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No place in rating " + type);
            int position = (int)mine["position"];
            JsonNode tier = rating["ratingRewardsData"].AsArray().FirstOrDefault(t => (int)t["topPosition"] <= position && position <= (int)t["bottomPosition"]);
            foreach (JsonNode id in tier?["rewardsIds"]?.AsArray() ?? new JsonArray()) AddAll(new JsonArray(Reward((int)id).DeepClone()));
            items.Remove(mine);
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // Sets the tutorial's state (a tutorial not listed yet is added) and answers the tutorial data.
        private JsonNode CompleteTutorial(string type, string state)
        {
            JsonArray tutorials = Account["tutorial"]["tutorials"].AsArray();
            JsonNode tutorial = tutorials.FirstOrDefault(t => (string)t["type"] == type);
            if (tutorial == null) tutorials.Add(new JsonObject { ["type"] = type, ["state"] = state });
            else tutorial["state"] = state;
            return Account["tutorial"].DeepClone();
        }

        // Raises a held skin one level (one more Skin entity) when its cards (InventorySkinLevel) reach the
        // cards of every level up to the next one in the skin catalogue.
        private JsonNode UpgradeSkin(int id, out int errorCode, out string errorMessage)
        {
            int level = Count("Skin", id);
            JsonNode[] levels = (Catalogue("GetSkinData")?["skins"]?.AsArray() ?? new JsonArray()).Where(s => (int)s["id"] == id).ToArray();
            if (level == 0 || !levels.Any(s => (int)s["skinLevel"] == level + 1))
                return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No level to reach for skin " + id);
            int cards = levels.Where(s => (int)s["skinLevel"] <= level + 1).Sum(s => (int)s["levelRequiredCardsCount"]);
            if (Count("InventorySkinLevel", id) < cards) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Not enough cards");
            Add("Skin", id, 1);
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // Gives a weapon of the catalogue not held yet (a festival's weapon upgrade) for its price in its money type.
        private JsonNode UpgradeWeapon(int id, out int errorCode, out string errorMessage)
        {
            JsonNode weapon = Catalogue("GetWeaponData")?["weapons"]?.AsArray().FirstOrDefault(w => (int)w["id"] == id);
            if (weapon == null || Count("Weapon", id) > 0) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No weapon to get " + id);
            int moneyType = (int)weapon["moneyType"], price = (int)weapon["price"];
            if (Count(Money, moneyType) < price) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Not enough money");
            Add(Money, moneyType, -price);
            Add("Weapon", id, 1);
            errorCode = 0;
            errorMessage = null;
            return Account.DeepClone();
        }

        // The offers with time left, and how much.
        private JsonNode ActiveOffers() => new JsonObject
        {
            ["activeOffers"] = new JsonArray(Data["activeOffers"].AsArray().Where(o => Left(o["secondsLeft"]) > 0)
                .Select(o => { JsonNode c = o.DeepClone(); c["secondsLeft"] = Left(o["secondsLeft"]); return c; }).ToArray()),
        };

        // Takes a held lootbox and gives, for each rarity whose chance comes up, its count of cards (PERK) of a
        // perk of that rarity picked at random; answers the account with the cards given.
        private JsonNode OpenLootbox(int id, out int errorCode, out string errorMessage)
        {
            JsonNode box = Catalogue("GetLootboxes")?["lootboxes"]?.AsArray().FirstOrDefault(b => (int)b["boxId"] == id);
            if (box == null) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "Unknown lootbox " + id);
            if (Count("Lootbox", id) < 1) return Refuse(out errorCode, out errorMessage, StandInServer.InvalidRequestError, "No lootbox " + id + " held");
            Add("Lootbox", id, -1);
            JsonNode[] perks = (Catalogue("GetPerksData")?["perks"]?.AsArray() ?? new JsonArray()).ToArray();
            var rewards = new JsonArray();
            string[] rarities = { "common", "rare", "legend" };
            for (int rarity = 0; rarity < rarities.Length; rarity++)
            {
                int[] ids = perks.Where(p => (int)p["rarity"] == rarity).Select(p => (int)p["id"]).Distinct().ToArray();
                int count = (int)box[rarities[rarity] + "PerksCount"];
                if (ids.Length == 0 || count <= 0 || random.Next(100) >= (int)box[rarities[rarity] + "DropPercent"]) continue;
                var card = new JsonObject { ["entityType"] = "PERK", ["entityId"] = ids[random.Next(ids.Length)], ["entityCount"] = count };
                AddAll(new JsonArray(card.DeepClone()));
                rewards.Add(card);
            }
            JsonObject answer = Account.DeepClone().AsObject();
            answer["rewards"] = rewards;
            answer["showAds"] = (bool?)box["showAds"] ?? false;
            errorCode = 0;
            errorMessage = null;
            return answer;
        }

        private int FreeGiftCooldown() => Math.Max(0, (int)Math.Ceiling((nextFreeGift - DateTime.UtcNow).TotalSeconds));

        // A ready gift: its reward ids, and the cooldown starts; otherwise no rewards.
        private JsonNode OpenFreeGift()
        {
            JsonObject gift = Data["freeGift"].AsObject();
            var ids = new JsonArray();
            if (FreeGiftCooldown() == 0)
            {
                ids = gift["rewardsIds"].DeepClone().AsArray();
                nextFreeGift = DateTime.UtcNow.AddSeconds((int)gift["cooldownSeconds"]);
                lastFreeGift = new JsonArray(ids.Select(id => Catalogue("GetRewardsData")["rewards"].AsArray().First(r => (int)r["id"] == (int)id).DeepClone()).ToArray());
            }
            return new JsonObject { ["rewardsIds"] = ids };
        }
    }
}
