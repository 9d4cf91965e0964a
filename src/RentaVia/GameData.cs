/*
 * Holds one saved game: level progress, bonus values, statistics, options, a name and a timestamp,
 * all marked for protobuf-net serialization. The ProtoMember numbers identify each field in the
 * serialized data, so renumbering them would make existing saves load into different fields. Level
 * flow runs through GameProgress: SetOrCreateCurrentLevel picks the level to play, then
 * SetCurrentLevelCompleted records the result and moves on. Reset clears bonus and levels but
 * keeps statistics and options, while HardReset also resets the lifetime statistics.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaVia
{
    [ProtoContract]
    public partial class GameData
    {
        [ProtoMember(1)]
        public GameProgress Progress = new GameProgress();

        [ProtoMember(2)]
        public PlayerBonus Bonus = new PlayerBonus();

        [ProtoMember(3)]
        public GameStatistics Statistics = new GameStatistics();

        [ProtoMember(4)]
        public GameOptions Options = new GameOptions();

        [ProtoMember(5)]
        public string Name = "New Game";

        /// <summary>
        /// The initializer stamps the local time at which the object is constructed.
        /// </summary>
        [ProtoMember(6)]
        public DateTime Date = System.DateTime.Now;

        /// <summary>
        /// Calls Bonus.HardReset with its default resetPowers false, so Points and the upgrade
        /// values go to zero but Powers entries keep their values. Progress.Reset clears only
        /// Levels, leaving PreviousLevel and CurrentLevel pointing at their old GameLevel objects.
        /// Statistics and Options are untouched.
        /// </summary>
        public void Reset()
        {
            Bonus.HardReset();
            Progress.Reset();
        }

        /// <summary>
        /// Same as Reset plus Statistics.Reset, which clears Stats and reseeds the base keys at
        /// zero. TempStats and Options are not touched.
        /// </summary>
        public void HardReset()
        {
            Bonus.HardReset();
            Progress.Reset();
            Statistics.Reset();
        }

        [ProtoContract]
        public partial class GameProgress
        {
            /// <summary>
            /// Levels keyed by name. CurrentLevel and PreviousLevel are assigned from this
            /// dictionary, so changes made through them also change the stored entry.
            /// </summary>
            [ProtoMember(1)]
            public Dictionary<string, GameLevel> Levels = new Dictionary<string, GameLevel>();

            [ProtoMember(2)]
            public GameLevel PreviousLevel;

            [ProtoMember(3)]
            public GameLevel CurrentLevel;

            /// <summary>
            /// The dictionary indexer throws for a missing name, so callers check LevelExist first
            /// or use SetOrCreateCurrentLevel.
            /// </summary>
            public GameLevel GetLevel(string name)
            {
                return Levels[name];
            }

            public bool LevelExist(string name)
            {
                return Levels.ContainsKey(name);
            }

            /// <summary>
            /// A level created here keeps the GameLevel default Locked = true, unlike one created
            /// in SetCurrentLevelCompleted, and starts with TimePlayed 1 from its constructor.
            /// </summary>
            public void SetOrCreateCurrentLevel(string levelName)
            {
                if (LevelExist(levelName))
                {
                    CurrentLevel = GetLevel(levelName); 
                }
                else
                {
                    Levels.Add(levelName, new GameLevel(levelName));
                    CurrentLevel = GetLevel(levelName);
                }
            }

            /// <summary>
            /// Records the result on CurrentLevel before moving it to PreviousLevel, then selects
            /// nextLevel. CurrentLevel must already be set. updateGaragePoints is true only when
            /// nextLevel is seen for the first time. For example, finishing "L1" with "L2" absent
            /// adds L2 unlocked and reports true, while replaying L1 later finds L2 and reports
            /// false. A next level that already exists is not unlocked here.
            /// </summary>
            public void SetCurrentLevelCompleted(string nextLevel, out bool updateGaragePoints, int score, int stars, int difficulty = 1, bool hardcore = false)
            {
                CurrentLevel.Update(score, stars, difficulty, hardcore);
                PreviousLevel = CurrentLevel;

                if (LevelExist(nextLevel))
                {
                    CurrentLevel = GetLevel(nextLevel);    
                    updateGaragePoints = false;
                }
                else
                {
                    Levels.Add(nextLevel, new GameLevel(nextLevel));
                    CurrentLevel = GetLevel(nextLevel);
                    CurrentLevel.Unlock();
                    updateGaragePoints = true;
                }
            }

            public void Reset()
            {
                Levels.Clear();
            }
        }

        [ProtoContract]
        public partial class GameStatistics
        {
            /// <summary>
            /// Lifetime counters. IncreaseStat, DecreaseStat, GetStat and Achieved index the
            /// dictionary directly and expect the key to exist.
            /// </summary>
            [ProtoMember(1)]
            public Dictionary<string, int> Stats = new Dictionary<string, int>();

            /// <summary>
            /// Per-run counters, seeded separately by InitializeTempStats and cleared only by
            /// ResetTempStats.
            /// </summary>
            [ProtoMember(2)]
            public Dictionary<string, int> TempStats = new Dictionary<string, int>();

			/// <summary>
			/// Adds the key or overwrites its value.
			/// </summary>
			public void SetStat(string name, int value = 0)
			{
				Stats[name] = value;
			}

			public void SetTempStat(string name, int value = 0)
			{
				TempStats[name] = value;
			}

            /// <summary>
            /// On a missing key the value is stored as is, which equals adding it to zero. For
            /// example, a missing "Tricks" with value 1 becomes 1, and the next call makes it 2.
            /// </summary>
            public void IncreaseOrCreateTempStat(string name, int value = 1)
            {
                if (!TempStats.ContainsKey(name))
                    TempStats[name] = value;
                else
                    IncreaseTempStat(name, value);
            }

			/// <summary>
			/// Throws for a key that was never seeded or created.
			/// </summary>
			public void IncreaseTempStat(string name, int value = 1)
			{
				TempStats[name] = TempStats[name] + value;
			}

            public int GetTempStat(string name)
            {
                return TempStats[name];
            }

            public void IncreaseOrCreateStat(string name, int value = 1)
            {
                if (!Stats.ContainsKey(name))
                    Stats[name] = value;
                else
                    IncreaseStat(name, value);
            }

			public void IncreaseStat(string name, int value = 1)
			{
				Stats[name] = Stats[name] + value;
			}

			/// <summary>
			/// Has no lower bound, so a counter can go below zero.
			/// </summary>
			public void DecreaseStat(string name, int value = 1)
			{
				Stats[name] = Stats[name] - value;
			}

			public int GetStat(string name)
			{
				return Stats[name];
			}
			
			/// <summary>
			/// True for any count of one or more. Throws if the key is absent.
			/// </summary>
			public bool Achieved(string name)
            {
                return Stats[name] >= 1;
            }

            /// <summary>
            /// Reseeding after Clear puts the base keys back so the direct-index methods keep
            /// working. Any key added only through IncreaseOrCreateStat is dropped.
            /// </summary>
            public void Reset()
            {
                Stats.Clear();
                InitializeBaseStats();
            }

            public void ResetTempStats()
            {
                TempStats.Clear();
                InitializeTempStats();
            }

            /// <summary>
            /// Seeds every counter the game reads by fixed name. A name missing from this list
            /// makes IncreaseStat, GetStat or Achieved throw unless it was first created with
            /// IncreaseOrCreateStat or SetStat.
            /// </summary>
            public void InitializeBaseStats()
            {
                SetStat("Jumps", 0);
                SetStat("Rolls", 0);
                SetStat("Deaths", 0);
                SetStat("ITaken", 0);
                SetStat("ITouched", 0);
                SetStat("DItems", 0);
                SetStat("DBoxes", 0);
                SetStat("GStars", 0);
                SetStat("SStars", 0);
                SetStat("Brooms", 0);
                SetStat("GameStarted", 0);
                SetStat("GamePaused", 0);
                SetStat("GarageUsed", 0);
                SetStat("LevelRestarted", 0);
                SetStat("GaragePointsResetted", 0);
                SetStat("BulletUsed", 0);
                SetStat("GameCompleted", 0);
                SetStat("GameResetted", 0);
                SetStat("PointsScored", 0);
                SetStat("KByGear", 0);
                SetStat("KByAcid", 0);
                SetStat("KByPress", 0);
                SetStat("KByChainsaw", 0);
                SetStat("KByScrew", 0);
                SetStat("KByFallingObject", 0);
                SetStat("KByDoor", 0);
                SetStat("KdByPortoncin", 0);
                SetStat("KByStaticObject", 0);
                SetStat("TricksPerformed", 0);
                SetStat("TricksFailed", 0);
                SetStat("TricksTrap", 0);
                SetStat("PortoncinOpened", 0);
                SetStat("DoorOpened", 0);
                SetStat("DoorClosed", 0);
                SetStat("PortoncinClosed", 0);
                SetStat("RageQuit", 0);
            }

            public void InitializeTempStats()
            {
                SetTempStat("Jumps", 0);
                SetTempStat("Press", 0);
                SetTempStat("Blades", 0);
                SetTempStat("GStars", 0);
                SetTempStat("SStars", 0);
                SetTempStat("TBoxes", 0);
                SetTempStat("TFObjects", 0);
                SetTempStat("Doors", 0);
                SetTempStat("Items", 0);
                SetTempStat("Portoncin", 0);
                SetTempStat("Bullets", 0);
                SetTempStat("ItemTouched", 0);
                SetTempStat("Tricks", 0);
            }
        }

        [ProtoContract]
        public partial class PlayerBonus
        {
            /// <summary>
            /// Kept by Reset but zeroed by HardReset. IncreasePoints caps it at a caller-supplied
            /// limit.
            /// </summary>
            [ProtoMember(1)]
            public int Points = 0;

            [ProtoMember(2)]
            public int Running = 0;

            [ProtoMember(3)]
            public int Rolling = 0;

            [ProtoMember(4)]
            public int Jumping = 0;

            [ProtoMember(5)]
            public int Bullet = 0;

            [ProtoMember(6)]
            public int Quickness = 0;

            [ProtoMember(7)]
            public int Shield = 0;

            /// <summary>
            /// Named power values. ResetPowers zeroes the values but keeps every key.
            /// </summary>
            [ProtoMember(8)]
            public Dictionary<string, int> Powers = new Dictionary<string, int>();

            /// <summary>
            /// shield defaults to 0, so a call that omits it clears any existing shield.
            /// </summary>
            public void Set(int running, int rolling, int jumping, int bullet, int quickness, int shield = 0)
            {
                Running = running;
                Rolling = rolling;
                Jumping = jumping;
                Bullet = bullet;
                Quickness = quickness;
                Shield = shield;
            }

            public void Reset(bool resetPowers = false)
            {
                Running = 0;
                Rolling = 0;
                Jumping = 0;
                Bullet = 0;
                Quickness = 0;
                Shield = 0;

                if (resetPowers) ResetPowers();
            }

            /// <summary>
            /// Adds first, then clamps to the limit. For example, Points 90 plus 25 with limit 100
            /// gives 115, clamped to 100. Only the upper bound is enforced, so negative points can
            /// take the total below zero.
            /// </summary>
            public void IncreasePoints(int points, int limit)
            {
                Points += points;

                if (Points > limit) Points = limit;
            }

            /// <summary>
            /// Clears Points, then delegates to Reset, which clears the remaining values.
            /// </summary>
            public void HardReset(bool resetPowers = false)
            {
                Points = 0;
                Reset(resetPowers);
            }

            public void ResetPowers()
            {
                // Iterates over a snapshot of the keys so the loop does not enumerate the
                // dictionary it is writing to.
                foreach (string key in new List<string>(Powers.Keys))
                {
                    Powers[key] = 0;
                }
            }
        }

        [ProtoContract]
        public partial class GameLevel
        {
            [ProtoMember(1)]
            public string Name;

            [ProtoMember(2)]
            public int Score = 0;

            [ProtoMember(3)]
            public int Stars = 0;

            [ProtoMember(4)]
            public bool Locked = true;

            [ProtoMember(5)]
            public int TimePlayed = 0;

            [ProtoMember(6)]
            public int Difficulty = 1;

            [ProtoMember(7)]
            public bool Hardcore = false;

			/// <summary>
			/// Delegates to Set, so a new level starts with TimePlayed 1 and stays Locked.
			/// </summary>
			public GameLevel(string name, int score = 0, int stars = 0)
            {
                Set(name, score, stars);
            }

            /// <summary>
            /// Overwrites score and stars outright and sets TimePlayed to 1, unlike Update.
            /// Difficulty and Hardcore are left as they were.
            /// </summary>
            public void Set(int score, int stars)
            {
                Score = score;
                Stars = stars;
                TimePlayed = 1;
            }

            public void Set(string name, int score, int stars)
            {
                Name = name;
                Set(score, stars);
            }

            /// <summary>
            /// Keeps the best score, stars and difficulty seen, makes Hardcore sticky once true,
            /// and counts one more play. For example, Score 500 and Stars 2 updated with 300, 3 and
            /// difficulty 2 become Score 500, Stars 3 and Difficulty 2, and TimePlayed rises by
            /// one.
            /// </summary>
            public void Update(int newScore, int newStars, int newDifficulty = 1, bool hardcore = false)
            {
                if (Score < newScore)
                    Score = newScore;

                if (Stars < newStars)
                    Stars = newStars;

                if (Difficulty < newDifficulty)
                    Difficulty = newDifficulty;

                if (hardcore)
                    Hardcore = hardcore;

                TimePlayed++;
            }

            public void Unlock()
            {
                Locked = false;
            }

            public void Lock()
            {
                Locked = true;
            }

            /// <summary>
            /// Restores the field initializer values while keeping Name. TimePlayed becomes 0 here,
            /// whereas the constructor sets it to 1.
            /// </summary>
            public void Reset()
            {
                Stars = 0;
                Score = 0;
                TimePlayed = 0;
                Difficulty = 1;
                Hardcore = false;
                Locked = true;
            }
        }

        [ProtoContract]
        public partial class GameOptions
        {
            [ProtoMember(1)]
            public int GraphicQuality = 1;

            [ProtoMember(2)]
            public bool AudioEnabled = true;

            [ProtoMember(3)]
            public float AudioVolume = 1;

            [ProtoMember(4)]
            public bool MusicEnabled = true;

            [ProtoMember(5)]
            public float MusicVolume = 1;

            [ProtoMember(6)]
            public int Resolution = 1;

            [ProtoMember(7)]
            public bool ShowTutorials = true;

            [ProtoMember(8)]
            public bool UseGamecenter = true;

            [ProtoMember(9)]
            public int Difficulty = 1;

            [ProtoMember(10)]
            public bool RandomizeTraps = false;

            [ProtoMember(11)]
            public int OpacityGUI = 1;

            [ProtoMember(12)]
            public bool HideTopGUI = false;

            [ProtoMember(13)]
            public int FPS = 60;

            [ProtoMember(14)]
            public int Language = 1;

            /// <summary>
            /// Writes back the same values the field initializers give, so a reset object matches a
            /// freshly constructed one.
            /// </summary>
            public void Reset()
            {
                Difficulty = 1;
                RandomizeTraps = false;
                GraphicQuality = 1;
                AudioEnabled = true;
                AudioVolume = 1;
                MusicEnabled = true;
                MusicVolume = 1;
                Resolution = 1;
                ShowTutorials = true;
                UseGamecenter = true;
                OpacityGUI = 1;
                HideTopGUI = false;
                FPS = 60;
                Language = 1;
            }
        }
    }
}
