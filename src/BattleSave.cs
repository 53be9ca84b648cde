/*
 * Saves a single BattleSaveData in PlayerPrefs under one key by binary-serializing it and
 * Base64-encoding the bytes, and reverses this on load. Each save overwrites the previous one.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class BattleSave {
	public void DataSave(BattleSaveData sv) {
		MemoryStream stream = new MemoryStream();
		BinaryFormatter bin = new BinaryFormatter();
		bin.Serialize(stream, sv);
		string str = Convert.ToBase64String(stream.ToArray());
		try {
			UnityEngine.PlayerPrefs.SetString("BattleDataSave", str);
		}catch(UnityEngine.PlayerPrefsException){
			UnityEngine.Debug.LogError("バトルデータセーブ失敗");
		}
	}
	
	public BattleSaveData DataLoad() {
		// Returns null when nothing is saved. A malformed string throws from FromBase64String or
		// Deserialize, since neither is caught.
		if(!UnityEngine.PlayerPrefs.HasKey("BattleDataSave")) {
			return null;
		}
		BinaryFormatter bin = new BinaryFormatter();
		string str = UnityEngine.PlayerPrefs.GetString("BattleDataSave");
		MemoryStream stream = new MemoryStream(Convert.FromBase64String(str));
		BattleSaveData sv = (BattleSaveData)bin.Deserialize(stream);
		return sv;
	}
}
