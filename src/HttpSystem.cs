/*
 * Runs a single coroutine that sends queued HttpRequest objects one at a time, in the order they
 * were added. Each frame it looks only at the head of the list: an Idle request is sent and the
 * loop waits for that send to finish, a Wait request is left alone, and a Done or Error one is
 * removed. connectWWW encrypts the request parameters into a form, and finishWWW hands the reply
 * to HttpRequest.Parse. The account id and crypt key that replies carry are kept here and written
 * into later requests.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections;

using MiniJSON;
using Json = MiniJSON.Json;
using System;


public class HttpSystem : MonoBehaviour
{
	/// <summary>
	/// Set by StartHttpQueue and cleared by StopHttpQueue; both the queue loop and httpConnect
	/// check it.
	/// </summary>
	private bool enableHttpQueue;
	private List<HttpRequest> listHttpReq;

	private static readonly string	key_content_type					= "Content-Type";
	private static readonly string	key_content_value					= "application/x-www-form-urlencoded";
	private static readonly string	key_user_agent_type					= "X-WORLDNEVERLAND";
	private static readonly string	key_user_agent_value				= "WorldNeverlandApplication";
	private static readonly string	key_request_arg						= "acc";
	private static readonly string	key_lang_arg						= "lang";

	/// <summary>
	/// サーバーから戻ってくる情報
	/// </summary>
	private string							user_number = null;
	public string UserNumberOnServer								{ get { return user_number; } }

	private string							crypt_key = null;
	public string CryptKeyOnServer									{ get { return crypt_key; } }



	public bool IsCommunication{
		get{
			// Also true while finished requests that have not been removed yet are still in the
			// list.
			return listHttpReq.Count>0 ? true : false;
		}
	}

	void Awake()
	{
		StartHttpQueue();
	}

	public static bool IsReachable
	{
		get{
            if(Application.internetReachability != NetworkReachability.NotReachable){
				// Both Unity's reachability and the plugin's check must pass; if either fails,
				// requests end at once with the NotReachable message.
				if( !UuidPlugin.IsConnectingToInternetForAndroid() )
                {
                    return (false);
                }
				return (true);
			}
			return (false);
		}
	}

	/// <summary>
	/// Wifi 接続しているかを判定して返すよぉ
	/// </summary>
	public static bool IsWiFi
	{
		get{
			return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) ? true : false;
		}
	}

	// 通信のリクエストを追加する(まだ通信しない
	public void AddHttpQueue(HttpRequest http)
	{
		listHttpReq.Add(http);
	}

	/// <summary>
	/// 送信の処理
	/// </summary>
	/// <returns>The queue.</returns>
	private IEnumerator httpQueue()
	{
		while( enableHttpQueue )
		{
			if( listHttpReq.Count > 0 )
			{
				// Only the head is processed, so a request stuck in Wait holds back every request
				// behind it.
				HttpRequest http = listHttpReq[0];
				switch( http.Condition )
				{
					case HttpRequest.ReqCondition.Idle:
					{
						// Waits for the whole send and parse, so the head is normally Done or
						// Error on the next pass.
						yield return StartCoroutine( httpConnect( http ) );
					}break;
					case HttpRequest.ReqCondition.Wait: break;	// リクエストを出したけど
					case HttpRequest.ReqCondition.Done:
					case HttpRequest.ReqCondition.Error:
					{	// 受け取り完了したら
						listHttpReq.RemoveAt(0);
					}break;
				}
			}
			yield return 0;
		}
		// On shutdown, requests still in Wait are kept and all others are dropped.
		listHttpReq.RemoveAll( h=>h.Condition != HttpRequest.ReqCondition.Wait );
	}
	/// <summary>
	/// 通信処理を終了するよぉ
	/// </summary>
	public void StopHttpQueue()
	{
		enableHttpQueue = false;
	}

	/// <summary>
	/// Starts the http queue.
	/// </summary>
	void StartHttpQueue()
	{

		if( !enableHttpQueue)
		{
			enableHttpQueue = true;
			// The list exists only after this runs, so AddHttpQueue needs Awake to have run first.
			listHttpReq = new List<HttpRequest>();
			StartCoroutine( httpQueue() );
		}

	}

	/// <summary>
	/// Connects the W.
	/// </summary>
	/// <returns>The W.</returns>
	/// <param name="request">Request.</param>
	private WWW connectWWW(HttpRequest request )
	{
		// Set before the reachability check, so the queue never starts this request again, even
		// when Parse(null) runs right away.
		request.ChangeConditionWait();
		if (!IsReachable) {
			request.Parse (null);
		} else {
			string url = request.Url;
			Dictionary<string,string> param = request.Param;

			// サーバーから戻ってきたアカウント情報がある場合は、それを使用する
			if( param.ContainsKey("user_id") && param.ContainsKey("crypt_key") ){
				// When the request carries both keys, the crypt key is replaced with the one last
				// received from the server, even if that is still null.
				param ["crypt_key"] = CryptKeyOnServer;
			}
			string saveDataKey="savedata";
			// param is the request's own dictionary, so "savedata" is serialized into this send
			// and then dropped from the request.
			string contents = Json.Serialize (param);
			if(param.ContainsKey(saveDataKey)){
				request.Param.Remove (saveDataKey);
			}
			param = null;
			// The JSON is encrypted with Cipher and sent as the single "acc" field, next to the
			// "lang" field.
			string encryptContents = Cipher.EncryptRJ256 (contents);
			contents = null;

			// HTML-Form を作って
			WWWForm form = new WWWForm();
			form.AddField(key_request_arg, encryptContents);
			form.AddField (key_lang_arg, HttpRequest.LanguageValue);
			encryptContents = null;

			// Header を作って
			Dictionary<string,string> newHeader = new Dictionary<string,string>();
			// The form headers are copied first, so the content type and custom header set
			// afterwards replace any form header of the same name.
			foreach( var obj in form.headers )
			{
				newHeader [obj.Key] = obj.Value;
			}
			newHeader [key_content_type] = key_content_value;

			// ここまで来たら、ユーザーエージェントタイプを設定しちゃった方がええな
			newHeader [key_user_agent_type] = key_user_agent_value;

			// 送信する
			WWW www = new WWW( url, form.data, newHeader);
			
            return (www);
		}
		// Null means Parse(null) has already run, so httpConnect has nothing to wait for.
		return (null);
	}

	void finishWWW(WWW www, HttpRequest request)
	{
		// Parse reads the text and error of the WWW, so it must run before Dispose.
		request.Parse(www);
		www.Dispose();
	}

	/// <summary>
	/// http 通信の処理
	/// </summary>
	/// <returns>The connect.</returns>
	/// <param name="request">Request.</param>
	private IEnumerator httpConnect( HttpRequest request )
	{
		WWW www = connectWWW(request);
		if (www != null) {
			// If the queue was stopped in the meantime, the reply is never parsed and the request
			// stays in Wait, which the shutdown cleanup keeps.
			if (!enableHttpQueue) {
				yield break;
			}
			yield return www;

			finishWWW (www, request);
		}
	}

	public void UpdateUserInfoPair( string uid, string pas )
	{
		// Called from HttpRequest.HttpNotify with the pair from a reply; the next request carrying
		// user_id and crypt_key sends this key.
		user_number = uid;
		crypt_key = pas;
	}

	void OnApplicationQuit()
	{
		StopHttpQueue ();
	}
}
