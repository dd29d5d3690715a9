#!/usr/bin/env python3
"""Builds stories_sqlite.db, the tables the game reads at startup (SqliteDataManager.CopyDbFile).

Run:  python3 StreamingAssets/make_db.py   (writes stories_sqlite.db and Sqlite_Version.txt next to it)

How the readers read (src/SqliteDataManager.cs, through Mono.Data.Sqlite):
- Story_table, price: every row is data, columns found by name, INT_* read with GetByte/GetInt32,
  so they have no header row and their INT_* values are stored as integers (GetByte: 0..255).
- Text_localizations: every row is data, read by name with GetString (STR_Key, STR_zhTW, STR_zhCN).
- IAP_recharge, Card_collection, Invitation, IPA_30Dcard, Config, Push: row 0 is a header row of label
  text that the reader skips; the other rows are read by column index with GetString and int.Parse,
  so every cell is stored as TEXT.
The stories are 101..103; story 100 is the prelude (its title, card and outfits are looked up by fixed
names in src/, and it is not in Story_table, because the home list and the album add it on their own).
"""
import os
import sqlite3

HERE = os.path.dirname(os.path.abspath(__file__))
DB = os.path.join(HERE, "stories_sqlite.db")
DB_VERSION = "1"   # what the asset server serves as Android/Sqlite/Sqlite_Version.txt

# ---------------------------------------------------------------- stories
# (INT_ID, story id, chapters, zh-TW title, zh-CN title, zh-TW intro, zh-CN intro). Fourteen chapters a story, as the code
# counts on (NextLevelTest and EndTitle end a story after chapter 14).
STORIES = [
    (1, 101, 14, "咖啡店的約定", "咖啡店的约定",
     "街角的咖啡店裡，妳遇見了一個特別的人。", "街角的咖啡店里，你遇见了一个特别的人。"),
    (2, 102, 14, "星空下的秘密", "星空下的秘密",
     "畢業前的夏天，一封信改變了一切。", "毕业前的夏天，一封信改变了一切。"),
    (3, 103, 14, "雨天的車站", "雨天的车站",
     "一場大雨，讓兩個陌生人困在同一個車站。", "一场大雨，让两个陌生人困在同一个车站。"),
]
PRELUDE = (100, "序章", "序章", "一切從這裡開始。", "一切从这里开始。")

CARD_TYPES = 14   # CollectionDetailPanel always shows card groups (Type) 1..14 for a story


def chapter_cost(chapter):
    return 0 if chapter == 1 else 1   # coffee to open a chapter; the first is free


