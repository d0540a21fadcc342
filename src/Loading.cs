/*
 * Drives the loading screen. Start picks a text key for the help label, and Update starts the
 * scene load. On its second frame, Update saves values, may show a pub and loads either Menu2 or
 * ManagerVars.sceneToLoad asynchronously, stepping a LOD test counter for other scenes. Once load
 * progress passes 0.4, it fades the music out a single time.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public UILabel help;

	AsyncOperation loadAsync;
	int firstTime = 0;
	bool firstTimeAfterPercent = false;

	public string getHint(int i){
		return "hint"+i;
	}
	public string getRandomHint(){
		// Random.Range with ints excludes the upper bound, so this yields hint1 to hint27.
		int ran = Random.Range(1,28);
		return getHint(ran);
	}


	public string getPub(int i){
		return "pub"+i;
	}


	//included pub!
	public string getRandomText(){
		// ran is 1 to 34: values 1 to 27 give hint1 to hint27, and 28 to 34 give pub1 to pub7, so
		// 30 gives pub3.
		int ran = Random.Range(1,35);
		if(ran < 28){
			return getHint(ran);
		}
		return getPub(ran-27);
	}


	public string getRandomFirstQualif(){
		// rand is 1 to 3, so one of hint2, hint4 or hint6 is picked; the final return only gives
		// every path a value.
		int rand = Random.Range(1,4);
		switch(rand){
			case 1:
				return getHint(2);
			case 2:
				return getHint(4);
			case 3:
				return getHint(6);
		}
		return string.Empty;
	}
	public string getRandomFirstRace(){
		return getHint(1);
	}

	void Start(){
        

		// The help label gets text only when loading the game from the menu. Loading the game
		// otherwise leaves its text untouched, and any other scene hides the label.
		if(ManagerVars.sceneToLoad == "game"){
			if(ManagerVars.fromMenu){
                // Track items count from 1: position 1 shows qualifying hints and position 2 the
                // first-race hint. Below 8 only hints are shown; from 8 on, promotions are mixed in.
                if (ManagerVars.trackItem.position == 1) {
					help.text = TextManager.GetText(getRandomFirstQualif());
				}else if(ManagerVars.trackItem.position == 2) {
					help.text = TextManager.GetText(getRandomFirstRace());
				}else if(ManagerVars.trackItem.position < 8){
					help.text = TextManager.GetText(getRandomHint());
				} else {
					help.text = TextManager.GetText(getRandomText());
				}
			}
		} else {
			help.enabled = false;
		}
	}

    void Update()
    {
		// firstTime keeps counting every frame, so the load block runs once, on the second Update,
		// after the first frame has drawn the loading screen.
		firstTime++;
        if (firstTime == 2)
        {
			ManagerInApp.instance.saveValues();

            if (PluginScript.Instance != null)
            {
                ManagerVars.showPub(0, false);
            }


			// A null, empty or menu2 target loads the Menu2 scene and marks the game as being in
			// menus.
			if(ManagerVars.sceneToLoad == null || ManagerVars.sceneToLoad == string.Empty || ManagerVars.sceneToLoad == "menu2"){
				loadAsync = Application.LoadLevelAsync ("Menu2");
				if(ManagerVars.instance != null){
					ManagerVars.instance.inMenus = true;
				}
			} else {
				ManagerVars.instance.inMenus = false;
				                // LODRETEST cycles through 0 to 4 and a test is requested only at
				                // 0, so one in five loads sets weNeedToTestLOD. For example, after
				                // the fifth load the value 5 is reset to 0 on the next load, which
				                // triggers the test and leaves 1.
				                if(ManagerVars.instance.LODRETEST > 4){
                                    ManagerVars.instance.LODRETEST = 0;
                                }
                                if(ManagerVars.instance.LODRETEST == 0){
                                    ManagerVars.instance.weNeedToTestLOD = true;
                                }else{
                                    ManagerVars.instance.weNeedToTestLOD = false;
                                }
                                ManagerVars.instance.LODRETEST++;
                                if(ManagerVars.instance.weNeedToTestLOD){
                                    // LoadingKeep keeps the tagged loading object alive through
                                    // the scene load while the LOD test is pending.
                                    GameObject.FindGameObjectWithTag("loadingToDestroy").AddComponent<LoadingKeep>();
                                }
				loadAsync = Application.LoadLevelAsync (ManagerVars.sceneToLoad);
					
			}
		} else if(loadAsync!=null && loadAsync.progress > 0.4f && !firstTimeAfterPercent){
			// The flag makes the fade run once even though progress stays above 0.4 on later
			// frames.
			firstTimeAfterPercent = true;
			ManagerSound.instance.fadeOutMusic(0.5f);
		}
    }
}
