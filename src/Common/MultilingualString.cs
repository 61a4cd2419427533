/*
 * Maps each StringType key to display text for each language. The Japanese text lives in
 * japaneseStrings, which languageTypes registers under LanguageType.Japanese. GetString(language,
 * key) picks the table by language and indexes it by key, and the one-argument overload reads the
 * language from PlayData.Instance.Language. Both dictionaries are static and built once when the
 * class is first used, so no setup call is needed. Adding a string means adding both an enum
 * member and a dictionary entry, because the Dictionary indexer throws KeyNotFoundException for a
 * missing key.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// Has only static members and is used through its GetString overloads, never as an instance.
    /// </summary>
    public class MultilingualString
    {
        /// <summary>
        /// Keys for every localized string. Their values are implicit integers counting from 0 in
        /// declaration order, so inserting a member mid-list renumbers every member after it.
        /// </summary>
        public enum StringType
        {
            /// <summary>
            /// Labels for the shared dialog buttons.
            /// </summary>
            common_back,      //戻るボタン
            common_finish,    //完了ボタン
            common_cancel,    //キャンセルボタン
            common_yes,       //はい
            common_no,        //いいえ

            /// <summary>
            /// From here through the billing keys, each key names an error message. Entries whose
            /// Japanese text contains \n show over two lines.
            /// </summary>
            error_network,          //ネットワークに接続できませんでした。
            error_unknown,          //通信できません
            error_timeout,          //タイムアウト
            error_systemerror,      //ネットワークに接続されていません
            error_servermaintenance,//メンテナンス中です。
            error_servererror,      //致命的なサーバーエラーが発生しました
            error_sessionnotfound,  //セッションが見つかりません。
            error_sessiontimeout,   //セッションタイムアウト
            error_clappversion,     //新しいバージョンのアプリにダウンロードしてください
            error_cldataversion,    //データバージョンが不正です。
            error_clapplereview,    //APPLE審査からのアクセスです
            error_clgotostaging,    //ステージングIPアドレス
            error_requestnotfound,  //存在しないURLにアクセスしました
            error_requestillegal,   //不正なリクエストです。
            error_db_connecterror,  //データベースに接続できませんでした
            error_db_sqlerror,      //ネットワークにてエラーが発生しました
            error_auth_ngword,      //不適切なワードが含まれています。
            error_auth_ngchar,      //使用できない文字列が含まれています。
            error_auth_notfound,    //アカウントが見つかりません。
            /// <summary>
            /// error_auth_overlen, error_home_overlen and error_guild_overlen have identical
            /// Japanese text but are separate keys, so changing one entry leaves the others as they
            /// are.
            /// </summary>
            error_auth_overlen,     //文字数が多すぎます。
            error_auth_banned,      //このアカウントはご利用できません。
            error_auth_migration,   //ユーザーコードか引き継ぎパスワードが間違っています。
            error_home_overlen,      //文字数が多すぎます。
            error_home_ngword,      //不適切なワードが含まれています。
            error_home_ngchar,      //使用できない文字が含まれています。
            /// <summary>
            /// The error keys that follow are grouped by prefix: present box, friend, inventory,
            /// gacha, quest, profile and guild.
            /// </summary>
            error_pbox_over_stack,  //スタック上限を越えるため受け取ることが出来ませんでした
            error_pbox_empty,       //プレゼントボックスにアイテムはありません
            error_friend_over_limit,//フレンド登録上限に達しています。
            error_friend_over_limit_ptnr,   //相手のフレンド登録数が上限に達しています。
            error_friend_code_not_found,    //入力されたユーザーコードに該当するユーザーが見つかりません。
            error_friend_code_already,      //既にフレンド登録されています。
            error_friend_code_myself,       //自分をフレンドに登録することはできません。
            error_inventory_max_stamina,    //バッテリーは現在最大です。
            error_inventory_stack_mismatch, //アイテム数に不整合が起きました。
            error_inventory_myset_notfound,   //指定されたマイセットが見つかりませんでした。
            error_inventory_myset_overlength, //マイセット名の文字数がオーバー指定ます。
            error_inventory_myset_ngword,     //マイセット名に不適切なワードが含まれています。
            error_gacha_notfound,         //指定されたガチャが見つかりません。
            error_gacha_expired,          //指定されたガチャは開催期間が終了しています。
            error_gacha_not_enough,       //ポイントが不足しています。
            error_gacha_play_failed,      //ガチャでエラーが発生しました。
            error_gacha_point_strange,    //ポイントで不整合が発生しました。
            error_quest_invalid_param,    //不正なクエストパラメータです。
            /// <summary>
            /// These profile messages state an eight-character half-width alphanumeric rule. The
            /// text only describes that rule; nothing in this class checks it.
            /// </summary>
            error_profile_badlen,         //パスワードは半角英数8文字で入力してください。
            error_profile_invalid_chartype,     //使用できない文字が含まれています。¥n半角英数8文字で入力してください。
            error_profile_premium_icon,         //このアイコンに変更するにはプレミアムユーザーになる必要があります。
            error_guild_notmember,              //選択されたギルドのメンバーではありません。
            error_guild_banned,                 //このギルドは現在利用できません。
            error_guild_name_empty,             //ギルド名を入力してください。
            error_guild_overlen,                //文字数が多すぎます。
            error_guild_ngchar,                 //使用できない文字が含まれています。
            error_guild_code_empty,             //ギルドコードを入力してください。
            error_guild_code_expire,            //ギルドコードの有効期限が切れています。
            error_guild_code_notfound,          //入力されたギルドコードに該当するギルドがありませんでした。
            error_guild_member_max,             //このギルドのメンバー数は上限に達しています。
            error_guild_closed,                 //現在メンバーの募集は行っておりません。
            error_guild_already_join,           //既に参加しています。

            /// <summary>
            /// Purchase-receipt errors.
            /// </summary>
            error_billing_invalid_receipt,      //不正なレシートです。
            error_billing_canceled,             //自動購読状態がキャンセルされています。
            error_billing_duplication_erceipt,  //過去に使用されたレシートです。

            //下記ベータ用
            open_bata_error,         //オープンベータでは使用できません

            /// <summary>
            /// Maps to an empty string, giving callers a blank text.
            /// </summary>
            non,                                //ブランク
        };

        //日本語を設定
        static Dictionary<StringType, string> japaneseStrings = new Dictionary<StringType, string>()
        {
            //共通ボタン
            {StringType.common_back, "戻る"},
            {StringType.common_finish, "完了"},
            {StringType.common_cancel, "キャンセル"},
            {StringType.common_yes, "はい"},
            {StringType.common_no, "いいえ"},

        //エラー共通
        {StringType.error_network, "ネットワークに接続できませんでした。"},
        {StringType.error_unknown, "通信できません"},
        {StringType.error_timeout, "タイムアウト"},
        {StringType.error_systemerror, "ネットワークに\n接続されていません"},
        {StringType.error_servermaintenance,  "メンテナンス中です。"},
        {StringType.error_servererror,  "致命的なサーバーエラーが発生しました"},
        {StringType.error_sessionnotfound,  "セッションが見つかりません。"},
        {StringType.error_sessiontimeout,  "セッションタイムアウト"},
        {StringType.error_clappversion,  "新しいバージョンのアプリに\nダウンロードしてください"},
        {StringType.error_cldataversion,  "データバージョンが不正です。"},
        {StringType.error_clapplereview,  "APPLE審査からのアクセスです"},
        {StringType.error_clgotostaging,  "ステージングIPアドレス"},
        {StringType.error_requestnotfound,  "存在しないURLに\nアクセスしました"},
        {StringType.error_requestillegal,  "不正なリクエストです。"},
        {StringType.error_db_connecterror, "データベースに接続できませんでした"},
        {StringType.error_db_sqlerror,"ネットワークにて\nエラーが発生しました"},
        {StringType.error_auth_ngword,  "不適切なワードが含まれています。"},
        {StringType.error_auth_ngchar,  "使用できない文字列が含まれています。"},
        {StringType.error_auth_notfound,  "アカウントが見つかりません。"},
        {StringType.error_auth_overlen,  "文字数が多すぎます。"},
        {StringType.error_auth_banned,  "このアカウントはご利用できません。"},
        {StringType.error_auth_migration,  "ユーザーコードか引き継ぎパスワードが間違っています。"},
        {StringType.error_home_overlen,  "文字数が多すぎます。"},
        {StringType.error_home_ngword,  "不適切なワードが含まれています。"},
        {StringType.error_home_ngchar,  "使用できない文字が含まれています。"},
        {StringType.error_pbox_over_stack,  "スタック上限を越えるため\n受け取ることが出来ませんでした"},
        {StringType.error_pbox_empty,  "プレゼントボックスに\nアイテムはありません"},
        {StringType.error_friend_over_limit,"フレンド登録上限に達しています。"},
        {StringType.error_friend_over_limit_ptnr,  "相手のフレンド登録数が上限に達しています。"},
        {StringType.error_friend_code_not_found, "入力されたユーザーコードに該当するユーザーが見つかりません。" },
        {StringType.error_friend_code_already, "既にフレンド登録されています。"},
        {StringType.error_friend_code_myself, "自分をフレンドに登録することはできません。"},
        {StringType.error_inventory_max_stamina, "バッテリーは現在最大です。"},
        {StringType.error_inventory_stack_mismatch, "アイテム数に不整合が起きました。"},
        {StringType.error_inventory_myset_notfound, "指定されたマイセットが見つかりませんでした。"},
        {StringType.error_inventory_myset_overlength, "マイセット名の文字数がオーバー指定ます。"},
        {StringType.error_inventory_myset_ngword, "マイセット名に不適切なワードが含まれています。"},
        {StringType.error_gacha_notfound, "指定されたガチャが見つかりません。"},
        {StringType.error_gacha_expired, "指定されたガチャは開催期間が終了しています。"},
        {StringType.error_gacha_not_enough, "ポイントが不足しています。"},
        {StringType.error_gacha_play_failed, "ガチャでエラーが発生しました。"},
        {StringType.error_gacha_point_strange, "ポイントで不整合が発生しました。"},
        {StringType.error_quest_invalid_param, "不正なクエストパラメータです。"},
        {StringType.error_profile_badlen, "パスワードは半角英数8文字で入力してください。"},
        {StringType.error_profile_invalid_chartype, "使用できない文字が含まれています。¥n半角英数8文字で入力してください。"},
        {StringType.error_profile_premium_icon, "このアイコンに変更するにはプレミアムユーザーになる必要があります。"},
        {StringType.error_guild_notmember, "選択されたギルドのメンバーではありません。"},
        {StringType.error_guild_banned, "このギルドは現在利用できません。"},
        {StringType.error_guild_name_empty, "ギルド名を入力してください。"},
        {StringType.error_guild_overlen, "文字数が多すぎます。"},
        {StringType.error_guild_ngchar, "使用できない文字が含まれています。"},
        {StringType.error_guild_code_empty, "ギルドコードを入力してください。"},
        {StringType.error_guild_code_expire, "ギルドコードの有効期限が切れています。"},
        {StringType.error_guild_code_notfound, "入力されたギルドコードに該当するギルドがありませんでした。"},
        {StringType.error_guild_member_max, "このギルドのメンバー数は上限に達しています。"},
        {StringType.error_guild_closed, "現在メンバーの募集は行っておりません。"},
        {StringType.error_guild_already_join, "既に参加しています。"},

        {StringType.error_billing_invalid_receipt, "不正なレシートです。"},
        {StringType.error_billing_canceled, "自動購読状態がキャンセルされています。"},
        {StringType.error_billing_duplication_erceipt, "過去に使用されたレシートです。"},
		//下記ベータ用
        {StringType.open_bata_error, "オープンベータでは使用できません"},
        {StringType.non, ""},
	};

        //表示する文字列
        static Dictionary<LanguageType, Dictionary<StringType, string>> languageTypes = new Dictionary<LanguageType, Dictionary<StringType, string>>
    {
      {LanguageType.Japanese,    japaneseStrings },
   };

        /// <summary>
        /// Japanese reads japaneseStrings through languageTypes, and every other language reads the
        /// LanguageType.English table. Indexing throws KeyNotFoundException for a key that is
        /// missing from the chosen table; no fallback text is returned.
        /// </summary>
        public static string GetString(LanguageType language, StringType inType)
        {
            // Both branches overwrite this value or throw, so the initial empty value never
            // reaches the return.
            string text = "";

            if (language == LanguageType.Japanese)
            {
                text = languageTypes[LanguageType.Japanese][inType];
            }
            else
            {
                text = languageTypes[LanguageType.English][inType];
            }

            return text;
        }

        public static string GetString(StringType inType)
        {
            // Uses the player's current language from PlayData, so the same key returns different
            // text when that setting changes.
            return GetString(PlayData.Instance.Language, inType);
        }
    }
}