# ---------------------------------------------------------------- texts
TEXTS = {
    # UI
    "LC_UI_All": ("全部", "全部"),
    "LC_UI_Binding_Diamonds": ("綁定Facebook帳號可獲得{0}鑽石", "绑定Facebook账号可获得{0}钻石"),
    "LC_UI_Confirm": ("確定", "确定"),
    "LC_UI_Continue": ("繼續", "继续"),
    "LC_UI_DownTips_gp": ("有新版本了，請到Google Play更新。", "有新版本了，请到Google Play更新。"),
    "LC_UI_FB_Logout": ("登出Facebook", "登出Facebook"),
    "LC_UI_FB_Tip": ("這個Facebook帳號已有遊戲紀錄，要切換過去嗎？", "这个Facebook账号已有游戏记录，要切换过去吗？"),
    "LC_UI_Free": ("免費", "免费"),
    "LC_UI_GetDiamonds": ("獲得{0}鑽石", "获得{0}钻石"),
    "LC_UI_Goto": ("前往", "前往"),
    "LC_UI_GuestID": ("訪客ID：", "访客ID："),
    "LC_UI_Initialization": ("初始化中…", "初始化中…"),
    "LC_UI_LessCoffee": ("咖啡不足", "咖啡不足"),
    "LC_UI_Link_not": ("無網路", "无网络"),
    "LC_UI_Load_error": ("載入失敗", "载入失败"),
    "LC_UI_Load_scene": ("載入中…", "载入中…"),
    "LC_UI_Maintain": ("伺服器維護中，請稍後再試。", "服务器维护中，请稍后再试。"),
    "LC_UI_NewIntroduction": ("最新上架", "最新上架"),
    "LC_UI_RecentlyGame": ("最近遊玩", "最近游玩"),
    "LC_UI_Relink": ("重新連線", "重新连线"),
    "LC_UI_Restart": ("重新開始", "重新开始"),
    "LC_UI_Slow_network": ("網路連線不穩定", "网络连接不稳定"),
    "LC_UI_StartAtOnce": ("立即開始", "立即开始"),
    "LC_UI_SuccessTip": ("綁定成功", "绑定成功"),
    "LC_UI_WatchGetDiamonds": ("看一段影片，獲得{0}鑽石", "看一段视频，获得{0}钻石"),
    "LC_UI_We_Logout": ("登出", "登出"),
    # invites
    "LC_INVITE_Code": ("我的邀請碼：", "我的邀请码："),
    "LC_INVITE_Complete": ("已完成", "已完成"),
    "LC_INVITE_Copy_success": ("已複製", "已复制"),
    "LC_INVITE_Error": ("邀請碼無效", "邀请码无效"),
    "LC_INVITE_Input": ("輸入好友的邀請碼", "输入好友的邀请码"),
    "LC_INVITE_Schedule": ("收集進度", "收集进度"),
    "LC_INVITE_Success": ("輸入成功", "输入成功"),
    "LC_INVITE_Success_input": ("已輸入邀請碼", "已输入邀请码"),
    # shop and month card
    "LC_IAP_Diamond": ("鑽石×", "钻石×"),
    "LC_IAP_Coffee": ("咖啡×", "咖啡×"),
    "LC_IAP_Desc_Diamond": ("用來做選擇與換裝", "用来做选择与换装"),
    "LC_IAP_Desc_Coffee": ("用來開啟新章節", "用来开启新章节"),
    "LC_IAP_Flag_Hot": ("熱賣", "热卖"),
    "LC_IAP_Flag_Best": ("超值", "超值"),
    "LC_IAP_Bonus_10": ("多送10%", "多送10%"),
    "LC_IAP_Bonus_20": ("多送20%", "多送20%"),
    "LC_IAP_Monthcard_1": ("月卡", "月卡"),
    "LC_IAP_Monthcard_Desc": ("30天每天領取", "30天每天领取"),
    "LC_IAP_Monthcard_5": ("領取", "领取"),
    "LC_IAP_Monthcard_10": ("月卡說明", "月卡说明"),
    "LC_IAP_Monthcard_Content": ("購買月卡立即獲得鑽石，之後30天每天還可領取鑽石與咖啡。",
                                 "购买月卡立即获得钻石，之后30天每天还可领取钻石与咖啡。"),
    # outfits (Resources/txt/Fashion_*.txt, STR_TitleKey)
    "LC_FASHION_1": ("日常便服", "日常便服"),
    "LC_FASHION_2": ("休閒套裝", "休闲套装"),
    "LC_FASHION_3": ("晚宴禮服", "晚宴礼服"),
}

# ---------------------------------------------------------------- shop (IAP_recharge)
# Column layout, as src/ShopDataManager.cs names the constructor arguments that ReadShopData passes:
#  0 STR_ID           row id; ActivityItem.ActId = the IPA_30Dcard id of the month card
#  1 INT_PriceLv      price level in table price               ShopItem.PriceLv / ActivityItem.PriceLv
#  2 INT_ItemKind     1 diamond pack, 2 coffee pack            ShopItem.ItemKind / ActivityItem.ItemKind
#  3 INT_Type         1 shop item, 2 activity (month card)     row selector
#  4 STR_Icon         sprite name under Resources/IAP/         IconImgPath
#  5 STR_NameKey      LC key of the label before the amount    ItemName
#  6 INT_GetDiamond   diamonds given                           GetDiamonds
#  7 INT_GetCoffee    coffee given                             GetCoffee
#  8 STR_DescKey      LC key of a short description            ShopItem.Description (activity skips it)
#  9 STR_GplayId      Google Play id after "com.dranonex.lovestory.gp."   GplayId
# 10 INT_IsShowFlag   1 shows the corner flag                  ShopItem.IsShowFlag (activity skips it)
# 11 STR_FlagKey      LC key of the flag text ("0" = none)     ShopItem.FlagContent (activity skips it)
# 12 STR_BonusKey     LC key of the bonus text, "0" hides it   ShopItem.Discount (activity skips it)
# 13 INT_MoreDiamond  extra diamonds included in GetDiamonds   MoreDiamond (nothing reads it)
IAP_COLUMNS = ["STR_ID", "INT_PriceLv", "INT_ItemKind", "INT_Type", "STR_Icon", "STR_NameKey",
               "INT_GetDiamond", "INT_GetCoffee", "STR_DescKey", "STR_GplayId", "INT_IsShowFlag",
               "STR_FlagKey", "STR_BonusKey", "INT_MoreDiamond"]
