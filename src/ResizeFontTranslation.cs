/*
 * Scales this object's local x and y by a percentage chosen for the current language, leaving z as
 * it is. Each language's value is set in the Inspector, and 100 means no change.
 */
using UnityEngine;

public class ResizeFontTranslation : MonoBehaviour {

	/// <summary>
	/// Each value is a percentage of the current scale, not an absolute size. For example, 80
	/// applied to a scale of 1.5 gives 1.2.
	/// </summary>
	public float spanishResize = 100;
	public float IndonesianResize = 100;
	public float EnglishResize = 100;
	public float FrenchResize = 100;
	public float GermanResize = 100;
	public float dutchResize = 100;
	public float norwegianResize = 100;
	public float JapaneseResize = 100;
	public float KoreanResize = 100;
	public float RussianResize = 100;
	public float ItalianResize = 100;
	public float ChineseResize = 100;
	public float LithuanianResize = 100;
	public float PortugueseResize = 100;
	public float CzechResize = 100;
	public float PolishResize = 100;
	public float SerboCroatianResize = 100;
	public float RomanianResize = 100;
	public float TurkishResize = 100;
	public float FinnishResize = 100;
	public float GreekResize = 100;

	// Use this for initialization
	public void Start () {
		Init ();
	}
	
	/// <summary>
	/// Multiplies the scale that is already there instead of setting it outright. Start calls this
	/// method, and because it is public, any further call scales the object again and the effect
	/// compounds. With 50 applied twice, a scale of 1 ends at 0.25. A language code not matched
	/// below leaves the scale untouched.
	/// </summary>
	public void Init () {

		// Each branch calls TextManager.GetLang() again, and the first code that matches decides
		// the result.
		if(TextManager.GetLang() == "es"){
			transform.localScale = new Vector3(transform.localScale.x*(spanishResize/100), transform.localScale.y*(spanishResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "id")
		{
			transform.localScale = new Vector3(transform.localScale.x*(IndonesianResize/100), transform.localScale.y*(IndonesianResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "en")
		{
			transform.localScale = new Vector3(transform.localScale.x*(EnglishResize/100), transform.localScale.y*(EnglishResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "fr")
		{
			transform.localScale = new Vector3(transform.localScale.x*(FrenchResize/100), transform.localScale.y*(FrenchResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "de")
		{
			transform.localScale = new Vector3(transform.localScale.x*(GermanResize/100), transform.localScale.y*(GermanResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "nl")
		{
			transform.localScale = new Vector3(transform.localScale.x*(dutchResize/100), transform.localScale.y*(dutchResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "no")
		{
			transform.localScale = new Vector3(transform.localScale.x*(norwegianResize/100), transform.localScale.y*(norwegianResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "ja")
		{
			transform.localScale = new Vector3(transform.localScale.x*(JapaneseResize/100), transform.localScale.y*(JapaneseResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "ko")
		{
			transform.localScale = new Vector3(transform.localScale.x*(KoreanResize/100), transform.localScale.y*(KoreanResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "ru")
		{
			transform.localScale = new Vector3(transform.localScale.x*(RussianResize/100), transform.localScale.y*(RussianResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "it")
		{
			transform.localScale = new Vector3(transform.localScale.x*(ItalianResize/100), transform.localScale.y*(ItalianResize/100), transform.localScale.z);
		}
		else if (TextManager.GetLang() == "zh-rcn")
		{
			transform.localScale = new Vector3(transform.localScale.x*(ChineseResize/100), transform.localScale.y*(ChineseResize/100), transform.localScale.z);
		}
	}
}
