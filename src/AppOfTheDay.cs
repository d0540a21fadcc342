/*
 * Shows a promoted app's icon on a button and opens that app's link when the button is clicked.
 * AppOfTheDayReady receives a §-separated parameter string. With four fields it stores the icon
 * URL, the id and the click URL, then downloads the icon into spriteButton. The placeholder
 * "NOAPPOFDAY", sent from Start and OnEnable, instead schedules askAppOfDayAgain to request the
 * data again. getIcon is a separate path that builds a weighted list from a cached file or a
 * bundled resource and picks one entry at random. The static Instance holds the last component
 * that ran AppOfTheDayReady or getIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.AccessControl;
using AndroidPlugin;
using System.Collections;
using System.IO;
using System;
using System.Linq;


public class AppOfTheDay : MonoBehaviour
{
    public List<AppOfTheDayItem> lstIOS;
    public AppOfTheDayItem currentAppOfDayIos;
    /// <summary>
    /// One entry of the app list; getIcon fills WeightStart and WeightEnd as a cumulative range
    /// across the whole list.
    /// </summary>
    public class AppOfTheDayItem
    {
        public string Icon;
        public string PackageName;
        public string AppName;
        public string AppStoreID;
        public int Weight;
        public int WeightStart;
        public int WeightEnd;
        public AppOfTheDayItem(string icon, string packageName, string appName, string appStoreID, int weigth)
        {
            Icon = icon;
            PackageName = packageName;
            AppName = appName;
            AppStoreID = appStoreID;
            Weight = weigth;
        }
    }
    private string url = string.Empty;
    private string url2click = string.Empty;
    private string idAppOfDay = string.Empty;
    public UITexture spriteButton;
    public bool succesLoad = false;
	private static AppOfTheDay instance = null;
	
	public static AppOfTheDay Instance	{
		get {
			return instance;
		}
	}
public GameObject target;
	public string callback;
	void Start(){
		if(!gameObject)  return;
		
		Debug.Log("Appofday start... "+gameObject.name);
        AppOfTheDayReady("NOAPPOFDAY");
		
	}

	public void AppOfTheDayReady(string AppOfDayParams){
		instance=this;
		Debug.Log("params : "+AppOfDayParams);		if(AppOfDayParams=="NOAPPOFDAY") {			StartCoroutine(askAppOfDayAgain());
			return;
		}
		
		// Index 0 is not read; index 1 is the icon URL, 2 the id logged on click and 3 the link
		// opened on click. Any other field count is only logged and leaves the button unchanged.
		string[] split = AppOfDayParams.Split("§".ToCharArray ());
		for (int i = 0; i < split.Length; i++) {
			Debug.Log("param "+i+" = "+split[i]);
		}
		if (split.Length == 4) {
			url = split[1];
			Debug.Log("Load Icon URL : " + url);
			idAppOfDay = split[2];
			url2click = split[3];
			
 			StartCoroutine(loadAppOfTheDayIcon(url));
            gameObject.SetActiveRecursively(true);
		}  else {
			Debug.Log("APPOFTHEDAY MISSING PARAMS !!! : "+split.Length);
		}
	}
	   private int getTryCount = 0;
        /// <summary>
        /// Waits one second, then requests data through Zalrivia.sendAppOfTheDay; once the counter
        /// passes 20 it is reset and no request is made. getTryCount is shared with getIcon and
        /// reset by OnEnable.
        /// </summary>
        private IEnumerator askAppOfDayAgain()
        {
            yield return new WaitForSeconds(1);
            getTryCount++;
            if (getTryCount > 20)
            {
                getTryCount = 0;
                yield break;
            }
            else
            {
                Zalrivia.sendAppOfTheDay();
            }
        }
	private void getIcon(bool forceLocal)
    {

        getTryCount++;
        // Because getTryCount is shared, at most two calls get past this point until the counter
        // is reset, and the recursive retry with forceLocal true counts as one of them.
        if (getTryCount > 2) return;
        if (succesLoad) return;
        // A second instance copies the first one's texture and destroys only this component,
        // leaving its GameObject in place.
        if (instance != null && instance != this)
        {
            this.spriteButton.mainTexture = instance.spriteButton.mainTexture;
            Destroy(this); return;

        }
        instance = this;
        GameObject.DontDestroyOnLoad(this);
        lstIOS = new List<AppOfTheDayItem>();

        // The cache written by loadAppListFromWeb is used unless forceLocal is set; a cache with
        // fewer than three lines, or one with no parsable item, is deleted and the bundled
        // resource is used instead.
        if ((System.IO.File.Exists(Application.persistentDataPath + "/appofdayios") && !forceLocal))
        {

            string str = System.IO.File.ReadAllText(Application.persistentDataPath + "/appofdayios");
            string[] spliter = str.Split("\n".ToCharArray());
            if(spliter.Length<3)
            {
    System.IO.File.Delete(Application.persistentDataPath + "/appofdayios");
             getIcon(true);
             return;
                  
            }
            for (int i = 0; i < spliter.Length; i++)
            {
                if(spliter[i]!=string.Empty)
                {
            	// Fields are read as package;name;storeId;icon;weight. Lines without exactly five
            	// fields are skipped, and a non-integer weight makes int.Parse throw.
            	string[] splititem=spliter[i].Split(";".ToCharArray());
        		if(splititem.Length==5)
				{
					lstIOS.Add(new AppOfTheDayItem(splititem[3], splititem[0], splititem[1], splititem[2],int.Parse(splititem[4])));
				}
                }
			}
			if(lstIOS.Count==0 ) {
    System.IO.File.Delete(Application.persistentDataPath + "/appofdayios");
             getIcon(true);
             return;
 			}
        }
        else
        {
            
            TextAsset asset = (TextAsset)Resources.Load("appofdayios", typeof(TextAsset));
			string str =asset.text;
            string[] spliter = str.Split("\n".ToCharArray());
            for (int i = 0; i < spliter.Length; i++)
            {
                if(spliter[i]!=string.Empty)
                {
            	string[] splititem=spliter[i].Split(";".ToCharArray());
        		if(splititem.Length==5)
				{
					lstIOS.Add(new AppOfTheDayItem(splititem[3], splititem[0], splititem[1], splititem[2],int.Parse(splititem[4])));
				}
                }
			}
        }
		//remove item mysefl
	  string currentPackage=PluginScript.Instance.getPName();
	// Removes entries for the running app's own package, so it never promotes itself.
	lstIOS=	lstIOS.FindAll(x=>x.PackageName!=currentPackage);
        int max = 0;
        // Builds cumulative ranges, so weights 3, 5 and 2 give [0,3], [3,8], [8,10] with max 10.
        for(int i=0; i<lstIOS.Count;i++)
        {
            lstIOS[i].WeightStart = max;
            max+=lstIOS[i].Weight ;
            lstIOS[i].WeightEnd=max;
        }
        // Random.Range with ints excludes max, so r lies in 1..max. With the ranges above, r=3
        // picks the first item, because bounds are inclusive and the first match wins.
        int r=UnityEngine.Random.Range(0,max)+1;
        for (int i = 0; i < lstIOS.Count; i++)
        {
            if(lstIOS[i].WeightStart<=r && lstIOS[i].WeightEnd>=r)
            {
                currentAppOfDayIos = lstIOS[i];
                break;
            }
        }
        // When every weight is zero, max is 0 and r is 1, so no range matches and a uniform pick
        // is used; an empty filtered list makes this index throw.
        if(currentAppOfDayIos==null)
        {
            Debug.LogWarning("App Of The Day Empty with Weight Method !");
            currentAppOfDayIos=lstIOS[ UnityEngine.Random.Range(0,lstIOS.Count)];
        }

        StartCoroutine(loadAppOfTheDayIcon(currentAppOfDayIos.Icon));
        // The downloaded list only refreshes the cache for a later call; the pick above has
        // already used the older data.
        StartCoroutine(loadAppListFromWeb());
        succesLoad = true;
    }

    private void OnEnable()
    {
        // Re-enabling requests data again only while no weighted pick exists, and it restarts the
        // retry counter first.
        if (currentAppOfDayIos != null) return;
        getTryCount = 0;
        AppOfTheDayReady("NOAPPOFDAY");
    }
	
	public void OnClick() {
		// The literal "null" is treated the same as an unset link.
		if(url2click!=string.Empty && url2click != "null" )
		{
			Zalrivia.logAppOfDayClick(idAppOfDay);
			Application.OpenURL(url2click);
		}
	}	
	
	private IEnumerator loadAppListFromWeb() {
		
		WWW www = new WWW("http://api.promo-apps.example/ios/appofdayios.txt");
		    yield return www;
        if (www.error == null)
        {
            string txt = www.text;
            // The cache is overwritten only when the download succeeds; on an error the old file
            // stays.
            System.IO.File.WriteAllText(Application.persistentDataPath + "/appofdayios", txt);
        }


	}
	  private IEnumerator loadAppOfTheDayIcon(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            if (www.error == null)
            {// we got our app to nag
                this.spriteButton.mainTexture = www.texture;

                // Once the texture is set, target can optionally be notified through SendMessage,
                // and no receiver is required.
                if (target != null && string.IsNullOrEmpty(callback) == false)
                {
                    target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
                }
            }
            else
            {
                //end of nag session not enough applilcation !
                gameObject.SetActiveRecursively(false);

            }
        }

}
