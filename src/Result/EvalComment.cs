/*
 * Turns evaluation grades into Japanese feedback comments, where a lower grade number means a
 * better result. Initialize pairs m_evalList with m_commentJpList into m_commentList, and
 * GetCommnent picks from that list, so it needs Initialize to have run first. GetCommnentORG picks
 * from the fixed commentlist table instead. It averages three grades into a band and combines that
 * band with the talk grade. The three result-screen variants clamp a count or judgement into small
 * local tables and need no setup.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Project.Common;

namespace Project.Result
{
	public static class EvalComment
	{
		/// <summary>
		/// Numbering starts at 1, and the order matches both m_evalList and m_commentJpList.
		/// </summary>
		public enum Eval
		{
			all_S = 1,
			no_grade,
			pronunciation_Low,
			impression_Low,
			fluency_Low,
			talk_Low,
			pronunciation_Middle,
			impression_Middle,
			fluency_Middle,
			talk_Middle,
			pronunciation_High,
			impression_High,
			fluency_High,
			talk_High
		};

		public class CommentData
		{
			public Eval commentId = Eval.no_grade;
			public string commentEn = "";
			public string commentJp = "";
		};

		/// <summary>
		/// This array is parallel with m_commentJpList, so entry i of one pairs with entry i of the
		/// other.
		/// </summary>
		static Eval[] m_evalList = {
			 Eval.all_S,
			 Eval.no_grade,
			 Eval.pronunciation_Low,
			 Eval.impression_Low,
			 Eval.fluency_Low,
			 Eval.talk_Low,
			 Eval.pronunciation_Middle,
			 Eval.impression_Middle,
			 Eval.fluency_Middle,
			 Eval.talk_Middle,
			 Eval.pronunciation_High,
			 Eval.impression_High,
			 Eval.fluency_High,
			 Eval.talk_High

		};

		static string[] m_commentJpList = {
			"ワオ！\n信じられない！完璧ね！\n私より上手なんじゃないかしら。",
			"少し難しかったかしら？\nめげずに頑張りましょう！",
			"うまく発音できてないみたい。\n背筋を伸ばしてみましょう。\nあなたならきっとできるわ！",
			"元気が足りなかったかしら。\nもっと自信を持って！\nあなたならきっとできるわ！",
			"リズムに乗れていないみたい。\nテンポよく話してみましょう。\nあなたならきっとできるわ！",
			"伝える内容を間違ったみたい。\n相手の会話をもう一度\nチェックしてみましょう。",
			"いい感じよ。\nイントネーションをよくすれば\nもっと上手になるわ！\nこの調子で頑張りましょう！",
			"いい感じよ。\nはっきりと話すことができれば\nもっと上手になるわ！\nこの調子で頑張りましょう！",
			"いい感じよ。\nリズムに乗ってテンポよく話せば\nもっと上手になるわ！\nこの調子で頑張りましょう！",
			"いい感じよ。\n相手の言葉を理解すれば\nもっと上手になるわ！\nこの調子で頑張りましょう！",
			"驚いたわ！\nネイティブに話せているわね！\nここまで来たら\nパーフェクトを目指しましょう！",
			"すごくいい感じよ！\n自信を持って話せているわね！\nここまで来たら\nパーフェクトを目指しましょう！",
			"すばらしいわ！\nナチュラルに話せているわね。\nここまで来たら\nパーフェクトを目指しましょう！",
			"惜しい！\nもう少しで完璧ね！\nここまで来たら\nパーフェクトを目指しましょう！",
		};

		/// <summary>
		/// Initialize appends a full set on each call, but lookups use First, so the first set
		/// always wins.
		/// </summary>
		static List<CommentData> m_commentList = new List<CommentData>();

		/// <summary>
		/// These are the bands GetCommnentORG derives from the average grade, with S the best and D
		/// the worst.
		/// </summary>
		enum CountAverage
		{
			S = 0,
			A,
			B,
			C,
			D
		}

		/// <summary>
		/// Indices 0 to 19 hold four talk columns in rows from D up to S, and indices 20 to 24 are
		/// the row used for any other talk value, also from D up to S.
		/// </summary>
		static string[] commentlist = new string[]
		{
			"惜しい！\n話す内容はかんぺきよ。\n発音を注意すれば\n絶対にクリアできるわ！\nがんばってね！",
			"惜しい！\n話す内容はよかったわ。\n発音を注意すれば\n絶対にクリアできるわ！\nがんばってね！",
			"惜しい！\n話す内容はよかったわ。\n発音を注意すれば\n絶対にクリアできるわ！\nがんばってね！",
			"少しむずかしかったかしら？\nめげずにがんばりましょう！\nあなたならできるわ！",
			"いい感じよ。\n話す内容はかんぺきね！\nつぎは発音を\n注意してみてね。\nあなたならできるわ！",
			"いい感じよ。\nこの調子でがんばってね！\nつぎは発音を\n注意してみてね。\nあなたならできるわ！",
			"いい感じよ。\nこの調子でがんばってね！\nつぎは発音を\n注意してみてね。\nあなたならできるわ！",
			"少しむずかしかったかしら？\nめげずにがんばりましょう！\nあなたならできるわ！",


			"いい感じよ！\n話す内容も発音も\nよくできていたわ！\nがんばったね！",
			"いい感じよ！\nよくできていたわ。\nあなたならさらに上を\n目指せるわ！\nがんばってね！",
			"いい感じよ！\nこの調子でがんばってね！\nあなたならさらに上を\n目指せるわ！",
			"少しむずかしかったかしら？\n発音は上手にできていたわ。\nめげずにがんばりましょう！\nあなたならできるわ！",



			"すごいわ！\n話す内容も発音も\nとてもよくできていたわ！\nおめでとう！",
			"とてもいい感じよ！\n話す内容も発音も\nよくできていたわ。\nおめでとう！",
			"いい感じよ！\n発音はとても上手だったわ\n次は話す内容に\n気をつけてみてね！",
			"惜しい！\n発音はとても上手だったわ\n正しく答えらるように\nがんばってね！",

			"ワオ！すごいわ！\n話す内容も発音も\nかんぺきだったわね！\nおめでとう！",
			"とてもいい感じよ！\nかんぺきに発音できたわね！\n次は内容もパーフェクト\n目指してがんばってね！\nおめでとう！",
			"いい感じよ！\n発音はかんぺきだったわ\n次は話す内容に\n気をつけてみてね！",
			"惜しい！\n発音はかんぺきだったわ\n正しく答えらるように\nがんばってね！",
			"うまく発音できてないみたい。\n背筋を伸ばしてみましょう。\nあなたならきっとできるわ！",
			"惜しい！\nはっきりと話すことができれば\nもっと上手になるわ\nこの調子でがんばりましょう",
			"いい感じよ！\nもう少しでネイティブ級よ！\nがんばってね",
			"とてもいい感じよ！\n上手に発音できていたわね！",
			"ワオ！\n信じられない！完璧ね！\n私より上手じゃないかしら。"

		};


		public static void Initialize()
		{

			// On a length mismatch the list stays empty, so GetCommnent falls back to its default
			// data.
			if( m_evalList.Length != m_commentJpList.Length)
			{
				Debug.Log("辞書作成失敗");
				return;
			}

			for( int i = 0; i < m_evalList.Length; i++)
			{
				CommentData data = new CommentData();
				data.commentId = m_evalList[i];
				// Spaces become non-breaking spaces so that line wrapping does not split the text
				// at them.
				data.commentJp = m_commentJpList[i].Replace(" ", "\u00A0");

				m_commentList.Add(data);
			}
		}

		public static CommentData GetCommnent( int pronunciation, int impression, int fluency, int talk )
		{
			CommentData data = new CommentData();

			int[] details;
			// A talk grade of 7 leaves talk out of the worst-grade search.
			if (talk == 7)
			{
				details = new int[] { pronunciation, impression, fluency };
			}
			else
			{
				details = new int[] { pronunciation, impression, fluency, talk };
			}

			if (m_commentList.Count > 0)
			{

				//最悪の評価を出す
				int worst = details[0];
				// The worst grade is the largest number; for example, (2,4,3,2) gives 4.
				for (int i = 1; i < details.Length; i++)
				{
					worst = worst > details[i] ? worst : details[i];
				}

				List<CommentData> candidate = new List<CommentData>();

				// A worst grade of 1 picks all_S, 2 picks High, 3 or 4 picks Middle, 5 picks Low
				// and 6 picks no_grade. Any other value keeps the fresh default CommentData, whose
				// id is no_grade.
				switch (worst)
				{
					case 1:
						data = m_commentList.Where(x => {  return x.commentId == Eval.all_S; }).First();
						break;

					case 2:
						// Each category whose grade equals the worst adds its comment; for
						// example, (4,2,4,1) adds pronunciation_Middle and fluency_Middle.
						if(pronunciation == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.pronunciation_High; }).First());
						}
						if( impression == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.impression_High; }).First());
						}
						if( fluency == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.fluency_High; }).First());
						}
						if( talk == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.talk_High; }).First());
						}
						break;

					case 3:
					case 4:
						if (pronunciation == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.pronunciation_Middle; }).First());
						}
						if (impression == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.impression_Middle; }).First());
						}
						if (fluency == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.fluency_Middle; }).First());
						}
						if (talk == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.talk_Middle; }).First());
						}
						break;

					case 5:
						if (pronunciation == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.pronunciation_Low; }).First());
						}
						if (impression == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.impression_Low; }).First());
						}
						if (fluency == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.fluency_Low; }).First());
						}
						if (talk == worst)
						{
							candidate.Add(m_commentList.Where(x => { return x.commentId == Eval.talk_Low; }).First());
						}
						break;
					
					case 6:
						data = m_commentList.Where(x => { return x.commentId == Eval.no_grade; }).First();
						break;
				}
				Debug.Log("コメント候補:" + candidate.Count + "件");
				if(candidate.Count > 0)
				{
					// When categories tie, one of them is chosen at random; the upper bound is
					// exclusive, so every candidate can be picked.
					data = candidate[Random.Range(0, candidate.Count)];
				}
			}
			else
			{
				// Without Initialize, the caller gets the default data.
				Debug.Log("辞書の初期化ができていない");
			}

			return data;
		}




		// getCommentORG
		public static string GetCommnentORG(int pronunciation, int impression, int fluency, int talk)
		{
			Debug.Log ("GetCommnentORG: " + pronunciation + ", " + impression + ", " + fluency + ", " + talk);

			// 未判定の救済
			float coP = ((pronunciation <= 0) ? 6f : (float)pronunciation);
			float coS = ((impression <= 0) ? 6f : (float)impression);
			float coF = ((fluency <= 0) ? 6f : (float)fluency);

			// Talk is not part of the average. For example, (1,2,3) averages 2.0 and gives A,
			// while (2,3,3) averages about 2.67 and gives B.
			float average = (coP + coS + coF) / 3f;
			CountAverage judge = Project.Result.EvalComment.CountAverage.S;
			if (average <= 1)
			{
				judge = Project.Result.EvalComment.CountAverage.S;
			}
			else if (average <= 2)
			{
				judge = Project.Result.EvalComment.CountAverage.A;
			}
			else if (average <= 3)
			{
				judge = Project.Result.EvalComment.CountAverage.B;
			}
			else if (average <= 4)
			{
				judge = Project.Result.EvalComment.CountAverage.C;
			}
			else
			{
				judge = Project.Result.EvalComment.CountAverage.D;
			}

			Debug.Log("average " + average + "L: " + judge);
			int number = 20;

			// For talk values 1 to 4, number = (talk-1) + 4 × row, with D as row 0 and S as row 4;
			// talk 2 with band B gives 1 + 4×2 = 9.
			switch(talk){
			case 1:
				switch(judge){
				case Project.Result.EvalComment.CountAverage.D:
					number = 0;
					break;
				case Project.Result.EvalComment.CountAverage.C:
					number = 4;
					break;
				case Project.Result.EvalComment.CountAverage.B:
					number = 8;
					break;
				case Project.Result.EvalComment.CountAverage.A:
					number = 12;
					break;
				case Project.Result.EvalComment.CountAverage.S:
					number = 16;
					break;
				}

				break;

			case 2:
				switch(judge){
				case Project.Result.EvalComment.CountAverage.D:
					number = 1;
					break;
				case Project.Result.EvalComment.CountAverage.C:
					number = 5;
					break;
				case Project.Result.EvalComment.CountAverage.B:
					number = 9;
					break;
				case Project.Result.EvalComment.CountAverage.A:
					number = 13;
					break;
				case Project.Result.EvalComment.CountAverage.S:
					number = 17;
					break;
				}

				break;

			case 3:
				switch(judge){
				case Project.Result.EvalComment.CountAverage.D:
					number = 2;
					break;
				case Project.Result.EvalComment.CountAverage.C:
					number = 6;
					break;
				case Project.Result.EvalComment.CountAverage.B:
					number = 10;
					break;
				case Project.Result.EvalComment.CountAverage.A:
					number = 14;
					break;
				case Project.Result.EvalComment.CountAverage.S:
					number = 18;
					break;
				}

				break;

			case 4:
				switch(judge){
				case Project.Result.EvalComment.CountAverage.D:
					number = 3;
					break;
				case Project.Result.EvalComment.CountAverage.C:
					number = 7;
					break;
				case Project.Result.EvalComment.CountAverage.B:
					number = 11;
					break;
				case Project.Result.EvalComment.CountAverage.A:
					number = 15;
					break;
				case Project.Result.EvalComment.CountAverage.S:
					number = 19;
					break;
				}
				break;

			// Any other talk value, including 0 or 7, selects from 20 (D) to 24 (S).
			default:
				switch(judge){
				case Project.Result.EvalComment.CountAverage.D:
					number = 20;
					break;
				case Project.Result.EvalComment.CountAverage.C:
					number = 21;
					break;
				case Project.Result.EvalComment.CountAverage.B:
					number = 22;
					break;
				case Project.Result.EvalComment.CountAverage.A:
					number = 23;
					break;
				case Project.Result.EvalComment.CountAverage.S:
					number = 24;
					break;
				}
				break;

			}

			// An index past the end of the table falls back to 20.
			if (number >= commentlist.Length)
			{
				number = 20;
			}

			return commentlist[number];
		}





		/// <summary>
		/// A judgement of 0 or below returns the first message, and 1 or above returns the second.
		/// </summary>
		public static string GetCommnentORG_SentenceScramble( int judgement )
		{
			string[] retireMessage = {

				"惜しい！\n次はクリアできるように\nがんばりましょうね！",
				"すばらしいわ！\nこの調子で頑張りましょう！",
			};

			int number = judgement;

			if (judgement < 0)
			{
				number = 0;
			}

			if (judgement >= retireMessage.Length)
			{
				number = retireMessage.Length - 1;
			}

			return retireMessage[number];
		}

		/// <summary>
		/// Negative counts clamp to 0. Counts 0 to 2 share the first message text, 3 and 4 share
		/// the second, and 5 or more get the last.
		/// </summary>
		public static string GetCommnentORG_PhonicsFestival(int annserCount)
		{
			string[] retireMessage = {

				"音を覚えていないみたい。\nルールをもう一度\n復習してみてね！",
				"音を覚えていないみたい。\nルールをもう一度\n復習してみてね！",
				"音を覚えていないみたい。\nルールをもう一度\n復習してみてね！",
				"惜しい！\nもう少しでコンプリートね。\n音をしっかり\n思い出してみましょう！",
				"惜しい！\nもう少しでコンプリートね。\n音をしっかり\n思い出してみましょう！",
				"すばらしいわ！\nフォニックスをばっちり\n覚えているわね！",
			};

			int number = annserCount;

			if (annserCount < 0)
			{
				number = 0;
			}

			if (annserCount >= retireMessage.Length)
			{
				number = retireMessage.Length - 1;
			}

			return retireMessage[number];
		}

		/// <summary>
		/// Clamps the same way as the sentence-scramble variant: 0 or below gives the first
		/// message, and 1 or above gives the second.
		/// </summary>
		public static string GetCommnentORG_LIGHTNING(int judgement)
		{
			string[] retireMessage = {

				"惜しい！\nもう少しだったわね。\n意味をしっかり覚えて\nまたチャレンジしてね！",
				"すばらしいわ！\n今度はもっと\nタイムを短くできるよう\nがんばってね！",
			};

			int number = judgement;

			if (judgement < 0)
			{
				number = 0;
			}

			if (judgement >= retireMessage.Length)
			{
				number = retireMessage.Length - 1;
			}

			return retireMessage[number];
		}

	}
}
