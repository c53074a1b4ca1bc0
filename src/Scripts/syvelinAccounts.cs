/*
 * Loads and saves the login page's accounts as a JSON array with one object per account, storing
 * the image as base64. LoadStorage rebuilds the list from the file. Every other change edits the
 * list in memory and then has Save rewrite the whole file. Names are compared exactly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace syvelin
{
	// The accounts of the login page, kept in accounts.json in the app's data folder; an account is
	// found by its name, which EnsureNoDuplicateName keeps unique. Favourites come first.
	public class syvelinAccounts
	{
		List<syvelinAccount> _accounts = new List<syvelinAccount>();

		public List<syvelinAccount> allAccounts { get { return _accounts; } }

		string path = Path.Combine(Application.persistentDataPath, "accounts.json");

		public void LoadStorage()
		{
			// The list is replaced before anything is read, so a missing or unparsable file leaves
			// no accounts.
			_accounts = new List<syvelinAccount>();
			if (!File.Exists(path))
				return;

			List<object> list = syvelinJson.ParseAsArray(File.ReadAllText(path));
			if (list == null)
				return;

			foreach (object o in list)
			{
				Dictionary<string, object> d = o as Dictionary<string, object>;
				if (d == null)
					continue;
				syvelinAccount account = new syvelinAccount();
				account.name = Get(d, "name");
				account.host = Get(d, "host");
				account.user = Get(d, "user");
				account.password = Get(d, "password");
				account.color = Get(d, "color");
				account.colorName = Get(d, "colorName");
				account.license = Get(d, "license");
				string image = Get(d, "image");
				// An empty image string means no image; any other text must be valid base64 or
				// Convert throws.
				account.image = string.IsNullOrEmpty(image) ? null : Convert.FromBase64String(image);
				// Only a JSON true counts; a missing key or a string such as "true" leaves false.
				account.isFavorite = d.ContainsKey("isFavorite") && d["isFavorite"] is bool && (bool)d["isFavorite"];
				_accounts.Add(account);
			}
			// Sorts descending by isFavorite, so true comes before false; List.Sort is not stable,
			// so order within each group may change.
			_accounts.Sort((a, b) => b.isFavorite.CompareTo(a.isFavorite));
		}

		public void AddStorage(syvelinAccount account)
		{
			_accounts.Add(account);
			Save();
		}

		public void ChangeStorage(syvelinAccount oldAccount, syvelinAccount newAccount)
		{
			// The account is matched by its old name and the whole object is replaced; when
			// nothing matches, nothing is saved.
			int index = _accounts.FindIndex(a => a.name == oldAccount.name);
			if (index < 0)
				return;
			_accounts[index] = newAccount;
			Save();
		}

		public void RemoveStorage(string name)
		{
			// Every account with that name is removed, and the file is rewritten even when none
			// matched.
			_accounts.RemoveAll(a => a.name == name);
			Save();
		}

		public void SetFavoriteStorage(string name, bool value)
		{
			foreach (syvelinAccount a in _accounts)
				if (a.name == name)
					a.isFavorite = value;
			Save();
		}

		// the name itself, or with " (2)", " (3)", ... when an account already has it
		public string EnsureNoDuplicateName(string name)
		{
			string result = name;
			// The condition re-reads result on each pass: with "Home" and "Home (2)" taken, "Home"
			// gives "Home (3)".
			for (int n = 2; _accounts.Exists(a => a.name == result); n++)
				result = name + " (" + n + ")";
			return result;
		}

		static string Get(Dictionary<string, object> d, string key)
		{
			object value;
			// Missing keys and null values come back as empty strings, so loaded accounts have no
			// null text.
			return d.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
		}

		void Save()
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (syvelinAccount a in _accounts)
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				d["name"] = a.name;
				d["host"] = a.host;
				d["user"] = a.user;
				d["password"] = a.password;
				d["color"] = a.color;
				d["colorName"] = a.colorName;
				d["license"] = a.license;
				// A null image is stored as an empty string, which LoadStorage reads back as null.
				d["image"] = a.image != null ? Convert.ToBase64String(a.image) : string.Empty;
				d["isFavorite"] = a.isFavorite;
				list.Add(d);
			}
			File.WriteAllText(path, fastJSON.JSON.ToJSON(list));
		}
	}
}
