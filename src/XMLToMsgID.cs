/*
 * Converts XML string resources into the msgid/msgstr text files that TextManager reads. For each
 * language in liste it loads Languages/XML/string-<lang> and writes
 * Assets/Resources/Languages/string-<lang>.txt. Each element becomes one entry followed by the
 * blank line that commits it.
 */
using UnityEngine;
using System.Xml;
using System.IO;
public class XMLToMsgID : MonoBehaviour {
	public System.Collections.Generic.List<string> liste;
	// Use this for initialization
	void Start () {
		     foreach(string mylang in liste){
translate(mylang);
}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void translate(string lang){
	TextAsset asset = (TextAsset) Resources.Load("Languages/XML/string-"+lang);
	XmlDocument xmlDoc = new XmlDocument(); // xmlDoc is the new xml document.
	xmlDoc.XmlResolver = null;
    xmlDoc.LoadXml(asset.text); // load the file.
    XmlElement root = xmlDoc.DocumentElement;
string path = "Assets/Resources/Languages/string-"+lang+".txt";
using StreamWriter sw=File.CreateText(path);
		 foreach(XmlNode oneNode in root.ChildNodes){
				if (oneNode.NodeType != XmlNodeType.Element) continue; // comments and the like
		  		// Each element needs a name attribute and a first child holding its text, which is
		  		// written exactly as it is.
		  		Debug.Log (oneNode.Attributes.GetNamedItem("name").Value);
				Debug.Log (oneNode.ChildNodes[0].Value);
				sw.WriteLine("msgid \""+oneNode.Attributes.GetNamedItem("name").Value+"\"");
				sw.WriteLine("msgstr \""+oneNode.ChildNodes[0].Value+"\"");
				sw.WriteLine("");
	}
		sw.Close();
	}
       
}