# The order of the shop rows follows IAPdata.InitSkuList and ChargePanel's fallback price list:
# the n-th shop item uses the n-th store price, and the month card's price is the one right after them.
IAP_ROWS = [
    ("IAP_1", 1, 1, 1, "diamond_1", "LC_IAP_Diamond", 60, 0, "LC_IAP_Desc_Diamond", "diamond010", 0, "0", "0", 0),
    ("IAP_2", 2, 1, 1, "diamond_2", "LC_IAP_Diamond", 200, 0, "LC_IAP_Desc_Diamond", "diamond020", 0, "0", "LC_IAP_Bonus_10", 20),
    ("IAP_3", 3, 1, 1, "diamond_3", "LC_IAP_Diamond", 850, 0, "LC_IAP_Desc_Diamond", "diamond030", 1, "LC_IAP_Flag_Hot", "LC_IAP_Bonus_10", 80),
    ("IAP_4", 4, 1, 1, "diamond_4", "LC_IAP_Diamond", 1800, 0, "LC_IAP_Desc_Diamond", "diamond040", 0, "0", "LC_IAP_Bonus_20", 300),
    ("IAP_5", 5, 1, 1, "diamond_5", "LC_IAP_Diamond", 3800, 0, "LC_IAP_Desc_Diamond", "diamond050", 1, "LC_IAP_Flag_Best", "LC_IAP_Bonus_20", 640),
    ("IAP_6", 1, 2, 1, "coffee_1", "LC_IAP_Coffee", 0, 5, "LC_IAP_Desc_Coffee", "coffee010", 0, "0", "0", 0),
    ("IAP_7", 6, 2, 1, "coffee_2", "LC_IAP_Coffee", 0, 35, "LC_IAP_Desc_Coffee", "coffee020", 1, "LC_IAP_Flag_Hot", "0", 0),
    ("IAP_8", 7, 2, 1, "coffee_3", "LC_IAP_Coffee", 0, 110, "LC_IAP_Desc_Coffee", "coffee030", 0, "0", "LC_IAP_Bonus_10", 0),
    # The month card: ChargePanel buys activityItemList[0].GplayId and treats "package010" as the
    # month card; the 200 diamonds match what ChargePanel.Subscription shows after the purchase.
    ("IAP_9", 6, 1, 2, "monthcard", "LC_IAP_Monthcard_1", 200, 0, "LC_IAP_Monthcard_Desc", "package010", 0, "0", "0", 0),
]

# IPA_30Dcard: month card daily rewards (id = IAP_recharge STR_ID of the activity row)
MONTHCARD_COLUMNS = ["STR_ID", "INT_Diamond", "INT_Coffee", "INT_Days"]
MONTHCARD_ROWS = [("IAP_9", 20, 2, 30)]

# price: level -> US cents (PriceLvManager: INT_USD / 100)
PRICE_ROWS = [(1, 199), (2, 599), (3, 2499), (4, 4999), (5, 9999), (6, 1299), (7, 3999)]

# Invitation: InviteCodeDataManager needs exactly these 5 tiers (friends 5/10/15/25/35, in order),
# and its reward icons are named diamond_icon_30/60/100/200/400.
INVITE_COLUMNS = ["INT_ID", "INT_InviteNum", "INT_Reward"]
INVITE_ROWS = [(1, 5, 30), (2, 10, 60), (3, 15, 100), (4, 25, 200), (5, 35, 400)]

