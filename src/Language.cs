using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// String table for the menu and HUD texts. The table is tab separated: the first line names the
/// columns (English first, then one column per language), every other line holds an English text,
/// which is the key, followed by its translations. Blank lines and lines starting with # are
/// skipped. A cell may write a line break as \n.
/// </summary>
public class Language {

	private const string defaultResource = "Languages";
	private bool fromFile;
	private string loadedPath = string.Empty;
	private string[] columns = new string[0];
	private Dictionary<string, string[]> table = new Dictionary<string, string[]>();
	private int column = 0;	// 0 = English, the key itself

	/// <summary>
	/// An empty path reads the Languages text asset from Resources. A non-empty path names another
	/// text asset, or, with fromFile, a file read from disk.
	/// </summary>
	public Language (string path, string language, bool fromFile) {
		this.fromFile = fromFile;
		load(path);
		selectColumn(language);
	}

	/// <summary>
	/// An empty path keeps the table already read; only the language changes.
	/// </summary>
	public void setLanguage (string path, string language) {
		if(!string.IsNullOrEmpty(path) && path != loadedPath) {
			load(path);
		}
		selectColumn(language);
	}

	public string getString (string text) {
		if(string.IsNullOrEmpty(text) || column <= 0) {
			return text;
		}
		string[] cells;
		if(table.TryGetValue(text, out cells) && column < cells.Length && cells[column].Length > 0) {
			return cells[column];
		}
		return text;
	}

	/// <summary>
	/// For labels such as "TIER 2": the words are translated and the trailing number is kept.
	/// </summary>
	public string getStringSplit (string text) {
		try {
			if(!string.IsNullOrEmpty(text)) {
				Match m = Regex.Match(text, @"^(.*?\S)(\s+)(\d+)(\s*)$", RegexOptions.Singleline);
				if(m.Success) {
					return getString(m.Groups[1].Value) + m.Groups[2].Value + m.Groups[3].Value + m.Groups[4].Value;
				}
			}
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
		return getString(text);
	}

	private void selectColumn (string language) {
		column = 0;
		if(string.IsNullOrEmpty(language)) {
			return;
		}
		for(int i = 1; i < columns.Length; i++) {
			if(string.Equals(columns[i], language.Trim(), System.StringComparison.OrdinalIgnoreCase)) {
				column = i;
				return;
			}
		}
	}

	private void load (string path) {
		string content = null;
		try {
			if(fromFile && !string.IsNullOrEmpty(path)) {
				content = System.IO.File.ReadAllText(path);
			} else {
				TextAsset asset = Resources.Load<TextAsset>(string.IsNullOrEmpty(path) ? defaultResource : path);
				content = asset.text;
			}
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
		loadedPath = path == null ? string.Empty : path;
		// A failed read keeps whatever table was there before.
		if(content != null) {
			parse(content);
		}
	}

	private void parse (string content) {
		string[] header = null;
		Dictionary<string, string[]> rows = new Dictionary<string, string[]>();
		string[] lines = content.TrimStart('\uFEFF').Split('\n');
		for(int i = 0; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if(line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) {
				continue;
			}
			string[] cells = line.Split('\t');
			for(int j = 0; j < cells.Length; j++) {
				cells[j] = cells[j].Trim().Replace("\\n", "\n");
			}
			if(header == null) {
				header = cells;
			} else if(cells[0].Length > 0) {
				rows[cells[0]] = cells;
			}
		}
		columns = header == null ? new string[0] : header;
		table = rows;
	}

}
