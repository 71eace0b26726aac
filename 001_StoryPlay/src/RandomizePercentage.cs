/*
 * Turns the diagnosis answers into per-character match percentages. init counts how often each
 * character appears in the chosen answers, sorts the characters by count and hands out percentages
 * from a table picked by the number of characters. The insertion order into percentageNum becomes
 * the ranking that the result screen uses to order its banners. setPercentage shows the stored
 * value, or "???" if the diagnosis was skipped or the character is unknown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class RandomizePercentage : MonoBehaviour {
	const int				MAX_PERCENT			= 100;
	const int				DOWN_PERCENT		= 25;
	const int				MAX_CAHARA			= 10;

	public UILabel			percentageLabel;
	public int				topCharaId;
	public int				selectCharId;

	private Dictionary<int,int>	percentageNum;
	private int[] PERCENT_THREE_PERSONS	= { 100,		75,		50 };
	private int[] PERCENT_FOUR_PERSONS	= { 100,		75, 	50, 	50 };
	private int[] PERCENT_FIVE_PERSONS	= { 100,		75, 	75, 	50, 		50 };
	private int[] PERCENT_SIX_PERSONS	= { 100,		75, 	75, 	50, 		50,		50};

	public RandomizePercentage () {
	}
	
	public void setRandomPercentage() {
		// Random.value lies in [0,1], so the result is 10 to 90.
		int random = Mathf.FloorToInt(UnityEngine.Random.value*80)+MAX_CAHARA;
		percentageLabel.text = random.ToString();
	}

	public void setPercentage (int charaId) {
		selectCharId = charaId;
		
		if (DiagnosisQuestionManager.I.diagnosisSkipped) {
			percentageLabel.text = "???";
			return;
		}

		if( percentageNum.ContainsKey(charaId) ) {
			percentageLabel.text = percentageNum[charaId].ToString();
		} else {
			percentageLabel.text = "???";
		}
	}

	public int GetPercentageRanking(int id) {
		int num = 0;
		// The ranking is a character's position in percentageNum, which init filled in sorted
		// order.
		foreach ( KeyValuePair<int, int> pair in percentageNum ) {
			if ( pair.Key == id ) {
				return num;
			}
			num++;
		}
		return -1;
	}
	
	public void init () {
		topCharaId = 0;
		
		Dictionary<int,int>	answerNum;
		answerNum = new Dictionary<int, int>();

		percentageNum = new Dictionary<int, int>();

		Array.ForEach(DiagnosisQuestionManager.I.questions, q => {
			// First pass: every nonzero id is set to zero, so characters that were never picked
			// still appear. Id 0 means no character.
			Array.ForEach(q.answer_charID_main, id=> {if (id!=0) answerNum[id]=0;});
			Array.ForEach(q.answer_charID_sub, id=> {if (id!=0) answerNum[id]=0;});
		});
		
		// Second pass: the main and sub characters of each selected answer each gain one point.
		Array.ForEach(DiagnosisQuestionManager.I.questions, q => {
				if (q.answer_charID_main[q.selected]!=0)
					answerNum[q.answer_charID_main[q.selected]]++;
				if (q.answer_charID_sub[q.selected]!=0)
					answerNum[q.answer_charID_sub[q.selected]]++;
			});
		
		List<KeyValuePair<int, int>> sortedAN = answerNum.ToList();

		// Sorts in descending count order. List.Sort is not stable, so characters with equal
		// counts may come out in either order.
		sortedAN.Sort( CompareFunc );
		
		// Picks the table by character count: 3 characters use index 0, and 6 use index 3. For
		// example, counts A:4, B:3, C:1, D:0 use index 1, giving A 100, B 75, C 50 and D 50.
		int numOfPercentage = sortedAN.Count - 3;
		int[][] PERCENT_NUM = { PERCENT_THREE_PERSONS, PERCENT_FOUR_PERSONS, PERCENT_FIVE_PERSONS, PERCENT_SIX_PERSONS };
		
		int pi = 0;
		foreach( KeyValuePair<int, int> pair in sortedAN ) {
			// topCharaId was reset to 0, so the first entry, the one with the highest count,
			// becomes the top character.
			if( topCharaId == 0 ) {
				topCharaId = pair.Key;
			}

			percentageNum.Add( pair.Key, PERCENT_NUM[ numOfPercentage ][ pi ] );
			pi++;
		}
							
		selectCharId = topCharaId;
	}

	static int CompareFunc(KeyValuePair<int, int> a, KeyValuePair<int, int> b) {
		// The result is negative when a has the larger count, which places a first.
		return b.Value-a.Value;
	}

	public void setTruePercentage() {
		setPercentage( selectCharId );
	}
}
