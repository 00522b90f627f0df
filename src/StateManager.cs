using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Saved progress behind StateManager.Instance: one instance, made on first use, that outlives
/// level loads. It passes the state through to a StateData1 kept in an XML file.
/// </summary>
public class StateManager
{
	private static StateManager instance;
	private StateData1 data = new StateData1();
	private int highScore;

	// An egg is worth 500, a gem 5000 and a dragon 10000.
	public int TwoStarThreshold = 5000;
	public int ThreeStarThreshold = 10000;

	public static StateManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new StateManager();
			}
			return instance;
		}
	}

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "StateData.xml"); }
	}

	/// <summary>
	/// Reads the saved state, or keeps the defaults when there is none, and makes the loaded level
	/// the current one.
	/// </summary>
	public void Load()
	{
		data = new StateData1();
		if (File.Exists(FilePath))
		{
			using (FileStream stream = File.OpenRead(FilePath))
			{
				data = (StateData1)new XmlSerializer(typeof(StateData1)).Deserialize(stream);
			}
		}
		data.CurrentLevelIndex = Application.loadedLevel;
		if (!data.ContainsKey(data.CurrentLevelIndex))
		{
			data.SetLevel(data.CurrentLevelIndex, new LevelData());
		}
		highScore = data.HighScore;
	}

	/// <summary>
	/// Keeps the best score and stars of the current level, then writes the file.
	/// </summary>
	public void Save()
	{
		data.UpdateBestScore();
		Directory.CreateDirectory(Application.persistentDataPath);
		using (FileStream stream = File.Create(FilePath))
		{
			new XmlSerializer(typeof(StateData1)).Serialize(stream, data);
		}
	}

	public void IncrementScore(int points)
	{
		data.Score += points;
	}

	/// <summary>
	/// The level's best stars, 0 for a level with no entry.
	/// </summary>
	public int GetLevelStars(int level)
	{
		LevelData levelData = data.GetLevel(level);
		return levelData != null ? levelData.BestStars : 0;
	}

	// The score on show is the current level's score.
	public int visibleScore
	{
		get { return data.Score; }
	}

	public int Score
	{
		get { return data.Score; }
		set { data.Score = value; }
	}

	public int Stars
	{
		get { return data.Stars; }
		set { data.Stars = value; }
	}

	// The level's best score as Load found it, so a try's score is compared with the best before it.
	public int HighScore
	{
		get { return highScore; }
	}

	public int DifficultyLevel
	{
		get { return data.DifficultyLevel; }
		set { data.DifficultyLevel = value; }
	}

	public int DifficultyLevelWindowVisited
	{
		get { return data.DifficultyLevelWindowVisited; }
		set { data.DifficultyLevelWindowVisited = value; }
	}

	public bool AdvancedDetailsMode
	{
		get { return data.AdvancedDetailsMode; }
		set { data.AdvancedDetailsMode = value; }
	}

	public int HighestLevelAchieved
	{
		get { return data.HighestLevelAchieved; }
		set { data.HighestLevelAchieved = value; }
	}
}
