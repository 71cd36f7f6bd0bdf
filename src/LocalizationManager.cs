/*
 * Loads localization XML resources and returns strings by key. Awake makes the first instance the
 * static Instance, loads seven language TextAssets from Resources, then parses only the en asset
 * into a key-to-text dictionary. getString and changeStringByKey read from that dictionary.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;



public class LocalizationManager : MonoBehaviour {
	
	public static LocalizationManager Instance;
		
	private Dictionary<string, string> data;
		private TextAsset enXml;
		private TextAsset esXml;
		private TextAsset nlXml;
		private TextAsset frXml;
		private TextAsset itXml;
		private TextAsset deXml;
		private TextAsset ptXml;

		
		void Awake(){
		// A second instance leaves Instance pointing at the first one and loads nothing itself.
		if(Instance != null) return;
		Instance = this;
		loadLocalXmls ();
		
		loadLocalXml (enXml);
		}
		
		

		
		
		public void changeStringByKey(string key, tk2dTextMesh tx){
		
		tx.text =  getString(key);
		tx.text = tx.text.Replace("\\n", Environment.NewLine);
	
		}
	
		public string getString(string key) {
		
		string retstr = null;
		if (key != null)
			data.TryGetValue(key, out retstr);

		// A null key or a key that is not present is logged, and the method returns an empty
		// string instead of null, so callers can assign the result directly.
		if (retstr == null) {
			
			Debug.LogError("STRING DOESN'T EXIST: ( " +key+ " ) FOR LANG - "+ Application.systemLanguage);
			retstr = string.Empty;
		
			}
		// Turns the two-character sequence backslash-n from the XML into a real line break, so
		// "a\nb" becomes two lines.
		return retstr.Replace("\\n", Environment.NewLine);
		}
		
		
		
		
		
		private void loadLocalXmls (){
		enXml = (TextAsset)Resources.Load("en", typeof(TextAsset));
			nlXml = (TextAsset)Resources.Load("nl", typeof(TextAsset));
			ptXml = (TextAsset)Resources.Load("pt", typeof(TextAsset));
			deXml = (TextAsset)Resources.Load("de", typeof(TextAsset));
			esXml = (TextAsset)Resources.Load("es", typeof(TextAsset));
			itXml = (TextAsset)Resources.Load("it", typeof(TextAsset));
			frXml = (TextAsset)Resources.Load("fr", typeof(TextAsset));
		}
		
		
		
		private void loadLocalXml(TextAsset xmlData) {
			
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external DTDs and entities are not fetched while the text is
			// parsed.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml (xmlData.text);
			parseData(xmlDoc);
			
		}
		
		
		
		private void parseData(XmlDocument xmlDoc)	{
			
			// A new dictionary on each parse means a later load drops every earlier entry.
			data = new  Dictionary<string, string>();
			
			XmlNodeList xNodeList = xmlDoc.SelectNodes("properties/entry");
			
			
			foreach (XmlNode childrenNode in xNodeList)
			{
				// A repeated key keeps its last text; an entry with no key attribute makes
				// GetNamedItem return null, and reading Value then throws.
				data[childrenNode.Attributes.GetNamedItem("key").Value] = childrenNode.InnerText;
			}
		}
}
