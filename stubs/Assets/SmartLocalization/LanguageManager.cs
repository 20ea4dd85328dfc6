// Stand-in for the SmartLocalization Unity asset, written from the game's callers.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SmartLocalization {
	public class LanguageManager {
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string>();
		string language;

		public static LanguageManager Instance {
			get {
				if(instance == null) {
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		public void ChangeLanguage(string languageCode) {
			// In this stub the texts come from files embedded in the assembly; SmartLocalization
			// itself loads its language files through Unity Resources.
			Stream stream = typeof(LanguageManager).Assembly.GetManifestResourceStream("Localization/" + languageCode + ".txt");
			if(stream == null) {
				UnityEngine.Debug.LogWarning("SmartLocalization: no texts for language " + languageCode);
				return;
			}
			Dictionary<string, string> loaded = new Dictionary<string, string>();
			using(StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
				string line;
				while((line = reader.ReadLine()) != null) {
					int eq = line.IndexOf('=');
					if(line.Trim().Length == 0 || line.StartsWith("#") || eq < 0) continue;
					loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
			}
			texts = loaded;
			language = languageCode;
		}

		public string GetTextValue(string key) {
			string value;
			if(key != null && texts.TryGetValue(key, out value)) return value;
			UnityEngine.Debug.LogWarning("SmartLocalization: no text for key \"" + key + "\" in language " + language);
			return null;
		}
	}
}
