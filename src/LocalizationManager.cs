/*
 * Loads every translated string from one XML resource into a table per language code, and returns
 * texts for the current language, with missing IDs giving an empty string. The instance is created
 * lazily through i, and init must run before GetText because init creates the table. Unity
 * language names are mapped to codes, with "en" as the default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;



public class LocalizationManager  {
	
	public static LocalizationManager instance;
	public static LocalizationManager i {
		get {
			if (instance == null) {
				instance = new LocalizationManager();
			}
			return instance;
		}
	}
	
	private Dictionary<string, Dictionary<string, string>> localizedContent;
	
	
	/// <summary>
	/// Codes loaded by initStrings; each must match a field name on XMLLocalizedStringNode, read by
	/// reflection.
	/// </summary>
	private string[] languages = {
		"en",
		"de",
		"fr",
		"es",
		"pt",
		"it"
	};

	private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();
	
	public LocalizationManager(){
		// unity langguage mapping
		unityLanguages.Add("English", "en");
		unityLanguages.Add("German", "de");
		unityLanguages.Add("French", "fr");
		unityLanguages.Add("Spanish", "es");
		unityLanguages.Add("Portuguese", "pt");
		unityLanguages.Add("Italian", "it");
		
		// Slovak maps to the English texts.
		unityLanguages.Add("Slovak", "en");
	}
	
	private string _currentLanguage = "en";
	
	/// <summary>
	/// An unknown ID or language returns an empty string instead of throwing.
	/// </summary>
	public string GetText(string ID) {
		try {
			return localizedContent[_currentLanguage][ID];
		} 
		catch (KeyNotFoundException) {
			return String.Empty;
		}
	}
	
	public void initStrings() {
		XmlSerializer serializer = new XmlSerializer (typeof (XMLLocalizedStringContainer));
		TextAsset data = Resources.Load ("localized_texts/LStrings") as TextAsset;
		Stream stream = new MemoryStream(data.bytes, false);
		XMLLocalizedStringContainer container = serializer.Deserialize (stream) as XMLLocalizedStringContainer;
		stream.Close();
		
		for (var i = 0; i < languages.Length; i++) {
			Dictionary<string, string> localizedStrings = new Dictionary<string, string>();
			string language = languages[i];
			
			// For each node, the field named after the language code supplies that language's
			// text; a repeated id would make Add throw.
			for (var j = 0; j < container.xmlLocalizedStringNodes.Count; j++) {
				Type info = container.xmlLocalizedStringNodes[j].GetType();
				FieldInfo fieldInfo = info.GetField(language);
				string retVal = (string)fieldInfo.GetValue(container.xmlLocalizedStringNodes[j]);
				localizedStrings.Add(container.xmlLocalizedStringNodes[j].id, retVal);
			}
			localizedContent.Add(language, localizedStrings);
		}
	}
	
	
	/// <summary>
	/// On Android this asks java.util.Locale for the default language's name in US English and
	/// parses it into SystemLanguage, giving Unknown if no enum member matches. If the Java call
	/// fails, Unity's systemLanguage is returned instead.
	/// </summary>
	public static SystemLanguage GetApplicationSystemLanguage () {
		string language = "English";
		
		try{
		AndroidJavaClass javaClass = new AndroidJavaClass ("java/util/Locale");
		AndroidJavaObject langCodeObject = javaClass.CallStatic<AndroidJavaObject>("getDefault");
		AndroidJavaObject countryObject = javaClass.GetStatic<AndroidJavaObject>("US");
		language = langCodeObject.Call<string>("getDisplayLanguage", countryObject);
		}catch{
			return Application.systemLanguage;	
		}
		
		SystemLanguage sl;
		try{
		sl = (SystemLanguage) Enum.Parse(typeof(SystemLanguage), language);
		}catch{
			sl = SystemLanguage.Unknown;	
		}
		
		return sl;
	}
	
	/// <summary>
	/// Rebuilds the table on each call; a name missing from unityLanguages selects "en".
	/// </summary>
	public void init(string currentLanguage) {
		localizedContent = new Dictionary<string, Dictionary<string, string>>();
		
		initStrings();
		
		string retVal;
		if (!unityLanguages.TryGetValue(currentLanguage, out retVal)) {
			_currentLanguage = "en";
		}else{
			_currentLanguage = retVal;
		}
	}
	
	public string GetCurrentLanguage() {
		return _currentLanguage;
	}
}




[XmlRoot("stringresources")]
public class XMLLocalizedStringContainer {
	[XmlArray("strings")]
	[XmlArrayItem("string")]
	public List<XMLLocalizedStringNode> xmlLocalizedStringNodes = new List<XMLLocalizedStringNode>();
}
	
public class XMLLocalizedStringNode {	
	[XmlAttribute("id")]
	public string id;
	public string en;
	/// <summary>
	/// Fields not listed in languages, such as sk, chn and chns, are deserialized but never loaded
	/// into the table.
	/// </summary>
	public string sk;
	public string es;
	public string pt;
	public string it;
	public string de;
	public string fr;
	public string chn;
	public string chns;
}
