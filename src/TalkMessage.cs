/*
 * Expands tokens of the form $(Key)$ in a talk message into text about the speaking and listening
 * characters. That text covers names, quest talk and titles, dungeon and area names, gift names
 * and prices, introductions, worn accessories and held items. Convert scans the enum in
 * declaration order, replaces every occurrence of the first token it finds, and repeats pass after
 * pass up to 30 times. Each token kind is resolved by a private helper, and numbered tokens get a
 * zero-based index parsed by str2index. Tokens still left go to ConvertMessage.Convert, possibly
 * back to Convert, and trailing whitespace is trimmed last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class TalkMessage
{
    #region Data

    /// <summary>
    /// 変換語
    /// </summary>
    enum msgKeys
    {
        /// <summary>
        /// 話者
        /// </summary>
        MyName,
        /// <summary>
        /// 聴者
        /// </summary>
        YourName,
        /// <summary>
        /// 図書館受付
        /// </summary>
        Library,
        /// <summary>
        /// 酒場受付
        /// </summary>
        Tavern,
        /// <summary>
        /// ダンジョン
        /// </summary>
        dungeon1,
        /// <summary>
        /// The trailing digit is the position: Convert passes str2index of the token to cvtDungeon,
        /// so dungeon1 gives index 0 and dungeon4 gives index 3.
        /// </summary>
        dungeon2,
        dungeon3,
        dungeon4,
        /// <summary>
        /// 今後の旅予定
        /// </summary>
        SpeakGoal,
        /// <summary>
        /// 旅のお土産
        /// </summary>
        TravelGift1,
        /// <summary>
        /// TravelGift1 to 3 name the speaker's picked travel gifts at index 0 to 2, and the Price
        /// keys below price those same gifts at three rates.
        /// </summary>
        TravelGift2,
        TravelGift3,
        /// <summary>
        /// お土産高値
        /// </summary>
        PriceHigh1,
        PriceHigh2,
        PriceHigh3,
        /// <summary>
        /// お土産通常
        /// </summary>
        PriceRegular1,
        PriceRegular2,
        PriceRegular3,
        /// <summary>
        /// お土産低値
        /// </summary>
        PriceLow1,
        PriceLow2,
        PriceLow3,
        /// <summary>
        /// 人を紹介
        /// </summary>
        Introduce0me,
        Introduce1me,
        Introduce2me,
        Introduce0you,
        Introduce1you,
        Introduce2you,
        /// <summary>
        /// 所持品
        /// </summary>
        HavingItem,
        /// <summary>
        /// 聴者家族名
        /// </summary>
        YourFamilyName,
        /// <summary>
        /// 同行を決めたダンジョン
        /// </summary>
        decided_dungeon,
        /// <summary>
        /// 聴者のメガネ
        /// </summary>
        ListenerGlass,
        /// <summary>
        /// 聴者の肩
        /// </summary>
        ListenerShoulder,
        /// <summary>
        /// やってるなにか
        /// </summary>
        Activity,
        /// <summary>
        /// 聴者の頭
        /// </summary>
        ListenerHead,
        /// <summary>
        /// 受者から図書受付前のクエスト受領
        /// </summary>
        PreLibrary,
        /// <summary>
        /// 受者から酒場受付前のクエスト受領
        /// </summary>
        PreTavern,
        /// <summary>
        /// 受者からNPCへのクエスト受領
        /// </summary>
        PreHuman,
        /// <summary>
        /// 受者からNPCへのクエスト情報
        /// </summary>
        Human,
        /// <summary>
        /// Library without a digit and Library1 both resolve to index 0, because str2index returns
        /// 0 both when there is no digit and when the digit is 1.
        /// </summary>
        Library1,
        Library2,
        Library3,
        Tavern1,
        Tavern2,
        Tavern3,
        PreLibrary1,
        PreLibrary2,
        PreLibrary3,
        PreTavern1,
        PreTavern2,
        PreTavern3,
        PreHuman1,
        PreHuman2,
        PreHuman3,
        Human1,
        Human2,
        Human3,
        /// <summary>
        /// NPCクエストの題名(出題時)
        /// </summary>
        Title1,
        Title2,
        Title3,
        /// <summary>
        /// 図書クエストの題名(出題時)
        /// </summary>
        LibTitle1,
        LibTitle2,
        LibTitle3,
        /// <summary>
        /// 酒場クエストの題名(出題時)
        /// </summary>
        TavTitle1,
        TavTitle2,
        TavTitle3,
        /// <summary>
        /// NPCクエストの題名(成果報告)
        /// </summary>
        FinTitle1,
        FinTitle2,
        FinTitle3,
        /// <summary>
        /// 図書クエストの題名(成果報告)
        /// </summary>
        FinLibTitle1,
        FinLibTitle2,
        FinLibTitle3,
        /// <summary>
        /// 酒場クエストの題名(成果報告)
        /// </summary>
        FinTavTitle1,
        FinTavTitle2,
        FinTavTitle3,
        /// <summary>
        /// Declaration order is the order in which Convert tests keys, so these later entries are
        /// replaced only after every earlier key present in the message.
        /// </summary>
        ListenerHip,
        Library4,
        PreLibrary4,
        LibTitle4,
        FinLibTitle4,
        Tavern4,
        PreTavern4,
        TavTitle4,
        FinTavTitle4,
        /// <summary>
        /// GiftFood, GiftLunch and Treat name the speaker's picked food, lunch and sweets at index
        /// 0 to 2; a missing record makes Convert return null.
        /// </summary>
        GiftFood1,
        GiftFood2,
        GiftFood3,
        GiftLunch1,
        GiftLunch2,
        GiftLunch3,
        Treat1,
        Treat2,
        Treat3,
    }

    #endregion

    #region Utils

    /// <summary>
    /// Every token starts with this pair, and Convert checks for it alone to skip messages with no
    /// tokens and to decide whether a further round is needed.
    /// </summary>
    static string headKey { get { return "$("; } }
    /// <summary>
    /// The closing pair keeps one key from matching inside a longer one: $(Library)$ is not a
    /// substring of $(Library1)$, so each case sees only its own token.
    /// </summary>
    static string footKey { get { return ")$"; } }
    /// <summary>
    /// Builds the literal token from the enum member name, so MyName becomes $(MyName)$; renaming a
    /// member changes the text messages must contain.
    /// </summary>
    static string key2str(msgKeys key)
    {
        return string.Format("{0}{1}{2}", headKey, key.ToString(), footKey);
    }

    #endregion

    #region API

    /// <summary>
    /// 置換
    /// </summary>
    /// <param name="msg">メッセージ</param>
    /// <param name="speaker">発者</param>
    /// <param name="listener">聴者</param>
    /// <returns>置換え文字列</returns>
    public static string Convert( string msg, AnimalData speaker, AnimalData listener  )
    {
        // Messages without "$(" skip the replacement loop and the re-conversion check and go
        // straight to trimming.
        string cvtStr = msg;
        if (cvtStr.Contains(headKey))
        {
            // Only some cases set this, such as YourName, the quest talk, request and title cases,
            // dungeon and SpeakGoal. MyName and the gift, price, introduction, item, equipment and
            // activity cases do not. It is never cleared inside the loop: after the first case
            // that sets it, passes continue until count reaches zero. If it is still false after a
            // pass, the loop ends and remaining tokens go to the re-conversion step.
            bool convert = false;
            // Caps the do-while at 30 passes; since each pass replaces one kind of token, kinds
            // beyond that are left for the re-conversion step below.
            int count = 30;//無限ループ防止
            do
            {
                // Enum.GetValues yields members in declaration order, which sets the priority:
                // with both $(YourName)$ and $(MyName)$ present, MyName is handled in the first
                // pass.
                foreach (msgKeys keys in Enum.GetValues(typeof(msgKeys)))
                {
                    string strKey = key2str(keys);
                    // The check uses the full token, and each case's Replace swaps every
                    // occurrence of it at once, so repeated tokens cost one pass.
                    if (cvtStr.Contains(strKey))
                    {
                        switch (keys)
                        {
                            case msgKeys.MyName:
                                // Takes the speaker's Name as is; unlike YourName this case leaves
                                // convert unchanged.
                                cvtStr = cvtStr.Replace(strKey, speaker.Name);
                                break;
                            case msgKeys.YourName:
                                    cvtStr = cvtStr.Replace(strKey, listener.Name);
                                convert = true;
                                break;
                            case msgKeys.Library:// 図書受付
                            case msgKeys.Tavern:// 酒場受付
                                // The unnumbered Library and Tavern tokens both use index 0;
                                // replaceBarTalk inserts "..." when no talk is found, so these
                                // tokens are always replaced.
                                cvtStr = replaceBarTalk(speaker, listener, cvtStr, strKey, 0);
                                convert = true;
                                break;
                            case msgKeys.Library1:// 図書(No1)
                            case msgKeys.Library2:// 図書(No2)
                            case msgKeys.Library3:// 図書(No3)
                            case msgKeys.Tavern1:// 酒場(No1)
                            case msgKeys.Tavern2:// 酒場(No2)
                            case msgKeys.Tavern3:// 酒場(No3)
                            case msgKeys.Library4:// 図書(No4)
                            case msgKeys.Tavern4:// 酒場(No4)
                                // For $(Tavern3)$ str2index yields 2. Library and Tavern tokens
                                // share this path, and which talk comes back depends on the
                                // steward data passed, not on the token name.
                                cvtStr = replaceBarTalk(speaker, listener, cvtStr, strKey, str2index(strKey));
                                convert = true;
                                break;

                            case msgKeys.PreLibrary:// 図書受付
                            case msgKeys.PreTavern:// 酒場受付
                                // Same shape as the talk cases above but reads the quest request
                                // text; the unnumbered forms use index 0.
                                cvtStr = replaceBarPre(speaker, listener, cvtStr, strKey, 0);
                                convert = true;
                                break;
                            case msgKeys.PreLibrary1:// 図書受付(No1)
                            case msgKeys.PreLibrary2:// 図書受付(No2)
                            case msgKeys.PreLibrary3:// 図書受付(No3)
                            case msgKeys.PreTavern1:// 酒場受付(No1)
                            case msgKeys.PreTavern2:// 酒場受付(No2)
                            case msgKeys.PreTavern3:// 酒場受付(No3)
                            case msgKeys.PreLibrary4:// 図書受付(No4)
                            case msgKeys.PreTavern4:// 酒場受付(No4)
                                cvtStr = replaceBarPre(speaker, listener, cvtStr, strKey, str2index(strKey));
                                convert = true;
                                break;

                            case msgKeys.PreHuman:// NPCからNPCへ
                                // Human-to-human quest request: GetHuman is read from both sides
                                // without an IsHuman check, and the helper falls back to "...".
                                cvtStr = replaceHumanPre(speaker.GetHuman, listener.GetHuman, cvtStr, strKey, 0);
                                convert = true;
                                break;
                            case msgKeys.PreHuman1:// NPCからNPCへ(No1)
                            case msgKeys.PreHuman2:// NPCからNPCへ(No2)
                            case msgKeys.PreHuman3:// NPCからNPCへ(No3)
                                cvtStr = replaceHumanPre(speaker.GetHuman, listener.GetHuman, cvtStr, strKey, str2index(strKey));
                                convert = true;
                                break;

                            case msgKeys.Human:// NPCからNPCへ
                                // Quest talk between two humans, with the same index rules and
                                // "..." fallback as the request case above.
                                cvtStr = replaceHumanTalk(speaker.GetHuman, listener.GetHuman, cvtStr, strKey, 0);
                                convert = true;
                                break;
                            case msgKeys.Human1:// NPCからNPCへ(No1)
                            case msgKeys.Human2:// NPCからNPCへ(No2)
                            case msgKeys.Human3:// NPCからNPCへ(No3)
                                cvtStr = replaceHumanTalk(speaker.GetHuman, listener.GetHuman, cvtStr, strKey, str2index(strKey));
                                convert = true;
                                break;

                            case msgKeys.Title1:
                            case msgKeys.Title2:
                            case msgKeys.Title3:
                                // false selects a newly offered quest for the title; the helper
                                // parses the index from the token itself.
                                cvtStr = replaceHumanQuestTitle(false, speaker.GetHuman, listener.GetHuman, cvtStr, strKey);
                                convert = true;
                                break;
                            case msgKeys.LibTitle1:// 図書タイトル
                            case msgKeys.LibTitle2:// 図書タイトル
                            case msgKeys.LibTitle3:// 図書タイトル
                            case msgKeys.LibTitle4:// 図書タイトル
                                // Library title tokens apply only when one side is a Library
                                // steward and the other is the player; the helper returns null
                                // otherwise.
                                cvtStr = replaceStewardNew(false, StewardData.Group.Library, speaker, listener, cvtStr, strKey);
                                convert = true;
                                break;
                            case msgKeys.TavTitle1:// 酒場タイトル
                            case msgKeys.TavTitle2:// 酒場タイトル
                            case msgKeys.TavTitle3:// 酒場タイトル
                            case msgKeys.TavTitle4:// 酒場タイトル
                                cvtStr = replaceStewardNew(false, StewardData.Group.Tavern, speaker, listener, cvtStr, strKey);
                                convert = true;
                                break;

                            case msgKeys.FinTitle1:
                            case msgKeys.FinTitle2:
                            case msgKeys.FinTitle3:
                                // true selects the current quest being reported rather than a new
                                // offer.
                                cvtStr = replaceHumanQuestTitle(true, speaker.GetHuman, listener.GetHuman, cvtStr, strKey);
                                convert = true;
                                break;
                            case msgKeys.FinLibTitle1:// 図書タイトル
                            case msgKeys.FinLibTitle2:// 図書タイトル
                            case msgKeys.FinLibTitle3:// 図書タイトル
                            case msgKeys.FinLibTitle4:// 図書タイトル
                                cvtStr = replaceStewardNew(true, StewardData.Group.Library, speaker, listener, cvtStr, strKey);
                                convert = true;
                                break;
                            case msgKeys.FinTavTitle1:// 酒場タイトル
                            case msgKeys.FinTavTitle2:// 酒場タイトル
                            case msgKeys.FinTavTitle3:// 酒場タイトル
                            case msgKeys.FinTavTitle4:// 酒場タイトル
                                cvtStr = replaceStewardNew(true, StewardData.Group.Tavern, speaker, listener, cvtStr, strKey);
                                convert = true;
                                break;

                            case msgKeys.dungeon1:
                            case msgKeys.dungeon2:
                            case msgKeys.dungeon3:
                            case msgKeys.dungeon4:
                                convert = true;
                                // convert is set before the call; if the dungeon at this index is
                                // not enabled, cvtDungeon yields null and Convert returns null for
                                // the whole message.
                                cvtStr = cvtDungeon(speaker.GetHuman, listener.GetHuman, str2index(strKey), cvtStr, strKey);
                                if (cvtStr == null)
                                    return null;
                                break;
                            case msgKeys.SpeakGoal:// 次の目的地
                                convert = true;
                                {
                                    // A goal area without a name becomes the no-goal system text,
                                    // and a goal that TestHome reports as the speaker's home
                                    // becomes the home text; any other goal shows its area name.
                                    string destName = AreaData.GetAreaName(speaker.GoalArea);
                                    if (destName == null)
                                        destName = SystemText.SpeakGoalNone.GetText();
                                    else if(speaker.GetHuman.TestHome(speaker.GoalArea))
                                        destName = SystemText.SpeakGoalHome.GetText();

                                    cvtStr = cvtStr.Replace(strKey, destName );
                                }
                                break;
                            case msgKeys.TravelGift1:// 旅ギフト１
                            case msgKeys.TravelGift2:// 旅ギフト２
                            case msgKeys.TravelGift3:// 旅ギフト３
                                {
                                    // A missing gift at this index makes Convert return null, so
                                    // the message produces no text.
                                    string temp = nameTravelGift(speaker.GetHuman, str2index(strKey));
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.PriceHigh1:// 価格-高沸騰
                            case msgKeys.PriceHigh2:// 価格-高沸騰
                            case msgKeys.PriceHigh3:// 価格-高沸騰
                                {
                                    // RatePrice scales the gift price by 1.3 here, by 1 for
                                    // regular and by 0.7 for low; a resulting price of zero or
                                    // less also makes Convert return null.
                                    string temp = priceTravelGift(speaker.GetHuman, str2index(strKey), 1.3f);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.PriceRegular1:// 価格通常
                            case msgKeys.PriceRegular2:// 価格通常
                            case msgKeys.PriceRegular3:// 価格通常
                                {
                                    string temp = priceTravelGift(speaker.GetHuman, str2index(strKey), 1f);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.PriceLow1:// 価格低値
                            case msgKeys.PriceLow2:// 価格低値
                            case msgKeys.PriceLow3:// 価格低値
                                {
                                    string temp = priceTravelGift(speaker.GetHuman, str2index(strKey), 0.7f);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce0me:// 自分を紹介0
                                {
                                    // Reads the speaker's introduction entry 0 for this listener;
                                    // the you forms below call introduceName with speaker and
                                    // listener swapped.
                                    string temp = introduceName(speaker.GetHuman, listener.GetHuman, 0);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce1me:// 自分を紹介1
                                {
                                    string temp = introduceName(speaker.GetHuman, listener.GetHuman, 1);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce2me:// 自分を紹介2
                                {
                                    string temp = introduceName(speaker.GetHuman, listener.GetHuman, 2);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce0you:// 相手を紹介0
                                {
                                    // Swapped arguments: the listener's introduction entry 0 with
                                    // respect to the speaker.
                                    string temp = introduceName(listener.GetHuman, speaker.GetHuman, 0);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce1you:// 相手を紹介1
                                {
                                    string temp = introduceName(listener.GetHuman, speaker.GetHuman, 1);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Introduce2you:// 相手を紹介2
                                {
                                    string temp = introduceName(listener.GetHuman, speaker.GetHuman, 2);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.HavingItem: // 所持品
                                {
                                    // The speaker's held item must exist with a count above zero,
                                    // or Convert returns null.
                                    string temp = handItemName(speaker.GetHuman);
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.YourFamilyName:
                                // For a non-human listener the token stays in place and convert is
                                // not set, so it is left for the re-conversion step.
                                if (listener.IsHuman)
                                {
                                    cvtStr = cvtStr.Replace(strKey, listener.GetHuman.FamilyName);
                                }
                                break;
                            case msgKeys.decided_dungeon:
                                // The inner break leaves the switch only after a successful
                                // replacement. Every other path reaches the return null below, so
                                // a non-human speaker or a disabled or unnamed dungeon drops the
                                // message.
                                if (speaker.IsHuman)
                                {
                                    AreaName dungeon = speaker.GetHuman.TogetherDungeon;
                                    if (dungeon.IsEnable())
                                    {
                                        string temp = AreaData.GetAreaName(dungeon);
                                        if (temp != null)
                                        {
                                            cvtStr = cvtStr.Replace(strKey, temp);
                                            break;
                                        }
                                    }
                                }
                                return null;
                            case msgKeys.ListenerGlass:
                                // The speaker must be human, but the accessory named is the
                                // listener's; with nothing in the glasses slot the whole message
                                // is dropped.
                                if (speaker.IsHuman)
                                {
                                    string temp = equipName(listener, AccessoryType.Glass);
                                    if (temp != null)
                                    {
                                        cvtStr = cvtStr.Replace(strKey, temp);
                                        break;
                                    }
                                }
                                return null;
                            case msgKeys.ListenerShoulder:
                                if (speaker.IsHuman)
                                {
                                    string temp = equipName(listener, AccessoryType.Shoulder);
                                    if (temp != null)
                                    {
                                        cvtStr = cvtStr.Replace(strKey, temp);
                                        break;
                                    }
                                }
                                return null;
                            case msgKeys.Activity:
                                if (speaker.IsHuman)
                                {
                                    // "$(Activity)$" is exactly 12 characters, so the flag is true
                                    // only when the token makes up the entire current text. A null
                                    // or empty answer drops the message.
                                    string temp = speaker.GetHuman.WhatDoingAnswer(cvtStr.Length == 12 ? true : false);
                                    if (!string.IsNullOrEmpty(temp))
                                    {
                                        cvtStr = cvtStr.Replace(strKey, temp);
                                        break;
                                    }
                                }
                                return null;
                            case msgKeys.ListenerHead:
                                if (speaker.IsHuman)
                                {
                                    // Same rule as the glasses case, for the listener's head slot.
                                    string temp = equipName(listener, AccessoryType.Head);
                                    if (temp != null)
                                    {
                                        cvtStr = cvtStr.Replace(strKey, temp);
                                        break;
                                    }
                                }
                                return null;
                            case msgKeys.ListenerHip:
                                if (speaker.IsHuman)
                                {
                                    string temp = equipName(listener, AccessoryType.Hip);
                                    if (temp != null)
                                    {
                                        cvtStr = cvtStr.Replace(strKey, temp);
                                        break;
                                    }
                                }
                                return null;

                            case msgKeys.GiftFood1:
                            case msgKeys.GiftFood2:
                            case msgKeys.GiftFood3:
                              {
                                  // Speaker's picked food at the token's index; null drops the
                                  // message.
                                  string temp = namePickupFood(speaker.GetHuman, str2index(strKey));
                                  if (temp == null)
                                      return null;
                                  cvtStr = cvtStr.Replace(strKey, temp);
                              }
                                break;
                            case msgKeys.GiftLunch1:
                            case msgKeys.GiftLunch2:
                            case msgKeys.GiftLunch3:
                                {
                                    string temp = namePickupLunch(speaker.GetHuman, str2index(strKey));
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                            case msgKeys.Treat1:
                            case msgKeys.Treat2:
                            case msgKeys.Treat3:
                                {
                                    string temp = namePickupSweets(speaker.GetHuman, str2index(strKey));
                                    if (temp == null)
                                        return null;
                                    cvtStr = cvtStr.Replace(strKey, temp);
                                }
                                break;
                        }
                        // Leaves the foreach after the first key found, so each pass handles one
                        // key kind and the next pass rescans from the top of the enum.
                        break;
                    }
                }
                // Counts passes whether or not a key was found, so the 30-pass cap always ends the
                // loop.
                count--;
                if (count <= 0)
                    break;
            } while (convert);
        }

        // 再変換のチェック
        if (!string.IsNullOrEmpty(cvtStr) && cvtStr.Contains(headKey))
        {
            // Tokens still present after the loop, including any brought in by replacement text,
            // are passed on to ConvertMessage.Convert.
            cvtStr = ConvertMessage.Convert(cvtStr, speaker, listener, false, false);
            if (!string.IsNullOrEmpty(cvtStr) && cvtStr.Contains(headKey) && !msg.Equals(cvtStr))
            {
                // The recursive call takes this text as its input, so recursion ends once a full
                // round leaves its input unchanged or no "$(" remains.
                cvtStr = Convert(cvtStr, speaker, listener);
            }
        }

        // 最後に後ろのスペースと改行は消しておく。
        if( !string.IsNullOrEmpty(cvtStr) )
            cvtStr = cvtStr.TrimEnd(' ', '\r', '\n');

        return cvtStr;
    }

    #endregion

    #region private unctions

    /// <summary>
    /// 文字列の後ろが数字の場合に値を返す
    /// </summary>
    /// <param name="str"></param>
    /// <returns>数字の場合の値-1、数字ではない場合は0</returns>
    static int str2index( string str )
    {
        // Reads the first run of digits and subtracts one: $(Library2)$ returns 1, $(Human3)$
        // returns 2, and a token with no digit or with the digit 1 returns 0.
        int index = 0;
        foreach (char c in str)
        {
            // A zero digit leaves index at 0, so the run is not ended by a following non-digit
            // until a nonzero value has been read.
            if (Char.IsNumber(c))
                index = (index * 10) + (c - '0');
            else if (index != 0)
                break;
        }
        // The guard keeps a digitless string at 0 rather than -1.
        if (index > 0)
            index--;
        return index;
    }

    /// <summary>
    /// NPCと受者の両方なら紹介クエストに変換
    /// </summary>
    /// <param name="fin"></param>
    /// <param name="spk"></param>
    /// <param name="lsn"></param>
    /// <param name="cvtStr"></param>
    /// <param name="strKey"></param>
    /// <returns></returns>
    static string replaceStewardNew(bool fin, StewardData.Group group, AnimalData spk, AnimalData lsn, string cvtStr, string strKey)
    {
        // Works out which side is the steward and which the player; any other pairing leaves both
        // null and the method returns null.
        StewardData steward = null;
        HumanData human = null;
        if (spk.IsSteward && lsn.IsPlayer)
        {
            steward = spk.GetSteward;
            human = lsn.GetHuman;
        }
        else if (spk.IsPlayer && lsn.IsSteward)
        {
            steward = lsn.GetSteward;
            human = spk.GetHuman;
        }
        // The steward's Company must match the token's group, so a library title token spoken by a
        // tavern steward yields null.
        if (steward != null && human != null && steward.Company == group && human.IsPlayer)
        {
            uint questID = 0;
            int index = str2index(strKey);
            if (fin)
            {
                MasterQuest quest;//request
                switch (group)
                {
                    case StewardData.Group.Library:
                        // For a report, the current quest at the index counts only if
                        // TestAchievementQuest confirms it for this player; otherwise questID
                        // stays 0.
                        quest = human.GetCurrentLibraryQuest(index);
                        break;
                    case StewardData.Group.Tavern:
                        quest = human.GetCurrentTavernQuest(index);
                        break;
                    default:
                        quest = null;
                        break;
                }
                if (quest != null && human.TestAchievementQuest(quest.QuestId, true))
                {
                    questID = quest.QuestId;
                }
            }
            else
            {
                // For an offer, ScanNewStewardQuest picks the quest at this index from this
                // steward; a result of 0 means none.
                questID = human.ScanNewStewardQuest(steward, index);
            }
            if (questID != 0)
            {
                // A quest with no title text still replaces the token, showing ??? instead of an
                // empty string.
                string title = QuestData.Title(questID);
                if (string.IsNullOrEmpty(title))
                    title = "???";
                return cvtStr.Replace(strKey, title);
            }
        }
        return null;
    }

    /// <summary>
    /// クエスト表題の変換
    /// </summary>
    /// <param name="fin"></param>
    /// <param name="spk"></param>
    /// <param name="lsn"></param>
    /// <param name="cvtStr"></param>
    /// <param name="strKey"></param>
    /// <returns></returns>
    static string replaceHumanQuestTitle(bool fin, HumanData spk, HumanData lsn, string cvtStr, string strKey)
    {
        if (spk != null && lsn != null)
        {
            uint questID = 0;
            int index = str2index(strKey);
            if (fin)
            {
                // For a report, the speaker's current quest with this listener at the index
                // supplies the id.
                MasterQuest quest = spk.GetCurrentHumanQuest(lsn, index);//request
                if (quest != null)
                {
                    questID = quest.QuestId;
                }
            }
            else
            {
                List<uint> listQuest = null;
                // The player's side scans for new quests involving the other side; if neither side
                // is the player, listQuest stays null and no title is produced.
                if (spk.IsPlayer)
                    listQuest = spk.ScanNewQuest(lsn);
                else if (lsn.IsPlayer)
                    listQuest = lsn.ScanNewQuest(spk);
                if (listQuest != null && listQuest.Count > 0)
                {
                    // Out-of-range indexes give no title: $(Title3)$ with two scanned quests gives
                    // index 2, which fails the bound.
                    if (0 <= index && index < listQuest.Count)
                        questID = listQuest[index];
                }
            }
            if (questID != 0)
            {
                string title = QuestData.Title(questID);
                if (string.IsNullOrEmpty(title))
                    title = "???";
                return cvtStr.Replace(strKey, title);
            }
        }
        return null;
    }

    /// <summary>
    /// Asks the player side for quest talk with the other side's steward data. When neither side is
    /// the player or the talk is null, "..." is inserted, so this never returns null.
    /// </summary>
    static string replaceBarTalk(AnimalData speaker, AnimalData listener, string cvtStr, string strKey, int index)
    {
        string strTalk = null;
        if (speaker.IsPlayer)
            strTalk = speaker.GetHuman.GetQuestTalk(listener.GetSteward, index);
        else if (listener.IsPlayer)
            strTalk = listener.GetHuman.GetQuestTalk(speaker.GetSteward, index);
        if (strTalk == null)
            strTalk = "...";
        return cvtStr.Replace(strKey, strTalk);
    }
    /// <summary>
    /// Human-to-human version of replaceBarTalk, with the same player-side choice and "..."
    /// fallback.
    /// </summary>
    static string replaceHumanTalk(HumanData speaker, HumanData listener, string cvtStr, string strKey, int index)
    {
        string strTalk = null;
        if (speaker.IsPlayer)
            strTalk = speaker.GetQuestTalk(listener, index);
        else if (listener.IsPlayer)
            strTalk = listener.GetQuestTalk(speaker, index);
        if (strTalk == null)
            strTalk = "...";
        return cvtStr.Replace(strKey, strTalk);
    }
    /// <summary>
    /// Like replaceBarTalk but reads quest request text instead of quest talk.
    /// </summary>
    static string replaceBarPre(AnimalData speaker, AnimalData listener, string cvtStr, string strKey, int index)
    {
        string strTalk = null;
        if (speaker.IsPlayer)
            strTalk = speaker.GetHuman.GetQuestRequest(listener.GetSteward, index);
        else if (listener.IsPlayer)
            strTalk = listener.GetHuman.GetQuestRequest(speaker.GetSteward, index);
        if (strTalk == null )
            strTalk = "...";
        return cvtStr.Replace(strKey, strTalk);
    }
    /// <summary>
    /// Human-to-human quest request, choosing the player side and falling back to "...".
    /// </summary>
    static string replaceHumanPre(HumanData speaker, HumanData listener, string cvtStr, string strKey, int index)
    {
        string strTalk = null;
        if (speaker.IsPlayer)
            strTalk = speaker.GetQuestRequest(listener, index);
        else if (listener.IsPlayer)
            strTalk = listener.GetQuestRequest(speaker, index);
        if (strTalk == null)
            strTalk = "...";
        return cvtStr.Replace(strKey, strTalk);
    }
    static string equipName(AnimalData who, AccessoryType aType)
    {
        if (who != null)
        {
            // An accessory id of 0 means the slot is empty; an id with no master record also
            // yields null.
            uint equipID = who.GetCurrentAccessory(aType);
            if( equipID != 0 )
            {
                MasterItem item = Master.GetItemRecord(equipID);
                if (item != null)
                    return item.Name;
            }
        }
        return null;
    }
    static string handItemName(HumanData man)
    {
        if (man != null)
        {
            ItemData item = man.HandItem;
            if (item.IsExist && item.Count > 0)
            {
                return item.Name;
            }
        }
        return null;
    }
    static string introduceName(HumanData spk, HumanData lsn, int index)
    {
        if (spk != null && lsn != null)
        {
            // GetIntroduceIndex picks the introduced person at the index; their FullName is used,
            // not just Name.
            HumanData intro = spk.GetIntroduceIndex(lsn, index);
            if (intro != null)
            {
                return intro.FullName;
            }
        }
        return null;
    }
    static string nameTravelGift(HumanData man, int index)
    {
        if (man != null)
        {
            // Uses the same pickup index as priceTravelGift, so $(TravelGift2)$ and $(PriceHigh2)$
            // refer to one record.
            MasterItem record = man.PickupTravelGift(index);
            if (record != null)
                return record.Name;
        }
        return null;
    }
    static string priceTravelGift(HumanData man, int index, float rate)
    {
        if (man != null)
        {
            MasterItem record = man.PickupTravelGift(index);
            if (record != null)
            {
                int price = record.RatePrice(rate);
                if (price > 0)
                    return string.Format("{0:D}", price);
            }
        }
        return null;
    }
    static string cvtDungeon(HumanData spk, HumanData lsn, int index, string cvtStr, string strKey)
    {
        // TalkEffect.GetDungeonList picks the dungeon for this pair at the index; a disabled
        // result yields null.
        AreaName dungeon = TalkEffect.GetDungeonList(spk, lsn, index);
        if (dungeon.IsEnable())
        {
            return cvtStr.Replace(strKey, AreaData.GetAreaName(dungeon));
        }
        return null;
    }

    static string namePickupFood(HumanData man, int index)
    {
        if (man != null)
        {
            // Speaker's picked food at the index; a missing record yields null.
            MasterItem record = man.GetPickupFood(index);
            if (record != null)
                return record.Name;
        }
        return null;
    }
    static string namePickupLunch(HumanData man, int index)
    {
        if (man != null)
        {
            // Speaker's picked lunch at the index; a missing record yields null.
            MasterItem record = man.GetPickupLunch(index);
            if (record != null)
                return record.Name;
        }
        return null;
    }
    static string namePickupSweets(HumanData man, int index)
    {
        if (man != null)
        {
            // Speaker's picked sweets at the index; a missing record yields null.
            MasterItem record = man.GetPickupSweets(index);
            if (record != null)
                return record.Name;
        }
        return null;
    }

    #endregion
}
