// Stand-in for the game's servers: the tables of stories_sqlite.db that the servers' answers depend on, read at run time.
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace StandIn.Server
{
    public class ShopProduct
    {
        public string GplayId;
        public string ActId;      // month card: its IPA_30Dcard id
        public int Kind;          // row type: 1 diamond or coffee pack, 2 month card
        public int Diamonds;
        public int Coffee;
    }

    public class MonthCardData
    {
        public string Id;
        public int DailyDiamonds;
        public int DailyCoffee;
        public int Days;
    }

    // Reads the db again whenever the file changes. Tables that are missing read as empty.
    public class GameData
    {
        public readonly string DbPath;
        DateTime loadedStamp = DateTime.MinValue;

        public Dictionary<string, int> ChapterTotals = new Dictionary<string, int>();        // Story_table: story id -> INT_ChTotal
        public Dictionary<string, int> ChapterCosts = new Dictionary<string, int>();         // Config: "story/chapter" -> coffee
        public Dictionary<string, string> CardStories = new Dictionary<string, string>();    // Card_collection: card id -> story id
        public SortedDictionary<int, int> InviteTiers = new SortedDictionary<int, int>();    // Invitation: friends needed -> diamonds
        public List<MonthCardData> MonthCards = new List<MonthCardData>();                  // IPA_30Dcard
        public List<ShopProduct> Products = new List<ShopProduct>();                        // IAP_recharge

        public GameData(string dbPath)
        {
            DbPath = dbPath;
        }

        public bool Exists { get { return DbPath != null && File.Exists(DbPath); } }

        public void Refresh()
        {
            if (!Exists)
                return;
            DateTime stamp = File.GetLastWriteTimeUtc(DbPath);
            if (stamp == loadedStamp)
                return;
            try
            {
                Load();
                loadedStamp = stamp;
            }
            catch (Exception)
            {
                // Being rewritten: read it again on the next request.
            }
        }

        void Load()
        {
            ChapterTotals.Clear(); ChapterCosts.Clear(); CardStories.Clear();
            InviteTiers.Clear(); MonthCards.Clear(); Products.Clear();
            using (var conn = new SqliteConnection("URI=file:" + DbPath))
            {
                conn.Open();
                foreach (var row in Rows(conn, "Story_table", false))
                    ChapterTotals[Col(row, "INT_StoryID")] = Int(Col(row, "INT_ChTotal"));
                foreach (var row in Rows(conn, "Config", true))
                    ChapterCosts[row.Values[1] + "/" + Int(row.Values[2])] = Int(row.Values[4]);
                foreach (var row in Rows(conn, "Card_collection", true))
                    CardStories[row.Values[1]] = row.Values[2];
                foreach (var row in Rows(conn, "Invitation", true))
                    InviteTiers[Int(row.Values[1])] = Int(row.Values[2]);
                foreach (var row in Rows(conn, "IPA_30Dcard", true))
                    MonthCards.Add(new MonthCardData { Id = row.Values[0], DailyDiamonds = Int(row.Values[1]), DailyCoffee = Int(row.Values[2]), Days = Int(row.Values[3]) });
                ReadProducts(conn);
            }
        }

        public int ChapterTotal(string story)
        {
            int n;
            return story != null && ChapterTotals.TryGetValue(story, out n) ? n : 0;
        }

        public int ChapterCost(string story, int chapter)
        {
            int n;
            return ChapterCosts.TryGetValue(story + "/" + chapter, out n) ? n : 0;
        }

        public ShopProduct FindProduct(string gplayId)
        {
            return Products.Find(p => string.Equals(p.GplayId, gplayId, StringComparison.OrdinalIgnoreCase));
        }

        // IAP_recharge as the game reads it (ReadShopData, ShopItem, ActivityItem): row 0 is a header; column 3 is the row type
        // (1 diamond or coffee pack, 2 month card), 0 the month card's IPA_30Dcard id, 6 diamonds, 7 coffee, 9 the Google Play id,
        // 13 the extra diamonds.
        void ReadProducts(SqliteConnection conn)
        {
            foreach (var row in Rows(conn, "IAP_recharge", true))
            {
                string[] v = row.Values;
                if (v.Length < 14)
                    continue;
                Products.Add(new ShopProduct
                {
                    ActId = v[0],
                    Kind = Int(v[3]),
                    Diamonds = Int(v[6]) + Int(v[13]),
                    Coffee = Int(v[7]),
                    GplayId = v[9],
                });
            }
        }

        class Row
        {
            public string[] Names;
            public string[] Values;
        }

        static string Col(Row row, string name)
        {
            int i = Array.IndexOf(row.Names, name);
            return i >= 0 ? row.Values[i] : "";
        }

        static List<Row> Rows(SqliteConnection conn, string table, bool skipHeader)
        {
            var list = new List<Row>();
            try
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM " + table;
                    using (var reader = cmd.ExecuteReader())
                    {
                        bool first = true;
                        while (reader.Read())
                        {
                            if (first && skipHeader) { first = false; continue; }
                            first = false;
                            var row = new Row { Names = new string[reader.FieldCount], Values = new string[reader.FieldCount] };
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row.Names[i] = reader.GetName(i);
                                object o = reader.GetValue(i);
                                row.Values[i] = o == null || o is DBNull ? "" : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            list.Add(row);
                        }
                    }
                }
            }
            catch (SqliteException)
            {
                // A table the data doesn't have yet reads as empty.
            }
            return list;
        }

        static int Int(string s)
        {
            int n;
            if (int.TryParse((s ?? "").Trim(), out n))
                return n;
            double d;
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }
    }
}