# Push: Notification.OnApplicationPause. Type 1: after INT_TimeSpan seconds; type 2: one of ids 7..13
# is picked at random and sent at INT_SpecifiedTime o'clock three days running; type 3: coffee refilled.
PUSH_COLUMNS = ["INT_ID", "INT_Type", "INT_CofNum", "INT_TimeSpan", "INT_SpecifiedTime", "STR_ContentKey"]
PUSH_ROWS = [
    (1, 1, 0, 86400, 0, ("好久不見，故事還在等妳。", "好久不见，故事还在等你。")),
    (2, 1, 0, 259200, 0, ("新的章節已經準備好了。", "新的章节已经准备好了。")),
    (7, 2, 0, 0, 12, ("午休時間，來看一章吧。", "午休时间，来看一章吧。")),
    (8, 2, 0, 0, 19, ("晚餐後，繼續妳的故事。", "晚餐后，继续你的故事。")),
    (9, 2, 0, 0, 20, ("今晚他有話想對妳說。", "今晚他有话想对你说。")),
    (10, 2, 0, 0, 21, ("睡前再讀一章？", "睡前再读一章？")),
    (11, 2, 0, 0, 12, ("今天的免費鑽石還沒領喔。", "今天的免费钻石还没领哦。")),
    (12, 2, 0, 0, 19, ("大家都在等妳的選擇。", "大家都在等你的选择。")),
    (13, 2, 0, 0, 20, ("故事有了新的發展。", "故事有了新的发展。")),
    (14, 3, 4, 0, 0, ("咖啡已經補滿了！", "咖啡已经补满了！")),
]


def cards():
    """Card_collection rows: (INT_ID, card id, story id, type, pos, content key, title key, image)."""
    rows = []
    # the prelude card (GameCardCollection/CollectionDetailItem use LC_CARD_Content_100_1 and img_100_card_1)
    rows.append(("100_1", "100", 1, 1, "LC_CARD_Content_100_1", "LC_CARD_Type_1", "img_100_card_1"))
    for _, sid, _, *_ in STORIES:
        n = 0
        for t in range(1, CARD_TYPES + 1):
            per_type = 2 if (sid == 101 and t == 1) else 1   # one group holds two cards (Pos 1, 2)
            for pos in range(1, per_type + 1):
                n += 1
                rows.append(("%d_%d" % (sid, n), str(sid), t, pos, "LC_CARD_Content_%d_%d" % (sid, n),
                             "LC_CARD_Type_%d" % t, "img_%d_card_%d" % (sid, n)))
    return [(i + 1,) + r for i, r in enumerate(rows)]


def build_texts(card_rows):
    texts = dict(TEXTS)
    sid, tw, cn, itw, icn = PRELUDE
    texts["LC_STORY_%d_Title" % sid] = (tw, cn)
    texts["LC_STORY_%d_Introduce" % sid] = (itw, icn)
    for _, sid, _, tw, cn, itw, icn in STORIES:
        texts["LC_STORY_%d_Title" % sid] = (tw, cn)
        texts["LC_STORY_%d_Introduce" % sid] = (itw, icn)
    for t in range(1, CARD_TYPES + 1):
        texts["LC_CARD_Type_%d" % t] = ("第%d組" % t, "第%d组" % t)
    for row in card_rows:
        sid, num = row[1].split("_")
        texts[row[5]] = ("回憶卡 %s-%s" % (sid, num), "回忆卡 %s-%s" % (sid, num))
    texts["LC_CARD_Content_100_1"] = ("初次見面", "初次见面")
    for pid, _, _, _, _, (tw, cn) in PUSH_ROWS:
        texts["LC_PUSH_%d" % pid] = (tw, cn)
    return texts


