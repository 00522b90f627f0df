/*
 * Holds saved game progress: a list of per-level records looked up by their key field through a
 * linear search, plus settings such as difficulty and last level. The current level is chosen by
 * CurrentLevelIndex, which is used as a key, not a list position. Score, Stars and HighScore read
 * and write through it, and UpdateBestScore copies a new best score or star count into that
 * level's record. The per-play Score and Stars are marked to be left out of XML.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using UnityEngine;

[Serializable] public class StateData1
{
    private int _difficultyLevelWindowVisited = 0;
    private int _highestLevelAchieved = 0;
    /// <summary>
    /// Starts at -1, meaning no current level; UpdateBestScore does nothing while it is negative.
    /// </summary>
    [XmlIgnoreAttribute] private int _currentLevelIndex = -1;
    private int _lastLevel = 1;
    private int _difficultyLevel = 1;
    private bool _advancedDetailsMode = true;
    private List<LevelData> _levels = new List<LevelData>();

    public StateData1() { }

    /// <summary>
    /// Makes the given key current and, if no record has that key yet, adds an empty LevelData for
    /// it so CurrentLevel is not null.
    /// </summary>
    public StateData1(int currentLevelIndex)
    {
        CurrentLevelIndex = currentLevelIndex;

        if (!ContainsKey(CurrentLevelIndex))
        {
            SetLevel(CurrentLevelIndex, new LevelData());
        }
    }

    /// <summary>
    /// A key already present is ignored and the level is not added; otherwise the record's key is
    /// overwritten with the given one before it is appended.
    /// </summary>
    public void AddLevel(int key, LevelData level)
    {
        if (!ContainsKey(key))
        {
            level.key = key;

            Levels.Add(level);
        }
    }

    /// <summary>
    /// Adds under the key when it is new, else replaces the record at the position found for that
    /// key.
    /// </summary>
    public void SetLevel(int key, LevelData level)
    {
        if (!ContainsKey(key))
        {
            AddLevel(key, level);
        }
        else
        {
            int levelIndex = GetLevelIndexByKey(key);

            if (levelIndex != -1)
            {
                Levels[levelIndex] = level;
            }
        }
    }

    /// <summary>
    /// Returns the list position of the first record with this key, or -1 when the list is null,
    /// empty or has no match; every lookup here goes through this scan.
    /// </summary>
    public int GetLevelIndexByKey(int key)
    {
        if (this.Levels == null)
        {
            return -1;
        }

        if (this.Levels.Count == 0)
        {
            return -1;
        }

        for (int i = 0; i < this.Levels.Count; i++)
        {
            LevelData level = this.Levels[i];

            if (level.key == key)
            {
                return i;
            }
        }

        return -1;
    }

    public LevelData GetLevel(int key)
    {
        int levelIndex = GetLevelIndexByKey(key);

        if (levelIndex != -1)
        {
            return this.Levels[levelIndex];
        }

        return null;
    }

    public bool ContainsKey(int key)
    {
        int levelIndex = GetLevelIndexByKey(key);

        if (levelIndex != -1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Example: Score 120 with BestScore 90 makes BestScore 120; stars are compared separately, so
    /// either best can rise alone.
    /// </summary>
    public void UpdateBestScore()
    {
        if (CurrentLevelIndex > -1)
        {
            LevelData level = GetLevel(CurrentLevelIndex);

            if (level.Score > level.BestScore)
            {
                level.BestScore = level.Score;

                SetLevel(CurrentLevelIndex, level);
            }

            if (level.Stars > level.BestStars)
            {
                level.BestStars = level.Stars;

                SetLevel(CurrentLevelIndex, level);
            }
        }
    }

    /// <summary>
    /// Best score of the current level, or 0 when there is none.
    /// </summary>
    public int HighScore
    {
        get
        {
            int highScore = 0;

            LevelData level = this.CurrentLevel;

            if (level != null)
            {
                highScore = level.BestScore;
            }

            return highScore;
        }
    }

    [XmlIgnoreAttribute]
    public int Score
    {
        get
        {
            LevelData level = this.CurrentLevel;

            if (level != null)
            {
                return level.Score;
            }

            return 0;
        }
        // A value set while there is no current level is dropped.
        set
        {
            LevelData level = this.CurrentLevel;

            if (level != null)
            {
                level.Score = value;
            }
        }
    }

    [XmlIgnoreAttribute]
    public int Stars
    {
        get
        {
            LevelData level = this.CurrentLevel;

            if (level != null)
            {
                return level.Stars;
            }

            return 0;
        }
        set
        {
            LevelData level = this.CurrentLevel;

            if (level != null)
            {
                level.Stars = value;
            }
        }
    }

    [XmlIgnoreAttribute]
    public LevelData CurrentLevel
    {
        get
        {
            // An exception from the lookup is logged and turned into a null result.
            try
            {
                return GetLevel(CurrentLevelIndex);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }

            return null;
        }
    }

    [XmlIgnoreAttribute]
    public int CurrentLevelIndex
    {
        get { return _currentLevelIndex; }
        set { _currentLevelIndex = value; }
    }

    public int LastLevel
    {
        get { return _lastLevel; }
        set { _lastLevel = value; }
    }

    public int DifficultyLevel
    {
        get { return _difficultyLevel; }
        set { _difficultyLevel = value; }
    }

    public int DifficultyLevelWindowVisited
    {
        get { return _difficultyLevelWindowVisited; }
        set { _difficultyLevelWindowVisited = value; }
    }

    public bool AdvancedDetailsMode
    {
        get { return _advancedDetailsMode; }
        set { _advancedDetailsMode = value; }
    }

    public int HighestLevelAchieved
    {
        get { return _highestLevelAchieved; }
        set { _highestLevelAchieved = value; }
    }

    public List<LevelData> Levels
    {
        get { return _levels; }
        set { _levels = value; }
    }
}

/// <summary>
/// Per-level record; through ISerializable only BestScore and Key are written and read back, under
/// entry names that must match between GetObjectData and the deserialization constructor.
/// </summary>
[Serializable] public class LevelData : ISerializable
{
    public int key = 0;
    private int _bestScore = 0;
    private int _bestStars = 0;
    [XmlIgnoreAttribute] private int _score = 0;
    [XmlIgnoreAttribute] private int _stars = 0;

    public LevelData() { }

    //Deserialization constructor.
    protected LevelData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new System.ArgumentNullException("info");
        }

        //Reset the property value using the GetValue method.
        _bestScore = (int)info.GetValue("BestScore", typeof(int));

        key = (int)info.GetValue("Key", typeof(int));
    }

    public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        if (info == null)
        {
            throw new System.ArgumentNullException("info");
        }

        info.AddValue("BestScore", _bestScore);
        info.AddValue("Key", key);
    }

    public int BestScore
    {
        get { return _bestScore; }
        set { _bestScore = value; }
    }

    public int BestStars
    {
        get { return _bestStars; }
        set { _bestStars = value; }
    }


    [XmlIgnoreAttribute]
    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    [XmlIgnoreAttribute]
    public int Stars
    {
        get { return _stars; }
        set { _stars = value; }
    }
}
