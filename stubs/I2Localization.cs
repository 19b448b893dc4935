// Stand-in for the I2 Localization asset: the current language, the term source and the label localizer.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public static string CurrentLanguage = "English";

		static LocalizationManager()
		{
			Engine.Resetting += () => CurrentLanguage = "English";
		}
	}

	public class LanguageSource : MonoBehaviour
	{
		public const string TermFile = "I2Languages.tsv";

		// language name -> column index; term -> cells (column 0 is the key).
		static Dictionary<string, int> languages;
		static Dictionary<string, string[]> terms;

		static LanguageSource()
		{
			Engine.Resetting += () => { languages = null; terms = null; };
		}

		public string GetTermTranslation(string term)
		{
			return Translate(term);
		}

		internal static string Translate(string term)
		{
			if (terms == null)
				Load();
			string[] cells;
			int column;
			if (term != null && terms.TryGetValue(term, out cells)
				&& languages.TryGetValue(LocalizationManager.CurrentLanguage, out column))
				return column < cells.Length ? cells[column] : string.Empty;
			Debug.Log("[I2] no translation of term '" + term + "' in " + LocalizationManager.CurrentLanguage);
			return string.Empty;
		}

		// Reads the tab-separated term file: a header "Key<TAB>English[<TAB>...]", then one term a line.
		static void Load()
		{
			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, TermFile));
			var langs = new Dictionary<string, int>();
			var table = new Dictionary<string, string[]>();
			if (lines.Length > 0)
			{
				string[] header = lines[0].Split('\t');
				for (int i = 1; i < header.Length; i++)
					langs[header[i].Trim()] = i;
			}
			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				if (line.Length == 0)
					continue;
				string[] cells = line.Split('\t');
				table[cells[0]] = cells;
			}
			languages = langs;
			terms = table;
		}
	}

	public class Localize : MonoBehaviour
	{
		/// <summary>
		/// The secondary argument is ignored in this stub and only the label text is set, whereas
		/// I2 Localization's SetTerm also stores the secondary term.
		/// </summary>
		public void SetTerm(string primary, string secondary)
		{
			GetComponent<UILabel>().text = LanguageSource.Translate(primary);
		}
	}
}
