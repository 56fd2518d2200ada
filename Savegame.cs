/*
 * Keeps one string per registered ISavedata id and stores them together as a single RC4-encrypted
 * PlayerPrefs string, with the version in a separate int. Classes register through AddClass before
 * Load runs. StartGame calls Load once. Load decrypts the string, splits it into id/data pairs and
 * hands each class its own string, or gives every class version 0 with empty data when nothing is
 * stored. Save collects each class's current string and refuses to run before Load.
 */
using UnityEngine;
using System.Collections.Generic;

public class SavegameData
{
	public int id;
	public string data;
	
	public SavegameData(int _id, string _data)
	{
		id = _id;
		data = _data;
	}
}

public class Savegame : MonoBehaviour
{
	public static Savegame instance;
	public string savegameKey = string.Empty;	// key needs to be setup in inspector
	
	public static string	playerPrefsKey = "saveData";														// key for PlayerPrefs
	public static string	playerPrefsKeyVersion = "saveDataVersion";											// key for PlayerPrefs version
	public static int		dataVersion = 50;																	// version number to handle old saved data
	
	public static bool loaded { get; protected set; }
	
	private static List<ISavedata> saveClasses;
	private static List<SavegameData> savedata;
	
	void Awake()
	{
		instance = this;
		savedata = new List<SavegameData>();
		loaded = false;
	}
	
	void Start()
	{
	}
	
	public static void Load()
	{ 
		// Load starts from an empty list, so loading twice does not duplicate entries.
		savedata = new List<SavegameData>();
		
		// load PlayerPrefs
		if(PlayerPrefs.HasKey(playerPrefsKey))
		{
			// Stored data without a version key is treated as the current dataVersion.
			Debug.Log("LOAD: PlayerPrefs");
			// check data version
			int dataVersion = PlayerPrefs.HasKey(playerPrefsKeyVersion) ? PlayerPrefs.GetInt(playerPrefsKeyVersion) : Savegame.dataVersion;
			
			// read and convert data
			string data = RC4.Decrypt(instance.savegameKey, PlayerPrefs.GetString(playerPrefsKey));
			
			
			Debug.Log("Load PlayerPrefs Length "+data.Length);
			
			// distribute values
			ParseSaveData(dataVersion, data, true);
		} 
		else
		{
			// default setup for saving
			for(int i = 0; i < saveClasses.Count; ++i)
				saveClasses[i].SetSaveData(0, string.Empty);
		}
		
		// Set even when nothing was stored, so Save works after a fresh start.
		loaded = true;
	}
	
	private static void ParseSaveData(int _version, string _data, bool _distribute)
	{
		Debug.Log("Savegame ParseSaveData: "+_data);
		string[] parts = _data.Split('\n');
		if(_distribute)
		{
			// Lines alternate id and data, and integer division drops the empty part after the
			// final newline: "7\n3|2\n" splits into three parts and gives one pair. A data string
			// containing '\n' would shift every later pair.
			int count = parts.Length/2;
			for(int i = 0; i < count; ++i)
				savedata.Add(new SavegameData(System.Convert.ToInt32(parts[i*2]), parts[i*2+1]));
			instance.DistributeSaveData(_version);
		}
	}
	
	public static void Save()
	{
		// Saving before Load would write class values that have not yet been restored from
		// storage.
		if(!loaded)
		{
			Debug.Log("NO SAVE, CAUSE NOT LOADED!!!");
			return;
		}
		
			
		Debug.Log("SAVE!!!");
		RC4Engine savegameRC4 = new RC4Engine(instance.savegameKey);
			
		instance.CollectSaveData();
		string content = string.Empty;
		// Each entry becomes two lines, id then data, matching the pairing in ParseSaveData.
		foreach(SavegameData data in savedata)
			content += data.id.ToString()+"\n"+data.data+"\n";
		savegameRC4.InClearText = content;
		savegameRC4.Encrypt();
		PlayerPrefs.SetString(playerPrefsKey,RC4.Encrypt(instance.savegameKey, content));
		// This stored version is what Load later passes to each class.
		PlayerPrefs.SetInt(playerPrefsKeyVersion, Savegame.dataVersion);
	}
	
	public static void AddClass(ISavedata _classInstance)
	{
		if(saveClasses == null)
			saveClasses = new List<ISavedata>();
		
		// check if id already exists
		foreach(ISavedata cl in saveClasses)
		{
			// A second class with the same id is refused with an error and is never saved or
			// loaded.
			if(cl.saveId == _classInstance.saveId)
			{
				Debug.LogError("Savegame: id of "+_classInstance+" is identical to "+cl);
				return;
			}
		}
		
		saveClasses.Add(_classInstance);
	}
	
	private void CollectSaveData()
	{
		foreach(ISavedata cl in saveClasses)
		{
			// Overwrites the entry for this id or appends a new one.
			SetSaveData(cl.saveId, cl.GetSaveData());
		}
	}
	
	private void DistributeSaveData(int _dataVersion)
	{
		foreach(ISavedata cl in saveClasses)
		{
			// A class with no stored entry gets an empty string (and an error log) together with
			// the stored version.
			cl.SetSaveData(_dataVersion, GetSaveData(cl.saveId));
		}
	}
	
	private void SetSaveData(int _id, string _data)
	{
		foreach(SavegameData gameData in savedata)
		{
			if(gameData.id == _id)
			{
				gameData.data = _data;
				return;
			}
		}
		
		// create new if save data not exists
		savedata.Add(new SavegameData(_id, _data));
	}
	
	private string GetSaveData(int _id)
	{
		foreach(SavegameData gameData in savedata)
		{
			if(gameData.id == _id)
			{
				return gameData.data;
			}
		}
		
		Debug.LogError("No SaveData found for "+_id);
		return string.Empty;
	}
	
	/// <summary>
	/// Returns true only on the first call, which is the one that performs the load.
	/// </summary>
	public static bool StartGame()
	{
		if(!loaded)
		{
			Load();
			return true;
		}
		else
			return false;
	}
	
}
