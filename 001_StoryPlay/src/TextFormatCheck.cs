/*
 * Validates user-entered text through one lazily created shared instance, logging each check's
 * progress with Debug.Log. Most checks return true when the text passes. checkSymbol rejects any
 * character from a fixed set of punctuation, regex metacharacters and space, and checkEmoji walks
 * the text element by element. It rejects two-char elements by surrogate and combining tests and
 * single chars by a series of code-point tables. checkSpecialChar chains those two,
 * checkLengthRange and checkNullOrEmpty cover length, and checkWordContaining returns true on a
 * match instead.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Globalization;

public class TextFormatCheck{

    // UnicodeTR51 Emoji と Unicode 特殊文字

    // シンボル文字
    private const string PATTERN_SYMBOL = @"[\\ \^\.\$\*\?\|\(\)\[\]\{\}\+\-,:;_\@\&\#\'\""]";

    // 重複可能文字
    private const string PATTERN_COMBINING = @"\u20E3";

    // 重複可能文字
    private const string PATTERN_HIGHT_REGIONAL_INDICATOR = @"[\uD83C-\uDDE6]";

    // 重複可能文字
    private const string PATTERN_LOW_REGIONAL_INDICATOR = @"[\uD83C-\uDDFF]";

    // サロゲート文字
    private const string PATTERN_HIGHT_SURROGATE = @"[\uD800-\uDBFF]|[\uDC00-\uDFFF]";

    // サロゲート文字
    private const string PATTERN_LOW_SURROGATE = @"[\uD800-\uDBFF]|[\uDC00-\uDFFF]";

    // Docomoの絵文字一覧
    private const string PATTERN_DOCOMO = @"[\uE63E-\uE6A5]|[\uE6AC-\uE6AE]|[\uE6B1-\uE6BA]|[\uE6CE-\uE757]";

    //Auの絵文字一覧
    private const string PATTERN_AU = @"[\uE468-\uE5DF]|[\uEA80-\uEB88]";

    // SoftBankの絵文字一覧
    private const string PATTERN_SOFTBANK = @"[\uE001-\uE05A]|[\uE101-\uE15A]|[\uE201-\uE253]|[\uE301-\uE34D]|[\uE401-\uE44C]|[\uE501-\uE537]";

    // EMobileの絵文字一覧
    private const string PATTERN_EMOBILE = @"[\uE63E-\uE6A5]|[\uE6AC-\uE6AE]|[\uE6B1-\uE6BA]|[\uE6CE-\uE757]|[\uE600-\uE619]";

    // Willcom（現Y!mobile）の絵文字一覧
    private const string PATTERN_WILLCOM = @"[\uF040-\uF0D7]|\uF0D9|\uF0DB|\uF0E0|\uF0E3|\uF0E7|\uF0E9|\uF0F0|\uF0FC|" +
                                    @"\uF140|\uF148|\uF14D|\uF150|[\uF89F-\uF8FC]|[\uF940-\uF949]|[\uF940-\uF949]|[\uF972-\uF97E]|[\uF980-\uF990]|\uF9B0|" +
                                    @"[\uF991-\uF9AF]|[\uF950-\uF952]|[\uF955-\uF957]|[\uF95B-\uF95E]|[\uF9B1-\uF9FC]";


    // Unicodeの絵文字一覧
    private const string PATTERN_UNICODE = @"(?:\u00A9|\u00AE|\u2002|\u2003|\u2005|\u203C|\u2049|\u2122|\u2139|[\u2194-\u2199]|\u21A9|\u21AA|\u231A|\u231B|\u23E9|\u23EA|\u23EB|\u23EC|\u23F0|\u23F3|\u24C2|\u25AA|\u25AB|\u25B6|\u25C0|\u25FB|\u25FC|\u25FD|\u25FE|\u2600|\u2601|\u260E|\u2611|\u2614|\u2615|\u261D|\u263A|\u2648|\u2649|\u264A|\u264B|\u264C|\u264D|\u264E|\u264F|\u2650|\u2651|\u2652|\u2653|\u2660|\u2663|\u2665|\u2666|\u2668|\u267B|\u267F|\u2693|\u26A0|\u26A1|\u26AA|\u26AB|\u26BD|\u26BE|\u26C4|\u26C5|\u26CE|\u26D4|\u26EA|\u26F2|\u26F3|\u26F5|\u26FA|\u26FD|\u2702|\u2705|\u2708|\u2709|\u270A|\u270B|\u270C|\u270F|\u2712|\u2714|\u2716|\u2728|\u2733|\u2734|\u2744|\u2747|\u274C|\u274E|\u2753|\u2754|\u2755|\u2757|\u2764|\u2795|\u2796|\u2797|\u27A1|\u27B0|\u27BF|\u2934|\u2935|\u2B05|\u2B06|\u2B07|\u2B1B|\u2B1C|\u2B50|\u2B55|\u3030|\u303D|\u3297|\u3299)";



    private static TextFormatCheck _instance;

	private TextFormatCheck(){

	}
    /// <summary>
    /// Creates the instance on the first call and returns that same one afterwards; the private
    /// constructor leaves this as the only way to get one.
    /// </summary>
    public static TextFormatCheck GetInstance(){
        Debug.Log("TextFormatCheck GetInstance strart");
        if( _instance == null ){
            _instance = new TextFormatCheck();
        }

        Debug.Log("TextFormatCheck GetInstance end");
        return _instance;
    }
	
	/// <summary>
	/// Returns false for null or empty input and true otherwise.
	/// </summary>
	public bool checkNullOrEmpty(string target)
	{
		// A string of only spaces is not empty and so passes.
		Debug.Log("TextFormatCheck checkEmpty strart");
		bool ret = true;
		
		// 空文字だったら
		if(string.IsNullOrEmpty( target ) == true){
			Debug.Log("TextFormatCheck target is null or empty charactor string!!");
			return false;
		}
		Debug.Log("TextFormatCheck checkEmpty end");
		return ret;
	}

	/// <summary>
	/// Passes when fromAndOver &lt; Length &lt;= toUnder, so the lower bound is exclusive and the
	/// upper inclusive: with 0 and 10, lengths 1 through 10 pass and 0 or 11 fail. Length counts
	/// UTF-16 units, so a surrogate pair counts 2, and a null target throws.
	/// </summary>
	public bool checkLengthRange(string target, int fromAndOver , int toUnder)
	{
		Debug.Log("TextFormatCheck checkLengthRange strart");
		bool ret = true;
		if(target.Length <= fromAndOver || target.Length > toUnder){
			Debug.Log("TextFormatCheck target length is outside this range!! Range = [" + fromAndOver + "] and Over [" + toUnder +"] under.");
			ret = false;
		}
		
		Debug.Log("TextFormatCheck checkLengthRange end");
		return ret;
	}

	/// <summary>
	/// Symbols are checked first, and a failure there returns before the emoji scan runs; the
	/// result is true only when both pass.
	/// </summary>
	public bool checkSpecialChar(string target)
	{
		Debug.Log("TextFormatCheck checkSpecialChar strart");
		
        // 記号が含まれていないか
        if(checkSymbol(target) == false){
            Debug.Log("TextFormatCheck checkSpecialChar end");
            return false;
        }

        // 絵文字が含まれていないか
        if(checkEmoji(target) == false){
            Debug.Log("TextFormatCheck checkSpecialChar end");
            return false;
        }
		Debug.Log("TextFormatCheck checkSpecialChar end");
		return true;
	}


	/// <summary>
	/// PATTERN_SYMBOL is one character class, so a single occurrence anywhere, such as one space,
	/// comma or backslash, fails the check.
	/// </summary>
	public bool checkSymbol(string target)
	{
		Debug.Log("TextFormatCheck checkSymbol strart");
		bool ret = true;

        // 予約文字を含んでいないか
        if( Regex.IsMatch(target, PATTERN_SYMBOL) == true ){
            Debug.Log("TextFormatCheck target is containing symbol.");
            ret = false;
        }

        Debug.Log("TextFormatCheck checkSymbol end");
		return ret;
	}
	
	public bool checkEmoji(string target)
	{
		Debug.Log("TextFormatCheck checkEmoji strart");
		bool ret = true;

        //文字数を正しく取得できるようにEnumeratorで分解
        TextElementEnumerator charEnum = StringInfo.GetTextElementEnumerator(target);
        // StringInfo groups a surrogate pair, or a base char with its following combining marks,
        // into one text element, so such a character is seen whole rather than as separate units.
        charEnum.Reset();

        //文字の一つずつを取得
        while (charEnum.MoveNext()) {
            string c = charEnum.GetTextElement();
            char[] checkCharArray = c.ToCharArray();
            // Only the first two chars of a longer element are tested, and multi-char elements
            // never reach the single-char tables below. For example, 'e' plus a combining acute
            // accent matches none of the three pair tests and passes.
            if(1 < c.Length){
                // サロゲートの場合
                Debug.Log("TextFormatCheck checkEmoji " + c +" is surrogate!! [" + Convert.ToString(Convert.ToInt32(checkCharArray[0]),16) + "][" + Convert.ToString(Convert.ToInt32(checkCharArray[1]),16) + "]");
                // A second char of U+20E3 fails the element, so '1' followed by U+20E3 is
                // rejected.
                if( Regex.IsMatch(checkCharArray[1].ToString(), PATTERN_COMBINING) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode combining charactor emoji!! check target = [" + Convert.ToString(Convert.ToInt32(checkCharArray[0]),16) + "][" + Convert.ToString(Convert.ToInt32(checkCharArray[1]),16) + "]");
                    ret = false;
                    break;
                }
                // Both indicator patterns are ranges tested against single chars, so the first
                // char must fall between D83C and DDE6 and the second between D83C and DDFF.
                if( Regex.IsMatch(checkCharArray[0].ToString(), PATTERN_HIGHT_REGIONAL_INDICATOR) == true &&
                    Regex.IsMatch(checkCharArray[1].ToString(), PATTERN_LOW_REGIONAL_INDICATOR) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode regional indicatior emoji!! check target = [" + Convert.ToString(Convert.ToInt32(checkCharArray[0]),16) + "][" + Convert.ToString(Convert.ToInt32(checkCharArray[1]),16) + "]");
                    ret = false;
                    break;
                }
                // The high and low patterns both accept either surrogate half, so any element
                // starting with two surrogate units fails here, whichever supplementary character
                // they encode.
                if( Regex.IsMatch(checkCharArray[0].ToString(), PATTERN_HIGHT_SURROGATE) == true &&
                    Regex.IsMatch(checkCharArray[1].ToString(), PATTERN_LOW_SURROGATE) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode surrogate emoji!! check target = [" + Convert.ToString(Convert.ToInt32(checkCharArray[0]),16) + "][" + Convert.ToString(Convert.ToInt32(checkCharArray[1]),16) + "]");
                    ret = false;
                    break;
                }
            }else{
                Debug.Log("TextFormatCheck checkEmoji " + c +" is not surrogate!! [" + Convert.ToString(Convert.ToInt32(checkCharArray[0]),16) + "]");
                // Single chars are tried against each table in turn, and the first match ends the
                // whole scan with false. Some tables share ranges, so an earlier table can report
                // a char that a later one also lists.
                if( Regex.IsMatch(c, PATTERN_DOCOMO) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing docomo emoji!! check target = " + c);
                    ret = false;
                    break;
                }
                if( Regex.IsMatch(c, PATTERN_AU) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing au emoji!! check target = " + c);
                    ret = false;
                    break;
                }
                if( Regex.IsMatch(c, PATTERN_SOFTBANK) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing softbank emoji!! check target = " + c);
                    ret = false;
                    break;
                }
                if( Regex.IsMatch(c, PATTERN_EMOBILE) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing emobile emoji!! check target = " + c);
                    ret = false;
                    break;
                }
                if( Regex.IsMatch(c, PATTERN_WILLCOM) == true ){
                    Debug.Log("NameInputController checkEmoji this charctor is containing willcom emoji!! check target = " + c);
                    ret = false;
                    break;
                }

                // PATTERN_UNICODE holds single code points and one range, all in the basic plane,
                // so it can only match single-char elements like this one.
                if( Regex.IsMatch(c, PATTERN_UNICODE) == true ){
                    Debug.Log("TextFormatCheck checkEmoji this charctor is containing unicode emoji!! check target = " + c);
                    ret = false;
                    break;
                }
            }
        }
		// True when the scan finds no match, which includes an empty string.
		Debug.Log("TextFormatCheck checkEmoji end");
		return ret;
	}


	/// <summary>
	/// word is used as a regular expression, not literal text: '.' matches any character, and an
	/// invalid pattern makes Regex.IsMatch throw ArgumentException.
	/// </summary>
	public bool checkWordContaining(string target, string word)
	{
		Debug.Log("TextFormatCheck checkWordContaining start");
		bool ret = false;

        if( Regex.IsMatch(target, word) == true ){
            Debug.Log("TextFormatCheck checkWordContaining [ " + target + " ] is containing [ " + word +"] " );
            ret = true;
        }
		Debug.Log("TextFormatCheck checkWordContaining end");
		return ret;
	}
}
