/*
 * Picks the replacement fonts for the current language on Awake and assigns them position by
 * position to the reference fonts. Entries are checked in list order, so list order sets which
 * entry wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[Serializable]
public class FontReplace{
	public string lng;
	public List<UIFont> listFont;
}

public class LoadingFontsScript : MonoBehaviour {

	public List<UIFont> listFontRef;
	public List<FontReplace> listFontReplacement;



	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void Awake() {

		for(int i = 0; i < listFontReplacement.Count; i++){

			// The last entry is taken before its lng is checked, so it acts as the fallback
			// whenever no earlier entry matched. Each chosen listFont needs at least as many fonts
			// as listFontRef.
			if(i == listFontReplacement.Count-1){
				for(int j = 0; j < listFontRef.Count; j++){
					
					listFontRef[j].replacement = listFontReplacement[i].listFont[j];
				}
				break;
			}
			else if(listFontReplacement[i].lng == "all2" && (TextManager.GetLang() == "id" || TextManager.GetLang() == "tr" || TextManager.GetLang() == "hu" || TextManager.GetLang() == "ro" || TextManager.GetLang() == "ru" || TextManager.GetLang() == "pl") || listFontReplacement[i].lng == TextManager.GetLang()){
				for(int j = 0; j < listFontRef.Count; j++){

					listFontRef[j].replacement = listFontReplacement[i].listFont[j];
				}
				break;
			}
		}

	}
}
