/*
 * Swaps an attached UILabel's font for Japanese, simplified Chinese or Korean when TextManager's
 * language matches and that font is assigned. It then replaces the label's text with its
 * translation, using the text itself as the lookup key; "zh-rtw" keeps the default font.
 */
using UnityEngine;

public class TranslationCCText : MonoBehaviour
{
	public UIFont FontJap;
	public UIFont FontChinese;
	public UIFont FontKorean;
	public bool translateMe=true;
	// Use this for initialization
	void Start () {
		
		string localeLang = TextManager.GetLang();
		if(GetComponent<UILabel>()!=null) {
			
			if (localeLang == "ja")
			{
				if(FontJap!=null) {
					GetComponent<UILabel>().font=FontJap;
				}
			} 
			else if (localeLang == "zh-rcn")
			{
				if(FontChinese!=null) {
					GetComponent<UILabel>().font=FontChinese;
				}
			}
			else if (localeLang == "ko")
			{
				if(FontKorean!=null) {
					GetComponent<UILabel>().font=FontKorean;
				}
			}
			
			if(translateMe && GetComponent<UILabel>()!=null) {
				string orginalText=GetComponent<UILabel>().text;
				GetComponent<UILabel>().text=TextManager.GetText(orginalText);
			}
		}  
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
