/*
 * Static talk catalogue and conversation driver for animals and humans. Initialize lazily loads
 * language-specific text resources into msgData records, plus two ordered lists of candidate
 * opening ids: a general one and one for date pairs. CreateTalkStartList and FindAnswerList filter
 * candidates through TalkCondition and append the summed priority as a trailing element, which
 * Choice reads as the total weight for a weighted random pick. SilentMode chains these for NPC
 * pairs, alternating speaker and listener; ExecuteEffect applies motion, head icon, impression and
 * TalkEffect for each line, and FinishedTalk closes the event. Facial expressions come from a
 * separate lazily built JSON table.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

	public static class TalkData
	{
		public	const			int						GoldArena		= 120;					// アリーナ１拒否ペナルティ
		public	const			int						GoldTraining	= 60;					// トレーニング拒否ペナルティ
	
		/// <summary>
		/// Caps how many ordinary opening candidates CreateTalkStartList collects; a priority entry
		/// ends the scan regardless of this cap.
		/// </summary>
		private const		int 						limitFirstSelect	= 6;	// 会話最初の項目数限界値
	
		/// <summary>
		/// Face ids index the faceDatas table; valid ids run 1 to faceLimit-1 (13), and
		/// FaceNotChange makes ChangeFaceParts return false without touching the model.
		/// </summary>
		public const		int		FaceNotChange		= 0;
		public const		int		FaceNormal			= 1;
		public const		int		FaceSmile1			= 2;
		public const		int		FaceSad				= 3;
		public const		int		FaceBitter			= 4;
		public const		int		FaceSerious			= 5;
		public const		int		FaceDisappointing	= 6;
		public const		int		FaceRelax			= 7;
		public const		int		FaceRejection		= 8;
		public const		int		FaceDispleasure		= 9;
		public const		int		FaceAgreement		= 10;
		public const		int		FaceSmile2			= 11;
		public const		int		FaceSmile3			= 12;
		public const		int		FaceSleep			= 13;
		private const		int		faceLimit			= 14;
		/// <summary>
		/// Built on the first getFaceData call; if the JSON resource is missing it stays null and
		/// loading is retried on every later call.
		/// </summary>
		private static faceData[]	faceDatas			= null;
	
		// 会話データファイル名（言語別にファイルを分けているため、末尾にLanguageSettings.ResourceFooter文字列を追加して使用すること）
		private const	string	fileTalkData	= "TalkData";
		private const	string	fileTalkNew		= "TalkNew";
		private const	string	fileTalkSpot	= "TalkSpot";
		
		
		/// <summary>
		/// EmotionNone makes GetEmotionName return null and AddEmotionEffect do nothing; HeadIconID
		/// also returns 0 for unknown messages, so they show no icon.
		/// </summary>
		public		const		int				EmotionNone	= 0;	// 強制末尾索引
		public		const		int				Emotion1	= 1;	// 怒り：強
		public		const		int				Emotion2	= 2;	// 怒り：弱
		public		const		int				Emotion3	= 3;	// 動揺：大
		public		const		int				Emotion4	= 4;	// 動揺：小
		public		const		int				Emotion5	= 5;	// 喜び：花
		public		const		int				Emotion6	= 6;	// 悲しみ：雨
		public		const		int				Emotion7	= 7;	// 励まし：！
		public		const		int				Emotion8	= 8;	// 喜び：音符
		public		const		int				Emotion9	= 9;	// 喜び：音符（大）
		public		const		int				Emotion10	= 10;	// おねだり
		public		const		int				Emotion11	= 11;	// 発見
		public		const		int				Emotion12	= 12;	// 鈍感
		public		const		int				Emotion13	= 13;	// 無視
		public		const		int				EmotionSleep	= 14;	// 眠り
	
	
	
		
		/// <summary>
		/// Builds the effect resource name from the number, e.g. emotion 5 gives "talk_emotion_5"
		/// when isTalk is true and "area_emotion_5" otherwise.
		/// </summary>
		public static string GetEmotionName(int emotion, bool isTalk) {
			if (emotion != EmotionNone) {
				if (isTalk) {
					return	string.Format("talk_emotion_{0}", emotion);
				}
				else {
					return	string.Format("area_emotion_{0}", emotion);
				}
			}
			return	null;
		}

		/// <summary>
		/// Talk-style effects attach overhead and area-style ones at the top; a null target or
		/// EmotionNone is ignored.
		/// </summary>
		public static void AddEmotionEffect(AnimalData target, int emotion, bool isTalk) {
			if (emotion != EmotionNone && target != null) {
				string	effectName	= GetEmotionName(emotion, isTalk);
				if (isTalk) {
					target.AddEffectToOverhead(effectName);
				}
				else {
					target.AddEffectToTop(effectName);
				}
			}
		}

		
		
		
		
		/// <summary>
		/// Reads the "FaceData" JSON keyed by decimal strings "1" to "13", each entry holding
		/// EyeBrow, Eye and Mouse enum names; missing keys leave null slots, and slot 0 is never
		/// filled.
		/// </summary>
		private static faceData getFaceData(int face) {
			if (faceDatas == null) {
				Dictionary<string, object>	datas	= ResourceLoad.Json("FaceData");
				if (datas != null) {
					faceDatas = new faceData[faceLimit];
					for (int i = 1; i < faceLimit; i ++) {
						string	key	= i.ToString();
						if (datas.ContainsKey(key)) {
							Dictionary<string, object>	dic		= (Dictionary<string, object>)datas[key];
							HumanData.Expression		eyeBrow	= EnumUtility.Parse<HumanData.Expression>((string)dic["EyeBrow"]);
							HumanData.Expression		eye		= EnumUtility.Parse<HumanData.Expression>((string)dic["Eye"]);
							HumanData.Expression		mouse	= EnumUtility.Parse<HumanData.Expression>((string)dic["Mouse"]);
							faceDatas[i] = new faceData(eyeBrow, eye, mouse);
						}
					}
				}
			}
			
			// Out-of-range ids such as 0 or 14 return null, as do ids whose slot was left empty.
			if (faceDatas != null && face > 0 && face < faceDatas.Length) {
				return faceDatas[face];
			}
			return	null;
		}

		/// <summary>
		/// Only visible humans and stewards have face models; other animals, hidden ones and null
		/// return false.
		/// </summary>
		public static bool ChangeFaceParts(AnimalData ad, int face) {
			if (ad != null && ad.IsView) {
				if (ad.IsHuman) {
					HumanData	hd	= ad.GetHuman;
					return ChangeFaceParts(hd.HumanObject.HumanModel, hd.Appearance, hd.GetFacePartsType, face);
				}
				else if (ad.IsSteward) {
					StewardData	sd	= ad.GetSteward;
					return ChangeFaceParts(sd.StewardObject.HumanModel, sd.Appearance, sd.GetFacePartsType, face);
				}
			}
			return	false;
		}

		/// <summary>
		/// Returns true only when the face id has a table entry and its three expressions were
		/// applied to the model.
		/// </summary>
		public static bool ChangeFaceParts(HumanModel humanModel, AppearanceData appearanceData, ProfileData.FacePartsType partsType, int face) {
			if (face != FaceNotChange && humanModel != null && appearanceData != null) {
				faceData	fd	= getFaceData(face);
				if (fd != null) {
					humanModel.SetFacePartsTexture(appearanceData, partsType, fd.eyeBrow, fd.eye, fd.mouse);
					return			true;
				}
			}
			return	false;
		}
		
		
		
		

		/// <summary>
		/// Records sit in file order with blank lines skipped; getTalkData accepts a record only
		/// when its array position equals its message id, so ids in the file must be contiguous
		/// from the first line.
		/// </summary>
		private static msgData[]	msgDatas		= null;
		/// <summary>
		/// Order matters: CreateTalkStartList walks these ids front to back and stops at the first
		/// priority entry or at limitFirstSelect matches.
		/// </summary>
		private static	int[]		talkNewDatas	= null;
		private static	int[]		talkSpotDatas	= null;



		/// <summary>
		/// Each table loads once; a missing resource leaves it null so it is retried on the next
		/// call. Tables already loaded are not reloaded, so a later change of
		/// LanguageSettings.ResourceFooter does not affect them.
		/// </summary>
		public static void Initialize() {
			if (msgDatas == null) {
				string[]	lines	= ResourceLoad.Textlines(fileTalkData + LanguageSettings.ResourceFooter);
				if (lines != null) {
					List<msgData>		list	= new List<msgData>();
					foreach (string line in lines) {
						if (string.IsNullOrEmpty(line)) {
							continue;
						}
						list.Add(new msgData(line));
					}
					lines		= null;
					msgDatas	= list.ToArray();
				}
			}

			if (talkNewDatas == null) {
				string[]	lines	= ResourceLoad.Textlines(fileTalkNew + LanguageSettings.ResourceFooter);
				if (lines != null) {
					List<int>	list	= new List<int>();
					foreach (string line in lines) {
						int	val	= 0;
						if (string.IsNullOrEmpty(line)) {
							continue;
						}
						// A non-integer line ends parsing, keeping the ids read before it.
						try {
							val = int.Parse(line);
							list.Add(val);
						}
						catch {
							break;
						}
					}
					talkNewDatas	= list.ToArray();
				}
			}

			if (talkSpotDatas == null) {
				string[]	lines	= ResourceLoad.Textlines(fileTalkSpot + LanguageSettings.ResourceFooter);
				if (lines != null) {
					List<int>	list	= new List<int>();
					foreach (string line in lines) {
						int	val	= 0;
						if (string.IsNullOrEmpty(line)) {
							continue;
						}
						try {
							val = int.Parse(line);
							list.Add(val);
						}
						catch {
							break;
						}
					}
					talkSpotDatas	= list.ToArray();
				}
			}
		}
		
		
		
		/// <summary>
		/// Returns null for index 0 or below, past the end, or when the record there carries
		/// another id, e.g. a line that failed to parse and reset its id to 0.
		/// </summary>
		private static msgData getTalkData(int index) {
			if (msgDatas != null) {
				if (index > 0) {
					if (index < msgDatas.Length) {
						msgData	md	= msgDatas[index];
						if (md.MessageId == index) {
							return		md;
						}
					}
				}
			}
			return			null;
		}
		
		
		
		public static int HeadIconID(int index) {
			msgData		md	= getTalkData(index);
			if (md != null) {
				return md.HeadIcon;
			}
			return 0;
		}
		
		
		
		/// <summary>
		/// The motion field is expanded through ConvertMessage and may yield comma-separated
		/// values; only the first is the motion, e.g. "a,b" gives "a". With a null speaker the raw
		/// field is returned.
		/// </summary>
		public static string MotionName(int index, AnimalData spk, AnimalData lsn) {
			msgData		md	= getTalkData(index);
			if (md != null) {
				string	motionName	= md.MotionName;
				if (spk != null && !string.IsNullOrEmpty(motionName)) {
					motionName = ConvertMessage.Convert(motionName, spk, lsn, true/*language*/, false/*show*/);
					if (!string.IsNullOrEmpty(motionName)) {
						string[]	strs	= motionName.Split(',');
						if (strs != null && strs.Length >= 1) {
							return	strs[0];
						}
					}
				}
				return motionName;
			}
			return null;
		}
		
		/// <summary>
		/// For human speakers the same motion field, expanded in show mode, can override the stored
		/// face when it yields a positive integer; a non-numeric result is ignored and the stored
		/// face is used.
		/// </summary>
		public static int Face(int index, AnimalData spk, AnimalData lsn) {
			msgData		md	= getTalkData(index);
			if (md != null) {
				if (spk != null && spk.IsHuman) {
					string	motionName	= md.MotionName;
					if (!string.IsNullOrEmpty(motionName)) {
						motionName = ConvertMessage.Convert(motionName, spk, lsn, false/*language*/, true/*show*/);
						if (!string.IsNullOrEmpty(motionName)) {
							try {
								int	face = int.Parse(motionName);
								if (face > 0) {
									return	face;
								}
							}
							catch {
							}
						}
					}
				}
				return md.Face;
			}
			return FaceNotChange;
		}
		
		
		/// <summary>
		/// Unknown ids give null; otherwise speaker and listener are substituted into the stored
		/// text.
		/// </summary>
		public static string MsgText(int index, AnimalData speaker, AnimalData listener) {
			msgData		md	= getTalkData(index);
			if (md != null) {
				return TalkMessage.Convert(md.MessageText, speaker, listener);
			}
			return		null;
		}
		
		public static string TitleText(int index, AnimalData speaker, AnimalData listener) {
			msgData		md	= getTalkData(index);
			if (md != null) {
				return TalkMessage.Convert(md.TitleText, speaker, listener);
			}
			return		null;
		}
		




		#region 会話開始準備
		
		/// <summary>
		/// Returns null when the two are in different areas. Otherwise it returns matching ids
		/// followed by their priority total, e.g. matches with priorities 3 and 5 give [idA, idB,
		/// 8]. With no match the result is [0], which callers treat as no talk.
		/// </summary>
		public static List<int> CreateTalkStartList(AnimalData from, AnimalData to) {
			if (from.NowArea != to.NowArea) {
				return	null;
			}
			Initialize();
			
			List<int>	idList		= new List<int>();
			int			allMaxRate	= 0;
			TalkCondition		cond	= new TalkCondition(from, to);
			int[]				ids		= talkNewDatas;
			// The spot list is used only when from leads a date that to is chasing, not the
			// reverse.
			if (from.GetHuman != null && to.GetHuman != null) {
				from.GetHuman.CleanIntroduceCache();
				to.GetHuman.CleanIntroduceCache();
				if (from.GetHuman.IsDateLeader && to.GetHuman.IsDateChaser) {
					ids		= talkSpotDatas;
				}
			}
			for (int i = 0; i < ids.Length; i ++) {
				int			id		= ids[i];
				msgData		data	= getTalkData(id);
				if (data != null) {
					if (cond.IsConditions(data.CheckId)) {
						// A priority entry discards earlier matches and becomes the sole candidate
						// with its own priority as the total.
						if (data.IsPriority) {
							idList		= new List<int>();
							idList.Add(id);
							allMaxRate	= data.Priority;
							break;
						}
						idList.Add(id);
						allMaxRate	+= data.Priority;
						if (idList.Count >= limitFirstSelect) {
							break;
						}
					}
				}
			}
			// The trailing total is the contract with Choice, which excludes this last element
			// from the ids.
			idList.Add(allMaxRate);
			return		idList;
		}

		#endregion
		
		
		
		#region 次に話す内容の候補を作る


		/// <summary>
		/// Candidates are the answer ids of talkId, checked with listener as the one speaking,
		/// since the listener replies. There is no count cap, and an unknown talkId yields [0].
		/// </summary>
		public static List<int> FindAnswerList(AnimalData speaker, int talkId, AnimalData listener) {
			Initialize();

			List<int>	idList		= new List<int>();
			int			allMaxRate	= 0;
			msgData		data		= getTalkData(talkId);
			if (data != null) {
				TalkCondition		cond	= new TalkCondition(listener, speaker);
				List<int>	ansIds	= data.AnswerId;
				foreach (int id in ansIds) {
					msgData		ansdata		= getTalkData(id);
					if (ansdata != null) {
						if (cond.IsConditions(ansdata.CheckId)) {
							if (ansdata.IsPriority) {
								idList		= new List<int>();
								idList.Add(id);
								allMaxRate	= ansdata.Priority;
								break;
							}
							idList.Add(id);
							allMaxRate	+= ansdata.Priority;
						}
					}
				}
			}
			idList.Add(allMaxRate);
			return		idList;
		}
		
		/// <summary>
		/// Draws a value below or at the trailing total via RangeRandom and walks the ids, adding
		/// each priority until the draw falls under the running sum. For [10, 20, 8] with
		/// priorities 3 and 5, draws 0 to 2 give 10 and 3 to 7 give 20. If no id is reached,
		/// msgs[0] is returned; for a single-element list that is the total itself, and null gives
		/// 0.
		/// </summary>
		public static int Choice(List<int> msgs) {
			if (msgs != null) {
				if (msgs.Count > 1) {
					msgData		data;
					int			maxRate	= msgs[msgs.Count - 1];
					int			result	= UnityUtility.RangeRandom(0, maxRate);
					int			count	= 0;
					maxRate = 0;
					foreach (int id in msgs) {
						// Stops before the trailing total so it is never read as an id.
						if (count++ >= msgs.Count - 1) {
							break;
						}
						data = getTalkData(id);
						if (data != null) {
							if (data.IsPriority) {
								return	id;
							}
							else if (data.Priority > 0) {
								maxRate += data.Priority;
							}
							else {
								maxRate ++;
							}
							if (result < maxRate) {
								return		id;
							}
						}
					}
				}
				return			msgs[0];
			}
			return				0;
		}
		
		#endregion
		
		
		
		
		

		#region 会話そのもの
		

		/// <summary>
		/// Identical ids do nothing; any pair involving the player only gains one impression each
		/// way. NPC pairs show the ignore icon, pause for 1 second in an entrance zone or 1 to 3
		/// otherwise, and face each other before the conversation is run without display.
		/// </summary>
		public static void SilentMode(AnimalData from, AnimalData to) {
			// プレイヤー無視
			if (from.AnimalId == to.AnimalId) {
				return;
			}
			if (from.IsPlayer || to.IsPlayer) {
				from.AddImpression(to, 1);	// 友好度
				to.AddImpression(from, 1);	// 友好度
				return;
			}
			else {
				if (from.IsView) {
					AddEmotionEffect(from, Emotion13, false);
					if (!from.IsWorkingMotion && from.IsStanding) {
						from.StopWalk();
						int	ptime	= from.ViewObject.IsStayEntranceZone() ? 1 : UnityUtility.RangeRandom(1, 3);
						from.SetPauseTimer(ptime);
						if (to.IsView) {
							from.ViewObject.transform.LookAt(to.ViewObject.transform);
						}
					}
				}
				if (to.IsView) {
					AddEmotionEffect(to, Emotion13, false);
					if (!to.IsWorkingMotion && to.IsStanding) {
						to.StopWalk();
						int	ptime	= to.ViewObject.IsStayEntranceZone() ? 1 : UnityUtility.RangeRandom(1, 3);
						to.SetPauseTimer(ptime);
						if (from.IsView) {
							to.ViewObject.transform.LookAt(from.ViewObject.transform);
						}
					}
				}
			}
			
			
			// talkSea is the index of whoever spoke last. The opening line is from's; each loop
			// pass gets the other side's answer, up to 20 answers, ending early when no answer
			// matches.
			int				talkSea	= 0;
			AnimalData[]	animals	= new AnimalData[]{from, to};
			
			List<int>		talks	= CreateTalkStartList(from, to);
			if (talks != null) {
				if (talks.Count > 1) {
					int ansId	= silentSelectNPC(talks, from, to);
					for (int i = 0; i < 20; i ++) {
						int		sp	= talkSea;
						int		ls	= 1 - talkSea;
						talks		= FindAnswerList(animals[sp], ansId, animals[ls]);
						if (talks.Count > 1) {
							ansId = silentSelectNPC(talks, animals[ls], animals[sp]);
							talkSea = ls;
						}
						else {
							break;
						}
					}
				}
				else {
					// With no opening line available, a date pair led by from is ended without
					// recording the partner.
					if (from.IsHuman && to.IsHuman) {
						HumanData		hdSpk	= from.GetHuman;
						HumanData		hdLsn	= to.GetHuman;
						if (hdSpk != null && hdLsn != null && hdSpk.IsDateLeader && hdLsn.IsDateChaser) {
							ExitDate(hdSpk, hdLsn, false);
						}
					}
				}
				
				
				// Runs whether or not an opening line was found, but only when both are humans.
				HumanData		speaker = from.GetHuman;
				HumanData		listener = to.GetHuman;
				if (speaker != null && listener != null) {
					// 同じアイテムを持っていたら所有か譲渡
					UpdateAppearanceTalkEnd(speaker, listener);
					FinishedTalk(speaker, listener);
				}
			}
		}
		
		
		
		
		
		/// <summary>
		/// Updates only when each side already has the other in its friend list.
		/// </summary>
		public static void UpdateAppearanceTalkEnd(HumanData spk, HumanData lsn) {
			if (spk != null && lsn != null) {
				int					idxs	= spk.FindFriendIndex(lsn.ManId);
				int					idxl	= lsn.FindFriendIndex(spk.ManId);
				if (idxs >= 0 && idxl >= 0) {
					spk.ListFriends[idxs].UpdateAppearanceTalkEnd();
					lsn.ListFriends[idxl].UpdateAppearanceTalkEnd();
				}
			}
		}
		
		
		
		
		
		
		/// <summary>
		/// Each side ends its own leader or chaser mark; after passes the partner's ManId,
		/// otherwise 0. Both then lose today's date, current action and today's talk mark with each
		/// other.
		/// </summary>
		public static void ExitDate(HumanData hdSpk, HumanData hdLsn, bool after) {
			if (hdSpk != null && hdLsn != null) {
				if (hdSpk.IsDateLeader) {
					hdSpk.EndDateMarkLeader(after ? hdLsn.ManId : 0);
				}
				else if (hdSpk.IsDateChaser) {
					hdSpk.EndDateMarkChaser(after ? hdLsn.ManId : 0);
				}
				if (hdLsn.IsDateLeader) {
					hdLsn.EndDateMarkLeader(after ? hdSpk.ManId : 0);
				}
				else if (hdLsn.IsDateChaser) {
					hdLsn.EndDateMarkChaser(after ? hdSpk.ManId : 0);
				}
				hdSpk.TodayDate = null;
				hdLsn.TodayDate = null;
				hdSpk.ResetAction();
				hdLsn.ResetAction();
				hdSpk.ClearTodayTalkMark(hdLsn);
				hdLsn.ClearTodayTalkMark(hdSpk);
			}
		}
		
		
		
		
		
		/// <summary>
		/// Picks a line by weight and applies its effects with from as speaker.
		/// </summary>
		private static int silentSelectNPC(List<int> talks, AnimalData from, AnimalData to) {
			int			ansId = Choice(talks);
			ExecuteEffect(ansId, from, to);
			return		ansId;
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Visible speakers register the spoken line with AreaController; motion and head icon play
		/// only when neither side is the player, skipping "stand" and an animation already playing.
		/// Impressions rise by 1 each way even for unknown ids, which then return false.
		/// </summary>
		public static bool ExecuteEffect(int talkId, AnimalData speaker, AnimalData listener) {
			if (speaker.IsView) {
				AreaController	ac	= AreaController.Instance;
				if (ac != null) {
					ac.AddSpeakMessage(speaker.AnimalId, talkId);
				}
				if (!speaker.IsPlayer && !listener.IsPlayer) {
					if (speaker.IsStanding) {
						string		talkmotion	= MotionName(talkId, speaker, listener);
						if (!string.IsNullOrEmpty(talkmotion) && !talkmotion.Equals("stand") && !speaker.ViewObject.IsPlayingAnimation(talkmotion)) {
							speaker.ViewObject.AnimatorPlay(talkmotion);
						}
					}
					int			headicon	= HeadIconID(talkId);
					if (headicon != EmotionNone) {
						AddEmotionEffect(speaker, headicon, false);
					}
				}
			}
			
			speaker.AddImpression(listener, 1);	// 友好度
			listener.AddImpression(speaker, 1);	// 友好度
			
			msgData		md	= getTalkData(talkId);
			if (md != null) {
				return TalkEffect.Execute(md.EffectId, speaker, listener, md.OptionId);
			}
			return		false;
		}
		
		
		#endregion
		
		
		
		
		
		
		
		
		
		
		
		#region 会話イベントの終了
		
		/// <summary>
		/// The speaker's hug flag is checked first, so at most one hug action starts. The
		/// friend-count guide appears only when the player took part, and TalkEffect.StartEvent
		/// runs last.
		/// </summary>
		public static void FinishedTalk(HumanData speaker, HumanData listener) {
			// 抱きかかえ動作
			if (speaker.IsHugBabyActionFlag) {
				speaker.StartHugBabyAction(listener);
			}
			else if (listener.IsHugBabyActionFlag) {
				listener.StartHugBabyAction(speaker);
			}
			
			speaker.CleanIntroduceCache();
			listener.CleanIntroduceCache();

			if (speaker.IsPlayer || listener.IsPlayer) {
				guideFriends();
			}
			
			TalkEffect.StartEvent();
		}
		
		
		
		/// <summary>
		/// At 40 or more friends the 40-friend panel is shown; reaching exactly the player's friend
		/// limit adds the full-list panel.
		/// </summary>
		private static void guideFriends() {
			HumanData	player	= WorldData.PlayerData;
			if (player != null) {
				int		count	= player.ListFriendsCount;
				if (count >= 40) {
					WorldData.TutorialInfo.Panel(player, TutorialData.ID.LimitFriend40, null, true);
				
					if (count == player.LimitFriendCount) {
						WorldData.TutorialInfo.Panel(player, TutorialData.ID.LimitFriendFull, null, true);
					}
				}
			}
		}
		#endregion
		
		
		
		
		
		
		/// <summary>
		/// One face id's eyebrow, eye and mouth expressions, passed together to
		/// SetFacePartsTexture.
		/// </summary>
		private class faceData {
			public			HumanData.Expression	eyeBrow;
			public			HumanData.Expression	eye;
			public			HumanData.Expression	mouse;
			
			public faceData(HumanData.Expression eyeBrow, HumanData.Expression eye, HumanData.Expression mouse) {
				this.eyeBrow	= eyeBrow;
				this.eye		= eye;
				this.mouse		= mouse;
			}
		}
		
		
		
		
		
		
		
		/// <summary>
		/// Parses one TalkData line read in order: "{", id, priority, check ids, answer ids, face,
		/// motion, ",", head icon, effect, option, text, title, "}" and ",". Priority at or below 0
		/// becomes 1. Any mismatch zeroes the ids, nulls both lists and sets FaceNormal, so
		/// getTalkData never returns that record. The literal "\n" escape is expanded in the
		/// message text only.
		/// </summary>
		private class msgData : TextData {
			private			int					msgId;
			private			int					priority;
			private			List<int>			chkId;
			private			List<int>			ansId;
			private			int					face;
			private			string				motionName;
			private			int					headIcon;
			private			int					effectId;
			private			int					optionId;
			private			string				msgText;
			private			string				msgTitle;
			
			public msgData(string str) : base(null) {
				reset(str);
				
				if (getCurrentChar == "{") {
					msgId					= getCurrentInt;
					priority				= getCurrentInt;
					if (priority <= 0) {
						priority			= 1;
					}
					
					
					
					
					chkId					= getCurrentSimpleIntArray;
					
					ansId					= getCurrentSimpleIntArray;
					
					face					= getCurrentInt;
					motionName				= getCurrentText;
					if (getCurrentChar == ",") {
						headIcon			= getCurrentInt;
						effectId			= getCurrentInt;
						optionId			= getCurrentInt;
						msgText				= getCurrentText;
						msgTitle			= getCurrentText;
						
						if (getCurrentChar == "}") {
							if (getCurrentChar == ",") {
								msgText = msgText.Replace("\\n", "\n");
								return;
							}
						}
					}
				}
				
				msgId = effectId = optionId = priority = 0;
				chkId = ansId = null;
				msgText = null;
				face = TalkData.FaceNormal;
			}
			
			// 以下プロパティ
			
			public int MessageId {
				get { return	msgId; }
			}
			/// <summary>
			/// Priorities of 10000 or more win outright in CreateTalkStartList, FindAnswerList and
			/// Choice instead of being weighted.
			/// </summary>
			public bool IsPriority {
				get { return (priority >= 10000) ? true : false; }
			}
			public int Priority {
				get { return	priority; }
			}
			
			
			
			public List<int> CheckId {
				get { return	chkId; }
			}
			
			public List<int> AnswerId {
				get { return	ansId; }
			}
			
			
			
			
			
			public int Face {
				get { return	face; }
			}
			
			public string MotionName {
				get { return	motionName; }
			}
			
			public int HeadIcon {
				get { return	headIcon; }
			}
			
			
			
			public int EffectId {
				get { return	effectId; }
			}
			public int OptionId {
				get { return	optionId; }
			}
			
			
			
			public string MessageText {
				get { return	msgText; }
			}
			
			public string TitleText {
				get { return	msgTitle; }
			}
		}
	}
