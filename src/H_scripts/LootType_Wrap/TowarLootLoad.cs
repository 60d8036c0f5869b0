/*
 * Builds loot tables from the "LootLists" text resource when the scene starts. Start passes the
 * goods list from the linked TowarListLoad to GetLootList and then deactivates this object.
 * GetLootList splits the file into tokens and walks them in order, opening a new Loot at each
 * "<Добавить>" token and appending entries to the Loot opened last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowarLootLoad : MonoBehaviour
{
	public TowarListLoad TowarListLoad;

	public List<Loot> LootList { get; private set; }

	/// <summary>
	/// Gives LootList an empty list before Start runs, so other scripts reading it early see an
	/// empty list rather than null.
	/// </summary>
	private void Awake()
	{
		LootList = new List<Loot>();
	}

	private void Start()
	{
		// Depends on TowarListLoad.Tovars already being filled, because "byID" entries are looked
		// up by position in that list.
		LootList = GetLootList(TowarListLoad.Tovars);
		base.gameObject.SetActive(false);
	}

	public static List<Loot> GetLootList(List<Tovar> tovars)
	{
		List<Loot> lootList = new List<Loot>();
		Loot loot = null;
		// If the resource is missing, the method logs the problem and returns an empty list.
		TextAsset textAsset = Resources.Load("LootLists") as TextAsset;
		if (textAsset == null)
		{
			Debug.Log("no such file");
			return lootList;
		}
		// Consecutive separators produce empty tokens; these match no case and are skipped. Each
		// keyword reads its arguments from the tokens right after it.
		string[] words = textAsset.text.Split(new char[3] { ' ', '\t', '\n' });
		bool endOfFile = false;
		for (int i = 0; i < words.Length; i++)
		{
			string word = words[i];
			if (word == null)
			{
				continue;
			}
			switch (word)
			{
			case "<Добавить>":
			{
				loot = new Loot();
				lootList.Add(loot);
				break;
			}
			case "ID":
			{
				loot.ID = words[i + 1];
				break;
			}
			case "Сундук_Пиастры":
			{
				int size = loot.TowarIndex.Length + 1;
				Array.Resize(ref loot.TowarIndex, size);
				Array.Resize(ref loot.TowarMin, size);
				Array.Resize(ref loot.TowarMax, size);
				Array.Resize(ref loot.TowarChance, size);
				// The marker -1 cannot clash with a real goods index, because list positions start
				// at 0.
				loot.TowarIndex[size - 1] = -1;
				loot.TowarMin[size - 1] = int.Parse(words[i + 1]);
				loot.TowarMax[size - 1] = int.Parse(words[i + 2]);
				loot.TowarChance[size - 1] = int.Parse(words[i + 3]);
				break;
			}
			case "Сундук_Золото":
			{
				int size = loot.TowarIndex.Length + 1;
				Array.Resize(ref loot.TowarIndex, size);
				Array.Resize(ref loot.TowarMin, size);
				Array.Resize(ref loot.TowarMax, size);
				Array.Resize(ref loot.TowarChance, size);
				loot.TowarIndex[size - 1] = -2;
				loot.TowarMin[size - 1] = int.Parse(words[i + 1]);
				loot.TowarMax[size - 1] = int.Parse(words[i + 2]);
				loot.TowarChance[size - 1] = int.Parse(words[i + 3]);
				break;
			}
			// Example: "byID X 1 5 50" with X at position 3 of tovars appends index 3, min 1, max
			// 5, chance 50. An unknown ID adds nothing and is logged only in DEV_MODE.
			case "byID":
			{
				int foundIndex = -1;
				int index = 0;
				while (index < tovars.Count)
				{
					if (tovars[index]._ID == words[i + 1])
					{
						foundIndex = index;
						break;
					}
					index++;
				}
				if (foundIndex != -1)
				{
					int size = loot.TowarIndex.Length + 1;
					Array.Resize(ref loot.TowarIndex, size);
					Array.Resize(ref loot.TowarMin, size);
					Array.Resize(ref loot.TowarMax, size);
					Array.Resize(ref loot.TowarChance, size);
					loot.TowarIndex[size - 1] = foundIndex;
					loot.TowarMin[size - 1] = int.Parse(words[i + 2]);
					loot.TowarMax[size - 1] = int.Parse(words[i + 3]);
					loot.TowarChance[size - 1] = int.Parse(words[i + 4]);
				}
				else if (H_Core.DEV_MODE)
				{
					Debug.Log("LootList\nID of towar not found\n" + words[i + 1]);
				}
				break;
			}
			case "<Конец_файла>":
				endOfFile = true;
				break;
			}
			if (endOfFile)
			{
				break;
			}
		}
		return lootList;
	}
}
