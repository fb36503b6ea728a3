// Stand-in for the GameSparks cloud: a local backend that keeps every player's data in GameSparks.json under
// persistentDataPath and answers each request from that data, the request and the catalogue (catalogue.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks
{
    /// <summary> Lives on a hidden object, as the SDK's client does, so a reset engine gets a fresh client. </summary>
    public class GSBackend : MonoBehaviour
    {
        private class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }

        private static GSBackend current;
        private static Dictionary<string, object> catalogue;
        private string folder;
        private Dictionary<string, object> store;
        private bool paid;
        private readonly System.Random random = new System.Random();
        private readonly List<Action<bool>> told = new List<Action<bool>>();
        internal string UserId;
        internal bool Available;
        internal Action<bool> AvailableHandlers;
        private bool offline;

        internal static GSBackend Current
        {
            get
            {
                if (current == null || current.folder != Application.persistentDataPath || Array.IndexOf(FindObjectsOfType<GSBackend>(), current) < 0)
                {
                    if (current != null)
                    {
                        Destroy(current.gameObject);
                    }
                    var host = new GameObject();
                    host.name = "GameSparks";
                    DontDestroyOnLoad(host);
                    current = host.AddComponent<GSBackend>();
                    current.folder = Application.persistentDataPath;
                    current.store = File.Exists(current.FilePath) ? (Dictionary<string, object>)Plain(JsonDocument.Parse(File.ReadAllText(current.FilePath)).RootElement) : new Dictionary<string, object>();
                }
                return current;
            }
        }

        /// <summary> Test-only: the next Google Play receipt counts as paid. </summary>
        public static void PayNextPurchase()
        {
            Current.paid = true;
        }

        /// <summary> Host-only: the server cannot be reached; the client comes up unavailable and every request fails. </summary>
        public static bool Offline
        {
            get { return Current.offline; }
            set { Current.offline = value; }
        }

        /// <summary> The signed-in player's stored data (balance, ranking, general, deck, blacksmith, caravan, heroes). </summary>
        public static GSData PlayerData
        {
            get { return new GSData(Current.Data); }
        }

        private string FilePath => string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, "GameSparks.json");
        private static Dictionary<string, object> Catalogue => catalogue ?? (catalogue = (Dictionary<string, object>)Plain(JsonDocument.Parse(typeof(GSBackend).Assembly.GetManifestResourceStream(typeof(GSBackend).Assembly.GetManifestResourceNames().First(n => n.EndsWith("GameSparks.catalogue.json")))).RootElement));
        private Dictionary<string, object> Data => Obj(Obj(Obj(store, "players"), UserId), "data");
        private static DateTime Now => DateTime.UtcNow;

        internal void SetAvailableHandlers(Action<bool> handlers)
        {
            AvailableHandlers = handlers;
            EngineHost.NextFrame(() =>
            {
                Available = !offline;
                foreach (Action<bool> handler in (AvailableHandlers == null ? new Delegate[0] : AvailableHandlers.GetInvocationList()).Except(told).ToList())
                {
                    told.Add(handler);
                    handler(Available);
                }
            });
        }

        internal void Reconnect()
        {
            told.Clear();
            SetAvailableHandlers(AvailableHandlers);
        }

        internal static string Date(DateTime time) => time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        private static DateTime Date(object text) => DateTime.Parse((string)text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        private static Dictionary<string, object> Obj(Dictionary<string, object> parent, string key) => (Dictionary<string, object>)(parent.ContainsKey(key) ? parent[key] : (parent[key] = new Dictionary<string, object>()));
        private static List<object> List(Dictionary<string, object> parent, string key) => (List<object>)parent[key];
        private static Dictionary<string, object> At(Dictionary<string, object> parent, string key, int index) => index >= 0 && index < List(parent, key).Count ? (Dictionary<string, object>)List(parent, key)[index] : throw new Refused("index out of range: " + key);
        private static double Num(Dictionary<string, object> parent, string key) => Convert.ToDouble(parent[key]);
        private static double Meta(string key) => Num(Obj(Catalogue, "metadata"), key);
        private static Dictionary<string, object> Section(params object[] pairs) => Enumerable.Range(0, pairs.Length / 2).ToDictionary(i => (string)pairs[2 * i], i => Clone(pairs[2 * i + 1]));

        private static object Clone(object value) => value is Dictionary<string, object> d ? d.ToDictionary(p => p.Key, p => Clone(p.Value)) : value is List<object> l ? l.Select(Clone).ToList() : value;

        private static object Plain(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Plain).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };

        private static int Int(GSData request, string key) => request.GetInt(key) ?? throw new Refused("missing " + key);

        /// <summary> The response object of one request: its fields, or {error: {...}} when it is refused. </summary>
        internal IDictionary<string, object> Answer(string requestType, GSData request)
        {
            var saved = Clone(store);
            try
            {
                var answer = offline ? throw new Refused("NOCONNECTION")
                    : requestType == "DeviceAuthenticationRequest" ? DeviceAuthentication()
                    : requestType == "FacebookConnectRequest" ? FacebookConnect(request)
                    : UserId == null ? throw new Refused("NOTAUTHORIZED")
                    : requestType == "LogEventRequest" ? new Dictionary<string, object> { ["scriptData"] = LogEvent(request.GetString("eventKey"), request) }
                    : requestType == "ChangeUserDetailsRequest" ? Set(Obj(Obj(store, "players"), UserId), "displayName", request.GetString("displayName"))
                    : requestType == "GetPropertyRequest" && request.GetString("propertyShortCode") == "GENERAL_METADATA" ? Section("property", Obj(Catalogue, "metadata"))
                    : requestType == "GooglePlayBuyGoodsRequest" && paid ? Section("currenciesAdded", Goods(request))
                    : requestType == "GooglePlayBuyGoodsRequest" ? throw new Refused("unpaid")
                    : throw new Refused("unknown request " + requestType);
                if (requestType == "GooglePlayBuyGoodsRequest")
                {
                    paid = false;
                }
                if (FilePath != null)
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
                }
                return answer;
            }
            catch (Refused e)
            {
                store = (Dictionary<string, object>)saved;
                return Section("error", Section(requestType, e.Message));
            }
        }

        private static Dictionary<string, object> Set(Dictionary<string, object> target, string key, object value)
        {
            target[key] = value;
            return new Dictionary<string, object>();
        }

        /// <summary> The gold and diamonds of the receipt's product in the catalogue; the client credits them with GIVE_CURRENCY. </summary>
        private static Dictionary<string, object> Goods(GSData request)
        {
            var product = JsonDocument.Parse(request.GetString("signedData")).RootElement.GetProperty("productId").GetString();
            var products = Obj(Catalogue, "products");
            return products.ContainsKey(product) ? ((Dictionary<string, object>)products[product]).Where(p => Convert.ToDouble(p.Value) > 0).ToDictionary(p => p.Key, p => p.Value) : throw new Refused("unknown product " + product);
        }

        private Dictionary<string, object> DeviceAuthentication()
        {
            if (!store.ContainsKey("device"))
            {
                // The device id is a random value kept in the store. The SDK's
                // DeviceAuthenticationRequest sends the device's own id instead, and this stub's
                // request has no setter for one.
                store["device"] = Guid.NewGuid().ToString("N");
            }
            return SignIn(Obj(store, "devices"), (string)store["device"]);
        }

        /// <summary> Switches to the player linked to the token, else links it to the signed-in player, else makes a new one. </summary>
        private Dictionary<string, object> FacebookConnect(GSData request)
        {
            var links = Obj(store, "facebook");
            // The token is used as is as the link key and is never checked with Facebook, unlike
            // the service, which resolves it to the Facebook account. So a new token for the same
            // account makes a new link and a new player.
            var token = request.GetString("accessToken") ?? throw new Refused("missing accessToken");
            if (links.ContainsKey(token) && request.GetBoolean("switchIfPossible") != true && (string)links[token] != UserId)
            {
                throw new Refused("ACCOUNT_ALREADY_LINKED");
            }
            if (!links.ContainsKey(token) && UserId != null && request.GetBoolean("doNotLinkToCurrentPlayer") != true)
            {
                links[token] = UserId;
            }
            return SignIn(links, token);
        }

        private Dictionary<string, object> SignIn(Dictionary<string, object> links, string key)
        {
            bool newPlayer = !links.ContainsKey(key);
            if (newPlayer)
            {
                links[key] = Guid.NewGuid().ToString("N").Substring(0, 24);
                Obj(Obj(store, "players"), (string)links[key])["data"] = Clone(Catalogue["newPlayer"]);
            }
            UserId = (string)links[key];
            var player = Obj(Obj(store, "players"), UserId);
            return new Dictionary<string, object> { ["userId"] = UserId, ["displayName"] = player.ContainsKey("displayName") ? player["displayName"] : null, ["newPlayer"] = newPlayer };
        }

        private void Pay(string currency, double amount)
        {
            var balance = Obj(Data, "balance");
            if (Num(balance, currency) < amount)
            {
                throw new Refused("not enough " + currency);
            }
            balance[currency] = Num(balance, currency) - amount;
        }

        private void Pay(Dictionary<string, object> price, double times = 1)
        {
            Pay("gold", Num(price, "gold") * times);
            Pay("diamond", Num(price, "diamond") * times);
        }

        /// <summary> Rushing costs the hours left times the hourly price, floored, at least 1 diamond. </summary>
        private void PayRush(DateTime ready, string hourPrice)
        {
            Pay("diamond", Math.Max(1, Math.Floor((ready - Now).TotalHours * Meta(hourPrice))));
        }

        /// <summary> Applies what time has done since the last request: a new caravan and new battle rewards. </summary>
        private void Tick()
        {
            var caravan = Obj(Data, "caravan");
            if (Date(caravan["refreshedTime"]).AddSeconds(Meta("caravanRefreshInterval")) <= Now)
            {
                RollCaravan(true);
            }
            var general = Obj(Data, "general");
            if (Date(general["rewardsLastRefresh"]).AddDays(Meta("battleRewardsRefreshInterval")) <= Now)
            {
                general["rewardsWin"] = 0.0;
                general["rewardsLastRefresh"] = Date(Now);
            }
        }

        /// <summary> Two heroes for hire and the chest (hero 999), all on offer again. </summary>
        private void RollCaravan(bool videoAgain)
        {
            var caravan = Obj(Data, "caravan");
            var heroes = Obj(Catalogue, "heroes").Keys.Where(k => k != "999").ToList();
            caravan["refreshedTime"] = Date(Now);
            caravan["canUseVideo"] = videoAgain || (bool)caravan["canUseVideo"];
            caravan["slots"] = new List<object>
            {
                Section("heroID", double.Parse(heroes[random.Next(heroes.Count)]), "isActive", true),
                Section("heroID", double.Parse(heroes[random.Next(heroes.Count)]), "isActive", true),
                Section("heroID", 999.0, "isActive", true)
            };
        }

        /// <summary> A forge's job is done once rushed or once its booster's interval has passed. </summary>
        private static bool ForgeDone(Dictionary<string, object> forge) => (bool)forge["canCollect"] || ForgeReady(forge) <= Now;
        private static DateTime ForgeReady(Dictionary<string, object> forge) => Date(forge["boosterPurchaseTime"]).AddSeconds(Num(At(Obj(Catalogue, "metadata"), "forgeBoosters", (int)Num(forge, "boosterType")), "interval"));

        private Dictionary<string, object> Forge(GSData request, bool unlocked, bool busy)
        {
            var forge = At(Obj(Data, "blacksmith"), "forges", Int(request, "forgeIndex"));
            if ((bool)forge["isUnlocked"] != unlocked || (Num(forge, "boosterType") >= 0) != busy)
            {
                throw new Refused("forge not ready");
            }
            return forge;
        }

        private Dictionary<string, object> Reply(params string[] sections) => sections.ToDictionary(s => s, s => Clone(Data[s]));
        private Dictionary<string, object> ReplyData(params string[] sections) => Section("data", sections.ToDictionary(s => s, s => Data[s]));

        /// <summary> The scriptData of one event: the event's effect on the player's data, then the sections the caller reads. </summary>
        private Dictionary<string, object> LogEvent(string key, GSData request)
        {
            if (key != "NEW_PLAYER_CREATE")
            {
                Tick();
            }
            var deck = Obj(Data, "deck");
            var heroes = Obj(Data, "heroes");
            var caravan = Obj(Data, "caravan");
            switch (key)
            {
                case "NEW_PLAYER_CREATE":
                    // A fresh start; firstPlay is true in this reply only, so the next start skips the tutorial.
                    Obj(Obj(store, "players"), UserId)["data"] = Clone(Catalogue["newPlayer"]);
                    Tick();
                    var created = ReplyData("deck", "blacksmith", "caravan", "general", "heroes");
                    created["balance"] = Clone(Data["balance"]);
                    Obj(Data, "general")["firstPlay"] = false;
                    return created;
                case "REQUEST_PLAYER_DATA":
                    var address = request.GetString("adress");
                    if (address == "all")
                    {
                        var all = ReplyData("general", "deck", "blacksmith", "caravan", "heroes");
                        all["ranking"] = Clone(Data["ranking"]);
                        return all;
                    }
                    return Data.ContainsKey(address ?? "") && address != "ranking" ? Section("data", Data[address]) : throw new Refused("unknown adress " + address);
                case "GIVE_CURRENCY":
                case "DEBIT_CURRENCY":
                    foreach (var currency in new[] { "gold", "diamond" }.Where(request.ContainsKey))
                    {
                        var amount = Int(request, currency);
                        Pay(currency, amount < 0 ? throw new Refused("negative amount") : key == "GIVE_CURRENCY" ? -amount : amount);
                    }
                    return (Dictionary<string, object>)Clone(Data["balance"]);
                case "CHANGE_TEAM":
                    var selected = request.GetIntList("selected") ?? throw new Refused("missing selected");
                    if (selected.Count != 6 || selected.Any(i => i < -1 || i >= List(heroes, "allHeroes").Count) || request.GetString("faction") == null)
                    {
                        throw new Refused("bad team");
                    }
                    heroes["selectedIndexes"] = selected.Select(i => (object)(double)i).ToList();
                    heroes["chosenFaction"] = request.GetString("faction");
                    return Section("data", heroes);
                case "REQUEST_CARD_STATS":
                case "REQUEST_HERO_STATS":
                    var stats = Obj(Catalogue, key == "REQUEST_CARD_STATS" ? "cards" : "heroes");
                    var id = Int(request, key == "REQUEST_CARD_STATS" ? "cardID" : "heroID").ToString();
                    return stats.ContainsKey(id) ? Section(key == "REQUEST_CARD_STATS" ? "cardModel" : "heroStats", stats[id]) : throw new Refused("unknown id " + id);
                case "PURCHASE_CARAVAN_SLOT":
                    var slot = At(caravan, "slots", Int(request, "slotIndex"));
                    if (!(bool)slot["isActive"])
                    {
                        throw new Refused("slot already bought");
                    }
                    slot["isActive"] = false;
                    var slotHero = Num(slot, "heroID");
                    if (slotHero == 999)
                    {
                        Pay((Dictionary<string, object>)Catalogue["chestReward"], -1);
                        var chest = Reply("caravan", "balance");
                        chest["result"] = "chest";
                        return chest;
                    }
                    Pay("gold", Num(Obj(Obj(Catalogue, "heroes"), slotHero.ToString()), "price"));
                    List(heroes, "allHeroes").Add(Section("heroID", slotHero));
                    var hired = Reply("caravan", "heroes", "balance");
                    hired["result"] = "hero";
                    return hired;
                case "RUSH_CARAVAN":
                    if (request.GetString("video") == "true")
                    {
                        if (!(bool)caravan["canUseVideo"])
                        {
                            throw new Refused("video already used");
                        }
                        caravan["canUseVideo"] = false;
                        caravan["videoWatchedAt"] = Date(Now);
                    }
                    else
                    {
                        PayRush(Date(caravan["refreshedTime"]).AddSeconds(Meta("caravanRefreshInterval")), "caravanRushHourPrice");
                    }
                    RollCaravan(false);
                    return Reply("caravan", "balance");
                case "ADD_HERO":
                    var heroId = Int(request, "heroId");
                    if (heroId == 999 || !Obj(Catalogue, "heroes").ContainsKey(heroId.ToString()))
                    {
                        throw new Refused("unknown hero");
                    }
                    List(heroes, "allHeroes").Add(Section("heroID", (double)heroId));
                    return Reply("heroes", "caravan");
                case "UPDATE_SELECTED_DECK":
                    At(deck, "decks", Int(request, "deckIndex"));
                    deck["selectedDeck"] = (double)Int(request, "deckIndex");
                    return Reply("deck");
                case "UPDATE_DECK_INDEXES":
                    var cards = request.GetIntList("newCards") ?? throw new Refused("missing newCards");
                    if (cards.Count != List(At(deck, "decks", Int(request, "deckIndex")), "cardData").Count || cards.Any(i => i < -1 || i >= List(deck, "allCards").Count))
                    {
                        throw new Refused("bad deck");
                    }
                    At(deck, "decks", Int(request, "deckIndex"))["cardData"] = cards.Select(i => (object)(double)i).ToList();
                    return Reply("deck");
                case "SET_DECK_NAME":
                    At(deck, "decks", Int(request, "deckIndex"))["name"] = request.GetString("name") ?? throw new Refused("missing name");
                    return Reply("deck");
                case "UNLOCK_FORGE":
                    var locked = Forge(request, false, false);
                    Pay(At(Catalogue, "forgeUnlockPrices", Int(request, "forgeIndex")));
                    locked["isUnlocked"] = true;
                    return Reply("blacksmith", "balance");
                case "PURCHASE_FORGE_BOOSTER":
                    var idle = Forge(request, true, false);
                    var booster = At(Obj(Catalogue, "metadata"), "forgeBoosters", Int(request, "boosterType"));
                    if (request.GetString("video") != "true")
                    {
                        Pay(Obj(booster, "price"));
                    }
                    idle["boosterType"] = (double)Int(request, "boosterType");
                    idle["boosterPurchaseTime"] = Date(Now);
                    idle["canCollect"] = false;
                    return Reply("blacksmith", "balance");
                case "RUSH_FORGE":
                    var forging = Forge(request, true, true);
                    if (!ForgeDone(forging))
                    {
                        PayRush(ForgeReady(forging), "forgeRushHourPrice");
                    }
                    forging["canCollect"] = true;
                    return Reply("balance", "blacksmith");
                case "COLLECT_FORGE_BOOSTER":
                    var done = Forge(request, true, true);
                    if (!ForgeDone(done))
                    {
                        throw new Refused("still forging");
                    }
                    var count = Convert.ToInt32(List(Catalogue, "boosterCards")[(int)Num(done, "boosterType")]);
                    var ids = Obj(Catalogue, "cards").Keys.ToList();
                    var newCards = Enumerable.Range(0, count).Select(i => (object)Section("cardID", double.Parse(ids[random.Next(ids.Count)]))).ToList();
                    List(deck, "allCards").AddRange(newCards.Select(Clone));
                    done["boosterType"] = -1.0;
                    done["canCollect"] = false;
                    var collected = Reply("balance", "deck", "blacksmith");
                    collected["cards"] = newCards;
                    return collected;
                case "BREAK_CARDS":
                    var owned = List(deck, "allCards");
                    var indexes = (request.GetIntList("cardsIndexes") ?? new List<int>()).Distinct().OrderByDescending(i => i).ToList();
                    var cardId = Int(request, "cardID");
                    if (indexes.Count == 0 || indexes.Any(i => i < 0 || i >= owned.Count || Num((Dictionary<string, object>)owned[i], "cardID") != cardId))
                    {
                        throw new Refused("bad cards");
                    }
                    foreach (var i in indexes)
                    {
                        owned.RemoveAt(i);
                    }
                    foreach (Dictionary<string, object> d in List(deck, "decks"))
                    {
                        d["cardData"] = List(d, "cardData").Select(x => Convert.ToInt32(x)).Select(x => (object)(double)(indexes.Contains(x) || x < 0 ? -1 : x - indexes.Count(r => r < x))).ToList();
                    }
                    var broken = List(deck, "brokenAmounts").Cast<Dictionary<string, object>>().FirstOrDefault(b => Num(b, "cardID") == cardId);
                    if (broken == null)
                    {
                        List(deck, "brokenAmounts").Add(broken = Section("cardID", (double)cardId, "nBroken", 0.0));
                    }
                    var before = Num(broken, "nBroken");
                    broken["nBroken"] = before + indexes.Count;
                    foreach (Dictionary<string, object> tier in List(Obj(Catalogue, "metadata"), "breakCards"))
                    {
                        if (before < Num(tier, "amountNeeded") && Num(tier, "amountNeeded") <= before + indexes.Count)
                        {
                            Pay(Obj(tier, "reward"), -1);
                        }
                    }
                    return Reply("deck", "balance");
                case "SEND_BATTLE_RESULT":
                    var result = request.GetString("result");
                    if (result != "victory" && result != "defeat")
                    {
                        throw new Refused("bad result");
                    }
                    var players = Obj(store, "players");
                    foreach (var player in new[] { "player_1", "player_2" })
                    {
                        var playerId = request.GetString(player) ?? "";
                        if (players.ContainsKey(playerId))
                        {
                            var ranking = Obj(Obj(Obj(players, playerId), "data"), "ranking");
                            bool won = (player == "player_1") == (result == "victory");
                            ranking["stars"] = Math.Max(0, Num(ranking, "stars") + (won ? 1 : -1));
                            ranking["lastWin"] = won;
                            ranking["matchesWon"] = Num(ranking, "matchesWon") + (won ? 1 : 0);
                        }
                    }
                    return Reply("ranking");
                case "COLLECT_BATTLE_REWARD":
                    var general = Obj(Data, "general");
                    var reward = At(general, "rewards", (int)Num(general, "rewardsWin"));
                    Pay(reward, -1);
                    general["rewardsWin"] = Num(general, "rewardsWin") + 1;
                    return Reply("general", "balance");
                default:
                    throw new Refused("unknown event " + key);
            }
        }
    }
}
