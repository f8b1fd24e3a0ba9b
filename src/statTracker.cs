using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;

/// <summary>
/// Persistent singleton that counts kills, deaths, destroyed objects and coins and saves them to a
/// binary stats file.
/// </summary>
public class statTracker : MonoBehaviour{

	public static statTracker st;

	public int killCount;
	public int deathCount;
	public int objDestroyed;
	public int cluesFound;
	public int coinCollected;
	public bool volumeMuted;
	
	/// <summary>
	/// The first instance survives scene loads; later copies destroy themselves so counts are not
	/// split.
	/// </summary>
	void Awake()
	{
		if (st == null) {
			//check for an existing statTracker instance

			DontDestroyOnLoad(gameObject);
			st = this;
		}
		//if there is another present, destroy the newest one
		else if (st != this) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Loads the saved stats if the file exists, otherwise writes a fresh file with the current
	/// values.
	/// </summary>
	void Start(){
		
		//is the save directory still there or not
		SaveSystem.PrepeareDirectory();
		//if there is a saved file already
		if (File.Exists(SaveSystem.GetPlayerStatsPath())){
		    //in charge of taking save data and reverting everything back to how it was saved
			BinaryFormatter bf = new BinaryFormatter();
			// The binder limits deserialization to the PlayerStats type; any other type in the
			// file throws.
			bf.Binder = new PlayerStatsBinder();
			using FileStream file = File.Open(SaveSystem.GetPlayerStatsPath(), FileMode.Open);

			PlayerStats pStats = (PlayerStats)bf.Deserialize(file);

			//set variables equal to the stored value in savedata
			killCount = pStats.enemiesKilled;
			deathCount = pStats.deaths;
			objDestroyed = pStats.objDestroyed;
			cluesFound = pStats.cluesFound;
			coinCollected = pStats.coinsCollected;
			// The musicOn field of the save is read into volumeMuted and written back the same
			// way, so the two stay paired.
			volumeMuted = pStats.musicOn;

			//close the save file we were using
			file.Close(); 
		}
		else
		{
			//once we're done
			saveStats();
		}
		
	}

	/// <summary>
	/// Overwrites the stats file with the current counts; File.Create truncates any existing file.
	/// </summary>
	public void saveStats(){

		
		//check for correct save directory prior to serialization
		SaveSystem.PrepeareDirectory();
		//Serialize the PlayerStats object and save to instance values
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(SaveSystem.GetPlayerStatsPath());
		PlayerStats pStats = new PlayerStats();

		pStats.enemiesKilled = this.killCount;
		pStats.deaths = this.deathCount;
		pStats.objDestroyed = this.objDestroyed;
		pStats.cluesFound = this.cluesFound;
		pStats.coinsCollected = coinCollected;
		pStats.musicOn = volumeMuted;

		bf.Serialize(file, pStats);
		file.Close();
	}
	//simple set functions called when needed
	public void KillCounter(){
		killCount = killCount + 1;
	}
	public void DeathCounter(){
		deathCount = deathCount + 1;
	}
	public void DestroyedObjects(){
		objDestroyed = objDestroyed + 1;
	}
	public void CollectCoin(){
		coinCollected = coinCollected + 1;
	}

	//sets all stats to 0 but doesn't change money count
	public void StatReset(){
		SaveSystem.PrepeareDirectory();
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(SaveSystem.GetPlayerStatsPath());
		PlayerStats pStats = new PlayerStats();
		pStats.enemiesKilled = 0;
		pStats.deaths = 0;
		pStats.objDestroyed = 0;
		pStats.coinsCollected = coinCollected;
		pStats.musicOn = volumeMuted;
		this.killCount = pStats.enemiesKilled;
		this.deathCount = pStats.deaths;
		this.objDestroyed = pStats.objDestroyed;
		// cluesFound is copied from a fresh PlayerStats, so it resets to 0 too.
		this.cluesFound = pStats.cluesFound;
		

		bf.Serialize(file, pStats);
		file.Close();
		if(UIManager.uiMan.statusText != null){
			UIManager.uiMan.statusText.SetActive(true);
			UIManager.uiMan.statusValue.text = "Stats Reset";
		}
	}
}

[Serializable]
class PlayerStats
{
	public int enemiesKilled;
	public int deaths;
	public int objDestroyed;
	public int cluesFound;
	public int coinsCollected;
	public bool musicOn;
}

//only allows the stats type to be read back from the save file
sealed class PlayerStatsBinder : SerializationBinder
{
	public override Type BindToType(string assemblyName, string typeName)
	{
		if (typeName == typeof(PlayerStats).FullName) {
			return typeof(PlayerStats);
		}
		throw new SerializationException("Unexpected type in stats file: " + typeName);
	}
}