def text_table(cur, name, columns, header, rows):
    """A table read by index after a header row: all cells TEXT, row 0 = header labels."""
    cur.execute('CREATE TABLE "%s" (%s)' % (name, ", ".join('"%s" TEXT' % c for c in columns)))
    ph = ", ".join("?" * len(columns))
    cur.execute('INSERT INTO "%s" VALUES (%s)' % (name, ph), [str(h) for h in header])
    for r in rows:
        assert len(r) == len(columns), (name, r)
        cur.execute('INSERT INTO "%s" VALUES (%s)' % (name, ph), [str(v) for v in r])


def main():
    for p in (DB, DB + "-journal", DB + "-wal", DB + "-shm"):
        if os.path.exists(p):
            os.remove(p)
    con = sqlite3.connect(DB)
    cur = con.cursor()

    # Story_table: no header row, read by column name, INT_* with GetByte.
    cur.execute('CREATE TABLE "Story_table" ("INT_ID" INTEGER, "INT_StoryID" INTEGER, "STR_Image" TEXT, '
                '"STR_TitleKey" TEXT, "STR_IntroduceKey" TEXT, "INT_ChTotal" INTEGER, "INT_CardTotal" INTEGER, '
                '"STR_Card_Image" TEXT)')
    card_rows = cards()
    for iid, sid, chapters, *_ in STORIES:
        ncards = sum(1 for r in card_rows if r[2] == str(sid))
        cur.execute('INSERT INTO "Story_table" VALUES (?,?,?,?,?,?,?,?)',
                    (iid, sid, "img_%d_home" % sid, "LC_STORY_%d_Title" % sid, "LC_STORY_%d_Introduce" % sid,
                     chapters, ncards, "img_%d_cover" % sid))

    # Text_localizations: no header row, read by column name with GetString.
    cur.execute('CREATE TABLE "Text_localizations" ("STR_Key" TEXT, "STR_zhTW" TEXT, "STR_zhCN" TEXT)')
    texts = build_texts(card_rows)
    for k in sorted(texts):
        cur.execute('INSERT INTO "Text_localizations" VALUES (?,?,?)', (k, texts[k][0], texts[k][1]))

    # Config: chapter costs. c1 story id, c2 chapter, c4 coffee cost (c3 is the chapter again, unread).
    config_rows = []
    for _, sid, chapters, *_ in STORIES:
        for ch in range(1, chapters + 1):
            config_rows.append((len(config_rows) + 1, sid, ch, ch, chapter_cost(ch)))
    text_table(cur, "Config", ["INT_ID", "STR_StoryID", "INT_Chapter", "INT_Item", "INT_ChapterCost"],
               ["ID", "StoryID", "Chapter", "Item", "ChapterCost"], config_rows)

    text_table(cur, "IAP_recharge", IAP_COLUMNS, IAP_COLUMNS, IAP_ROWS)
    text_table(cur, "IPA_30Dcard", MONTHCARD_COLUMNS, MONTHCARD_COLUMNS, MONTHCARD_ROWS)
    text_table(cur, "Invitation", INVITE_COLUMNS, INVITE_COLUMNS, INVITE_ROWS)
    text_table(cur, "Push", PUSH_COLUMNS, PUSH_COLUMNS,
               [(i, t, c, s, h, "LC_PUSH_%d" % i) for i, t, c, s, h, _ in PUSH_ROWS])
    text_table(cur, "Card_collection",
               ["INT_ID", "STR_CardID", "STR_StoryID", "INT_Type", "INT_Pos", "STR_ContentKey", "STR_TitleKey", "STR_Image"],
               ["ID", "CardID", "StoryID", "Type", "Pos", "ContentKey", "TitleKey", "Image"], card_rows)

    # price: no header row, INT_Level with GetByte, INT_USD (cents) with GetInt32.
    cur.execute('CREATE TABLE "price" ("INT_Level" INTEGER, "INT_USD" INTEGER)')
    cur.executemany('INSERT INTO "price" VALUES (?,?)', PRICE_ROWS)

    con.commit()
    con.execute("VACUUM")
    con.close()
    with open(os.path.join(HERE, "Sqlite_Version.txt"), "w") as f:
        f.write(DB_VERSION)
    print("wrote", DB, "(%d texts, %d cards)" % (len(texts), len(card_rows)))


if __name__ == "__main__":
    main()
